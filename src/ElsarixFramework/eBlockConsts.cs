namespace ElsarixFramework
{
	/// <summary>
	/// PlayerPrefs keys of values the game keeps on the device.
	/// </summary>
	public static class eBlockConsts
	{
		public const string OngoingTutorialQuestId = "OngoingTutorialQuestId";
	}
}
