namespace Tangent.Game
{
	/// <summary>
	/// Hands out the battle's teams.
	/// </summary>
	public class TeamManager
	{
		public void CreateTwoSides(out int ourTeam, out int enemyTeam)
		{
			ourTeam = (int)InGameObject.TEAM.Player;
			enemyTeam = (int)InGameObject.TEAM.Enemy;
		}
	}
}
