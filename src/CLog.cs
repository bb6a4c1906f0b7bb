using System;
using UnityEngine;

/// <summary>
/// The game's log calls, handed on to the engine's log. Errors also go to the listeners of
/// m_ErrorLog_Handler (the Log manager).
/// </summary>
public static class CLog
{
	public static Action<string> m_ErrorLog_Handler;

	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
		if (m_ErrorLog_Handler != null)
			m_ErrorLog_Handler(Convert.ToString(message));
	}
}
