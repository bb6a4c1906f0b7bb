using UnityEngine;
using System.Collections.Generic;
using ElsarixFramework;
using UTNotifications;

/// <summary>
/// Local notifications and the push id, through the device's notification service.
/// </summary>
public class PushHelper : MonoBehaviour
{
	/// <summary>
	/// One scheduled notification per id; scheduling an id again replaces it.
	/// </summary>
	public enum PushId
	{
		UseStamina = 1,
		FreeDrawTreasure,
		FreeDrawCharacter,
	}

	public string GetPushId()
	{
		return NotificationManager.Instance.RegistrationId;
	}

	/// <summary>
	/// Registers the push id with the server when it differs from the one the server holds.
	/// </summary>
	public void CheckPushId()
	{
		string pushId = GetPushId();
		if (string.IsNullOrEmpty(pushId) || pushId == MonoSingleton<PlayerData>.instance.m_PushId)
		{
			return;
		}

		MonoSingleton<PlayerDataMgr>.instance.SetPushID(pushId, (TangentFramework.HttpNetwork.Packet p, bool success) =>
		{
			CLog.Log("PushHelper.CheckPushId / SetPushID : " + success);
		});
	}

	public void CreateScheduledNotifications(int triggerInSeconds, string title, string text, PushId id, IDictionary<string, string> userData, string profile)
	{
		NotificationManager.Instance.ScheduleNotification(triggerInSeconds, title, text, (int)id, profile);
	}

	public void CancelScheduleNotification(PushId id)
	{
		NotificationManager.Instance.CancelNotification((int)id);
	}

	public void CancelAllNotifications()
	{
		NotificationManager.Instance.CancelAllNotifications();
	}
}
