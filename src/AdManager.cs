using UnityEngine;
using System;
using ElsarixFramework;

/// <summary>
/// Rewarded ads: shows one through RewardViewAd and grants its reward. The three lobby slots each
/// keep a per-day count and a cool-down, which the free ad popup reads.
/// </summary>
public class AdManager : MonoBehaviour
{
	/// <summary>
	/// The lobby slots' values are the ad types the server counts them under.
	/// </summary>
	public enum RewardType
	{
		LobbySlot1 = 1,
		Revival = 2,
		LobbySlot2 = 3,
		LobbySlot3 = 4,
		Offline = 5,
	}

	public static float adCooltimeInSec_1 = 0f;
	public static float adCooltimeInSec_3 = 0f;
	public static float adCooltimeInSec_4 = 0f;

	public static float adRemainingTimeInSec_1 = 0f;
	public static float adRemainingTimeInSec_3 = 0f;
	public static float adRemainingTimeInSec_4 = 0f;

	public static int receivedCountPerDay_1 = 0;
	public static int receivedCountPerDay_3 = 0;
	public static int receivedCountPerDay_4 = 0;

	private static AdManager m_Instance = null;
	public static AdManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject go = new GameObject("AdManager");
				DontDestroyOnLoad(go);
				m_Instance = go.AddComponent<AdManager>();
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// The part of a second not yet taken from PlayerData's AdOpenPrevSec.
	/// </summary>
	private float m_SecondFraction = 0f;

	/// <summary>
	/// PlayerData's AdOpenPrevSec holds the whole seconds left before each slot's ad opens again,
	/// from the value the login gives; a reward sets it to the slot's cool-down.
	/// </summary>
	void Update()
	{
		m_SecondFraction += Time.unscaledDeltaTime;
		int seconds = (int)m_SecondFraction;
		m_SecondFraction -= seconds;

		PlayerData data = MonoSingleton<PlayerData>.instance;
		data.AdOpenPrevSec_1 = Math.Max(0, data.AdOpenPrevSec_1 - seconds);
		data.AdOpenPrevSec_3 = Math.Max(0, data.AdOpenPrevSec_3 - seconds);
		data.AdOpenPrevSec_4 = Math.Max(0, data.AdOpenPrevSec_4 - seconds);

		adRemainingTimeInSec_1 = Mathf.Max(0f, data.AdOpenPrevSec_1 - m_SecondFraction);
		adRemainingTimeInSec_3 = Mathf.Max(0f, data.AdOpenPrevSec_3 - m_SecondFraction);
		adRemainingTimeInSec_4 = Mathf.Max(0f, data.AdOpenPrevSec_4 - m_SecondFraction);
	}

	/// <summary>
	/// rewardCallback runs once the reward is granted, closeCallback once the ad was watched to its
	/// end. An ad that is not finished grants nothing and calls neither.
	/// </summary>
	public void ShowRewardAd(RewardType type, Action rewardCallback, Action closeCallback)
	{
		switch (type)
		{
			case RewardType.LobbySlot1:
			case RewardType.LobbySlot2:
			case RewardType.LobbySlot3:
				// The server issues a uid for the view, and grants the reward when the view ends
				// under that uid.
				MonoSingleton<PlayerDataMgr>.instance.AdStart((int)type, (TangentFramework.HttpNetwork.Packet p, bool success) =>
				{
					if (!success)
						return;

					RewardViewAd.Show((bool finished) =>
					{
						if (!finished)
							return;

						MonoSingleton<PlayerDataMgr>.instance.AdEnd(MonoSingleton<PlayerData>.instance.AdUID, (int)type, (TangentFramework.HttpNetwork.Packet p2, bool success2) =>
						{
							if (!success2)
								return;

							OnLobbySlotRewarded(type);
							if (rewardCallback != null)
								rewardCallback();
						});

						if (closeCallback != null)
							closeCallback();
					});
				});
				break;

			default:
				RewardViewAd.Show((bool finished) =>
				{
					if (!finished)
						return;

					// The trial mode's free heart.
					if (type == RewardType.Offline)
					{
						MonoSingleton<PlayerData>.instance.m_TrialHeart++;
						if (StageEpisodeMapAdv_TrialMode.setUserHeartHandler != null)
							StageEpisodeMapAdv_TrialMode.setUserHeartHandler();
					}

					if (rewardCallback != null)
						rewardCallback();
					if (closeCallback != null)
						closeCallback();
				});
				break;
		}
	}

	/// <summary>
	/// Counts the slot's reward for today and starts its cool-down.
	/// </summary>
	private void OnLobbySlotRewarded(RewardType type)
	{
		PlayerData data = MonoSingleton<PlayerData>.instance;
		switch (type)
		{
			case RewardType.LobbySlot1:
				receivedCountPerDay_1++;
				data.AdOpenPrevSec_1 = (int)adCooltimeInSec_1;
				adRemainingTimeInSec_1 = adCooltimeInSec_1;
				break;
			case RewardType.LobbySlot2:
				receivedCountPerDay_3++;
				data.AdOpenPrevSec_3 = (int)adCooltimeInSec_3;
				adRemainingTimeInSec_3 = adCooltimeInSec_3;
				break;
			case RewardType.LobbySlot3:
				receivedCountPerDay_4++;
				data.AdOpenPrevSec_4 = (int)adCooltimeInSec_4;
				adRemainingTimeInSec_4 = adCooltimeInSec_4;
				break;
		}
	}
}
