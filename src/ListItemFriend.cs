using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the friends screen: the player's runner, country flag and nickname, and the buttons of
/// the list it is in ("Friend": a heart, sent once a day, and removing; "Recommend": asking;
/// "Waiting": accepting or denying; "Invite": inviting). The buttons go to StageFriend.
/// </summary>
public class ListItemFriend : ListItem
{
	public Image sp_img_CharIcon { get; set; }
	public Image sp_img_Flag { get; set; }
	public Text sp_txt_NickName { get; set; }
	public Button sp_btn_SendHeart { get; set; }
	public GameObject sp_obj_HeartSent { get; set; }
	public Button sp_btn_Delete { get; set; }
	public Button sp_btn_Apply { get; set; }
	public Text sp_txt_Apply { get; set; }
	public Button sp_btn_Accept { get; set; }
	public Text sp_txt_Accept { get; set; }
	public Button sp_btn_Deny { get; set; }
	public Text sp_txt_Deny { get; set; }
	public Button sp_btn_Invite { get; set; }
	public Text sp_txt_Invite { get; set; }

	private PlayerData.UserFriend m_Friend;

	public override void init()
	{
		sp_txt_Apply.text = LocalizationMgr.GetMessage(15516);
		sp_txt_Accept.text = LocalizationMgr.GetMessage(15517);
		sp_txt_Deny.text = LocalizationMgr.GetMessage(15518);
		sp_txt_Invite.text = LocalizationMgr.GetMessage(15521);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		if (StageFriend.m_FriendButton_Handler != null)
			StageFriend.m_FriendButton_Handler(go.name, m_Friend);
	}

	public void SetFriend(PlayerData.UserFriend friend, string list)
	{
		m_Friend = friend;
		sp_txt_NickName.text = friend.NickName;
		ListItemRanking.SetRunnerIcons(friend, sp_img_CharIcon, sp_img_Flag);

		sp_btn_SendHeart.gameObject.SetActive(list == "Friend" && !friend.IsSendSocialPoint);
		sp_obj_HeartSent.SetActive(list == "Friend" && friend.IsSendSocialPoint);
		sp_btn_Delete.gameObject.SetActive(list == "Friend" && friend.UserId > 0);
		sp_btn_Apply.gameObject.SetActive(list == "Recommend");
		sp_btn_Accept.gameObject.SetActive(list == "Waiting");
		sp_btn_Deny.gameObject.SetActive(list == "Waiting");
		sp_btn_Invite.gameObject.SetActive(list == "Invite");
	}
}
