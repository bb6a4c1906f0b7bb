// Stand-in for the FreeWheel ad SDK's controller: every ad loads at once, and shows and finishes at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FreeWheelController : MonoBehaviour
{
	private HashSet<string> m_LoadedSlots = new HashSet<string>();

	public void LoadAd(string slot)
	{
		m_LoadedSlots.Add(slot);
	}

	public bool IsAdLoaded(string slot)
	{
		return m_LoadedSlots.Contains(slot);
	}

	/// <summary>
	/// An ad that was loaded plays to its end at once; one that was not reports false.
	/// </summary>
	public void ShowAd(string slot, Action<bool> onFinished)
	{
		bool finished = m_LoadedSlots.Remove(slot);
		if (onFinished != null)
			onFinished(finished);
	}
}
