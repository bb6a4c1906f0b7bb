using UnityEngine;

/// <summary>
/// Small helpers of the run.
/// </summary>
public static class Util
{
	/// <summary>
	/// True with the given chance in percent: 0 never, 100 always.
	/// </summary>
	public static bool CheckProbability(float percent)
	{
		return Random.Range(0f, 100f) < percent;
	}
}
