/// <summary>
/// The full-screen ad shown after a run, through the ad SDK.
/// </summary>
public static class InterstitialAd
{
	private const string AD_SLOT = "Interstitial";

	public static void Prepare()
	{
		NativeHelperContainer.FreewheelHelper.LoadAd(AD_SLOT);
	}

	/// <summary>
	/// Shows the ad only when one is loaded, then loads the next one.
	/// </summary>
	public static void ShowIfPossible()
	{
		if (!NativeHelperContainer.FreewheelHelper.IsAdLoaded(AD_SLOT))
		{
			return;
		}

		NativeHelperContainer.FreewheelHelper.ShowAd(AD_SLOT, (bool finished) =>
		{
			Prepare();
		});
	}
}
