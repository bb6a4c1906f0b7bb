using System.Collections.Generic;

/// <summary>
/// Stand-in for the analytics service: each event the game logs is kept in Events, and nothing is
/// sent.
/// </summary>
public static class GAHelper
{
	public enum GAEventCategory
	{
		Connect,
		Tutorial,
		InGame,
		Quest,
		Character,
		Treasure,
	}

	public static readonly List<string> Events = new List<string>();

	public static void GASetUserID(string userId)
	{
		Events.Add("UserID:" + userId);
	}

	public static void GALogEvent(GAEventCategory category, string action, string label, long value)
	{
		Events.Add(string.Format("{0}:{1}:{2}:{3}", category, action, label, value));
	}

	public static void GABusinessEvent(string transactionId, string productId, string currencyCode, double price)
	{
		Events.Add(string.Format("Business:{0}:{1}:{2}:{3}", transactionId, productId, currencyCode, price));
	}

	public static void StageIsChanged(string stageName)
	{
		Events.Add("Stage:" + stageName);
	}
}
