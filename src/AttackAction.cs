/*
 * Abstract base for attack actions; it disables itself when destroyed.
 */
using UnityEngine;
using Tangent.Game;

public abstract class AttackAction : IGOAction
{
	protected AttackAction()
	{
	}

	public override void OnDestroy()
	{
		Disable();
	}
}
