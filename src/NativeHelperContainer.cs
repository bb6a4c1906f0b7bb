/*
 * Builds one GameObject per native helper, adds its component, and keeps each component in a
 * static field so any code can reach it. Init must run before these fields are read, because until
 * then they are null. The CultureLand and Facebook helpers are created only when their build flags
 * allow it, and CultureLand also requires Android, so their fields can stay null.
 * GetAndroidActivity fetches Unity's current Android activity and caches it for the helpers that
 * call into Java.
 */
using UnityEngine;
using ElsarixFramework;

public class NativeHelperContainer
{
	public static OtherNativeHelper otherNativeHelper;
    public static PlatformHelper platformHelper;
    public static IAP_Helper iapHelper;
	public static PushHelper pushHelper;
	public static CultureLandHelper _cultureLandHelper;
    public static FacebookHelper facebookHelper;
	public static AchievementHelper achievementHelper;
	public static FreeWheelController FreewheelHelper;

    /// <summary>
    /// Filled by the first call to GetAndroidActivity and reused after that.
    /// </summary>
    private static AndroidJavaObject androidActivity = null;

	public static void Init() {
        attachHelperObjects();
	}

	public static AndroidJavaObject GetAndroidActivity() {
		if (androidActivity == null) {
			var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			androidActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			// Only the UnityPlayer class wrapper is released; the cached activity object stays
			// alive for later calls.
			unityPlayer.Dispose ();
		}

		return androidActivity;
	}


	private static void attachHelperObjects()
	{
		GameObject otherNativeHelperContainerObject = new GameObject("OtherNativeHelper");
		otherNativeHelper = otherNativeHelperContainerObject.AddComponent<OtherNativeHelper>();

        // Platform Helper
        GameObject platformHelperHelperObject = new GameObject("PlatformHelper");
        platformHelper = platformHelperHelperObject.AddComponent<PlatformHelper>();

		// IAP Helper
		GameObject iapHelperObject = new GameObject("IAP_Helper");
		iapHelper = iapHelperObject.AddComponent<IAP_Helper>();

		GameObject pushHelperObject = new GameObject("PushHelper");
		pushHelper = pushHelperObject.AddComponent<PushHelper>();

		GameObject achievementHelperObject = new GameObject("AchievementHelper");
		achievementHelper = achievementHelperObject.AddComponent<AchievementHelper>();

		// Both conditions must hold, so builds for other platforms leave _cultureLandHelper null.
		if (GameDefine.BuildType == GameDefine.eBuildType.Korea_CultureLand && Application.platform == RuntimePlatform.Android) {
			GameObject cultureLandHelperObject = new GameObject("CultureLandHelper");
			_cultureLandHelper = cultureLandHelperObject.AddComponent<CultureLandHelper>();
		}

        if(GameDefine.bUseFaceBook)
        {
            GameObject facebookHeper = new GameObject("FaceBookHelper");
            facebookHelper = facebookHeper.AddComponent<FacebookHelper>();
        }

		GameObject FW_Helper = new GameObject("CNModule");
		FreewheelHelper = FW_Helper.AddComponent<FreeWheelController>();

        // Helpshift Helper
        GameObject helpShiftHelperObject = new GameObject("HelpshiftHelper");

		// Runs last because it calls Init on platformHelper, which must already be assigned above.
		InitHelper();
	}

	private static void InitHelper()
	{
        platformHelper.Init();
	}
}
