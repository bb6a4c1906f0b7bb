// Stand-in for the Facebook SDK (Facebook.Unity): it initializes at once and never logs a player in.
using System;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return false; } }

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		/// <summary>
		/// Answers at once that the player did not log in.
		/// </summary>
		public static void LogIn(Action<bool> callback)
		{
			if (callback != null)
				callback(IsLoggedIn);
		}

		public static void LogOut()
		{
		}
	}
}
