/// <summary>
/// Two plain data classes with public fields only: one user's profile properties and one friend
/// entry, named in snake_case.
/// </summary>
public class ObnenixUserProperties
{
	public string msg_blocked;
	public string nickname;
	public string profile_image;
	public string thumbnail_image;
}

public class ObnenixFriendInfo
{
	public long id;
	public string uuid;
	public bool app_registered;
	public string profile_nickname;
	public string profile_thumbnail_image;
	public string talk_os;
	public bool allowed_msg;
}
