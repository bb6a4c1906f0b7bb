using ElsarixFramework;

/// <summary>
/// A row of a ranking: whose ranking it is tells the runner's detail what to show.
/// </summary>
public class ListItemRanking : ListItem
{
	public enum RankingType
	{
		Total,
	}
}
