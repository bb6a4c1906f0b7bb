/// <summary>
/// Stand-in for the analytics service: the events the game logs go nowhere.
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

	public static void GASetUserID(string userId)
	{
	}

	public static void GALogEvent(GAEventCategory category, string action, string label, long value)
	{
	}

	public static void GABusinessEvent(string transactionId, string productId, string currencyCode, double price)
	{
	}

	public static void StageIsChanged(string stageName)
	{
	}
}
