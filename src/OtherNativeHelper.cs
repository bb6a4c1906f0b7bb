/*
 * Runs three checks in the Android activity (cheat apps, an attached debugger, the app signature)
 * and hands each result to a stored callback. Each Ensure method starts the native call and then
 * stores the callback. The matching OnReceive method, given a string result later, invokes that
 * callback. In the editor no native call is made, so nothing here triggers the callback.
 */
using UnityEngine;
using System;

public class OtherNativeHelper : MonoBehaviour {
	
	private Action <bool, string > _ensureNoCheatAppCallback;
    private Action <bool > _ensureAppIsNotDebuggerConnectedCallback;
    private Action <string > _ensureGoogleAppSignatureCallback;

	public void EnsureNoCheatApp(Action < bool , string > callback)
	{
		if(!ElsarixFramework.UTIL.IsEditor())
		{
			NativeHelperContainer.GetAndroidActivity ().Call("EnsureNoCheatApp", new object[] { });
		}
		// A null callback keeps any earlier one, so a later result still goes to that earlier
		// callback.
		if(callback != null)				
			_ensureNoCheatAppCallback = callback;
	}

    public void EnsureAppIsNotDebuggerConnected(Action < bool > callback)
	{
		if(!ElsarixFramework.UTIL.IsEditor())
		{
			NativeHelperContainer.GetAndroidActivity ().Call("EnsureAppIsNotDebuggerConnected", new object[] { });
		}
		if(callback != null)				
			_ensureAppIsNotDebuggerConnectedCallback = callback;
	}

	public void EnsureGoogleAppSignature(Action <string > callback)
	{
		if(!ElsarixFramework.UTIL.IsEditor())
		{
			NativeHelperContainer.GetAndroidActivity ().Call("EnsureSignature", new object[] { });
		}
		if(callback != null)				
			_ensureGoogleAppSignatureCallback = callback;
	}

    public void OnReceivedEnsureNoCheatAppResult( string result )
    {
	    bool _bResult = true;
	    
	    // Only the exact string "no" passes. Any other value, including null, gives false, and the
	    // raw string is passed on as well.
	    if(result != "no")
	    {
		    _bResult = false;
	    }
	    
    	if (null != _ensureNoCheatAppCallback)
        		_ensureNoCheatAppCallback(_bResult, result);
    }
    
    public void OnReceiveEnsureAppIsNotDebuggerConnected( string result )
    { 
	    bool _bResult = true;
	    
	    // The default is the opposite here: only the exact string "false" gives false, and every
	    // other value gives true.
	    if(result == "false")
	    {
		    _bResult = false;
	    }
	    
    	if (null != _ensureAppIsNotDebuggerConnectedCallback)
        		_ensureAppIsNotDebuggerConnectedCallback(_bResult);
    }
    
	public void OnReceiveEnsureGoogleAppSignature( string result )
	{
		// The signature result is passed on unparsed.
		if (null != _ensureGoogleAppSignatureCallback)
			_ensureGoogleAppSignatureCallback(result);
	}


}
