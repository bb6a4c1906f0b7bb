using UnityEngine;

/// <summary>
/// Shows the platform's achievement list; a guest is asked to sign in first.
/// </summary>
public class AchievementHelper : MonoBehaviour
{
	public void ShowAchieve()
	{
		if (Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
			return;
		}

		Social.localUser.Authenticate((bool success) =>
		{
			if (success)
				Social.ShowAchievementsUI();
		});
	}
}
