using System.Collections.Generic;
using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// The marks on buttons that tell the player of something new. For each popup notice type it
	/// keeps, on the device, the numbers already noted (a character id, a day of the month): a
	/// notice is on while its number is not noted.
	/// </summary>
	public class UINotificationMgr : MonoSingleton<UINotificationMgr>
	{
		public enum NoticeType
		{
			CharacterNotice,
			FriendsNotice,
			ItemNotice,
			MailNotice,
			QuastNotice,
			ShopNotice,
			TreasureNotice,
			ButtonBoxNotice,
			GuideNotice,
			GuideOnNotice,
		}

		public enum PopUpNoticeType
		{
			Character_BuyNew,
			Character_Gacha,
			Character_Lobby_Event,
			Shop_CashEvent,
			Shop_GoldEvent,
			Shop_HeartEvent,
			Shop_MedalEvent,
		}

		public delegate void SetNoticeOn(Dictionary<string, GameObject> notices);

		/// <summary>
		/// Draws the lobby's marks (NoticeType names to their objects) when the lobby's record is
		/// read again.
		/// </summary>
		public static SetNoticeOn m_SetNoticeOn_Handler = SetLobbyNotices;

		/// <summary>
		/// The mail mark while mail waits, the friends mark while friend requests wait, and the
		/// right-hand button box's mark while either does; the other marks stay as they are.
		/// </summary>
		private static void SetLobbyNotices(Dictionary<string, GameObject> notices)
		{
			bool mail = MonoSingleton<PlayerData>.instance.IsMailRequest;
			bool friends = MonoSingleton<PlayerData>.instance.IsWaitFriendCheck;
			notices[NoticeType.MailNotice.ToString()].SetActive(mail);
			notices[NoticeType.FriendsNotice.ToString()].SetActive(friends);
			notices[NoticeType.ButtonBoxNotice.ToString()].SetActive(mail || friends);
		}

		public void AddNotive(PopUpNoticeType type, int number)
		{
			List<int> numbers = new List<int>(GetNoticeNumver(type));
			if (numbers.Contains(number))
				return;
			numbers.Add(number);
			PlayerPrefs.SetString(Key(type), string.Join(",", numbers));
		}

		public bool IsNotiveOn(PopUpNoticeType type, int number)
		{
			return System.Array.IndexOf(GetNoticeNumver(type), number) < 0;
		}

		public int[] GetNoticeNumver(PopUpNoticeType type)
		{
			string saved = PlayerPrefs.GetString(Key(type), string.Empty);
			if (saved.Length == 0)
				return new int[0];
			return System.Array.ConvertAll(saved.Split(','), int.Parse);
		}

		private static string Key(PopUpNoticeType type)
		{
			return "Notice_" + type;
		}
	}
}
