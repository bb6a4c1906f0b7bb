using ElsarixFramework;

/// <summary>
/// The friends screen; what it opens on ("Type") is one of its lists.
/// </summary>
public class StageFriend : Stage
{
	public enum FriendsItemType
	{
		Nomal,
		FB_SendLink,
		Google_Invite,
	}
}
