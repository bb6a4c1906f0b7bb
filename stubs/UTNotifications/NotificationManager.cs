// Stand-in for the push notification plugin (UTNotifications): notifications are scheduled and kept, never delivered.
using System.Collections.Generic;
using UnityEngine;

namespace UTNotifications
{
	public class NotificationManager
	{
		public class Notification
		{
			public int Id;
		}

		private const string REGISTRATION_ID_KEY = "UTNotifications_RegistrationId";

		private static NotificationManager m_Instance;
		public static NotificationManager Instance
		{
			get
			{
				if (m_Instance == null)
					m_Instance = new NotificationManager();
				return m_Instance;
			}
		}

		public List<Notification> Scheduled = new List<Notification>();

		/// <summary>
		/// The id this device is registered under, made once and kept in PlayerPrefs.
		/// </summary>
		public string RegistrationId
		{
			get
			{
				if (!PlayerPrefs.HasKey(REGISTRATION_ID_KEY))
					PlayerPrefs.SetString(REGISTRATION_ID_KEY, System.Guid.NewGuid().ToString("N"));
				return PlayerPrefs.GetString(REGISTRATION_ID_KEY);
			}
		}

		/// <summary>
		/// A notification with the same id replaces the one scheduled before.
		/// </summary>
		public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, string profile)
		{
			CancelNotification(id);
			Scheduled.Add(new Notification { Id = id });
		}

		public void CancelNotification(int id)
		{
			Scheduled.RemoveAll(item => item.Id == id);
		}

		public void CancelAllNotifications()
		{
			Scheduled.Clear();
		}
	}
}
