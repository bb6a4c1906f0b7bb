/*
 * Bridges to an Android plugin activity for Culture Land sign-in. GetAuth starts the plugin's
 * static activity once, caches its instance and calls GetAuth on it with the debug flag, a
 * GameObject name and the app id. Results come back as strings to the OnXCallBack methods, which
 * only log them.
 */
using UnityEngine;


public class CultureLandHelper : MonoBehaviour {

	private const string appId = "YOUR_CULTURELAND_APP_ID";
	private const string testPayKey = "YOUR_CULTURELAND_TEST_PAY_KEY";
	private const string livePayKey = "YOUR_CULTURELAND_LIVE_PAY_KEY";

	string payKey = "YOUR_CULTURELAND_LIVE_PAY_KEY";

	AndroidJavaObject activityInstance = null; 

	// Use this for initialization
	void Start () {
	
	}

	public void GetAuth()
	{
		// Start runs only on the first call; later calls reuse the cached instance.
		if (activityInstance == null) {
			AndroidJavaClass pluginClass = new AndroidJavaClass ("unityplugin.elsarix.cultureland.CultureLandActivity");
			pluginClass.CallStatic ("Start");
			activityInstance = pluginClass.GetStatic<AndroidJavaObject> ("instance");
		}
		// The second argument equals the GameObject name that NativeHelperContainer gives this
		// component, so renaming either one breaks the match.
		activityInstance.Call ("GetAuth", 
			GameDefine.isDebugMode_CultureLand, 
			"CultureLandHelper", 
			appId);

		if (GameDefine.isDebugMode_CultureLand) {
			payKey = testPayKey;
		}
	}

	public void OnGetAuthCallBack(string result)
	{
		CLog.Log ("culture land OnGetAuthCallBack result is " + result);
	}

	public void OnGetProductsCallBack(string result)
	{
		CLog.Log ("culture land OnGetProductsCallBack result is " + result);
	}

	public void OnPaymentCallBack(string result)
	{
		CLog.Log ("culture land OnPaymentCallBack result is " + result);
	}
}
