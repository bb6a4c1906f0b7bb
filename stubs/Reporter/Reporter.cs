// Stands in for the in-game log Reporter, which shows the game's log on screen to testers.
using UnityEngine;

/// <summary>
/// The log viewer on the reporter object. Nothing is drawn; disabling it stops the component.
/// </summary>
public class Reporter : MonoBehaviour
{
	public void ReporterDisable()
	{
		enabled = false;
	}
}
