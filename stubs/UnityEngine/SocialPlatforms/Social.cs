// Stands in for the Unity engine: the platform's social service (sign-in, achievements); nobody is signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string userName { get; }
		string id { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>
	/// The local player: a guest who never signs in.
	/// </summary>
	internal sealed class GuestUser : ILocalUser
	{
		public string userName { get { return string.Empty; } }
		public string id { get { return string.Empty; } }
		public bool authenticated { get { return false; } }

		public void Authenticate(Action<bool> callback)
		{
			callback?.Invoke(false);
		}
	}
}

namespace UnityEngine
{
	/// <summary>
	/// The social service: sign-in fails, so progress is not reported.
	/// </summary>
	public static class Social
	{
		static readonly SocialPlatforms.ILocalUser s_localUser = new SocialPlatforms.GuestUser();

		public static SocialPlatforms.ILocalUser localUser { get { return s_localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			callback?.Invoke(false);
		}

		public static void ShowAchievementsUI()
		{
		}
	}
}
