/*
 * A Stage subclass with only an empty constructor and no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using ElsarixFramework;

public class StageBlind : Stage
{	
	public StageBlind()
	{
			
	}


}
