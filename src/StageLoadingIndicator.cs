/*
 * Controls a loading overlay made of two child objects. init hides both and resets Timer.
 * SetLoadingImage shows or hides one or both children by type, and this GameObject stays active
 * only while at least one child is active.
 */
using UnityEngine;
using System;
using ElsarixFramework;

public class StageLoadingIndicator : Stage {

	/// <summary>
	/// None, or any other unmatched value, toggles both children and logs a warning.
	/// </summary>
	public enum LoadingType { None = 0, BMO, Blank };

	public GameObject objBMOLoading;
	public GameObject objBlankLoading;

	public override void init() {
		
		if (objBMOLoading != null && objBlankLoading != null) {
			objBlankLoading.SetActive(false);
			objBMOLoading.SetActive(false);
		}

		Timer.instance.Reset ();
	}

    public void SetLoadingImage(bool bActive, LoadingType type) {
        
		// If either reference is missing, an error is logged and nothing changes.
		if (objBlankLoading == null || objBMOLoading == null) {
			Debug.LogError ("Null Reference Exception : Loading Indicator GameObject");
			return;
		}
		
		BuildImage(bActive, type);
    }

	void BuildImage(bool bActive, LoadingType type)
	{
		if(type == LoadingType.Blank)
		{
			objBlankLoading.SetActive(bActive);
		}
		else
		if(type == LoadingType.BMO)
		{
			objBMOLoading.SetActive(bActive);
		}
		else
		{
			Debug.LogWarning("Setting Loading Indicator Type");
			objBlankLoading.SetActive(bActive);
			objBMOLoading.SetActive(bActive);
		}

		// For example, hiding BMO while Blank is already off deactivates the whole indicator.
		if(!objBlankLoading.activeSelf && !objBMOLoading.activeSelf)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}

	}

}
