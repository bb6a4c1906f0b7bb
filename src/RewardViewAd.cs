using System;

/// <summary>
/// The rewarded video ad, through the ad SDK. AdManager grants what it rewards.
/// </summary>
public static class RewardViewAd
{
	private const string AD_SLOT = "RewardView";

	/// <summary>
	/// Loads the ad. AdManager comes up with it, so the reward slots' cool-downs count from the start.
	/// </summary>
	public static void Prepare()
	{
		NativeHelperContainer.FreewheelHelper.LoadAd(AD_SLOT);
		AdManager.Instance.enabled = true;
	}

	/// <summary>
	/// Calls back whether the ad was watched to its end; the next one is loaded either way.
	/// </summary>
	public static void Show(Action<bool> onFinished)
	{
		NativeHelperContainer.FreewheelHelper.ShowAd(AD_SLOT, (bool finished) =>
		{
			NativeHelperContainer.FreewheelHelper.LoadAd(AD_SLOT);
			onFinished(finished);
		});
	}
}
