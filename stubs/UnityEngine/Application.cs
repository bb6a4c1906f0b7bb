// Stands in for the Unity engine: the running application, its folders, and the calls it makes out.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork,
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
		Korean = 23,
	}

	/// <summary>
	/// The application. dataPath is the repository's Assets folder (env GAME_ASSETS overrides);
	/// persistentDataPath is env GAME_DATA or a folder under the temp dir. OpenURL and Quit are
	/// recorded in OpenedURLs and QuitRequested for the host and the tests.
	/// </summary>
	public static class Application
	{
		static string s_dataPath;

		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested { get; private set; }

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string identifier { get; set; } = "com.game.client";
		public static string bundleIdentifier { get { return identifier; } }

		public static string dataPath
		{
			get
			{
				if (s_dataPath == null)
					s_dataPath = Environment.GetEnvironmentVariable("GAME_ASSETS") ?? FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory) ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
				return s_dataPath;
			}
		}

		static string FindAssets(string from)
		{
			for (DirectoryInfo d = new DirectoryInfo(from); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "Assets");
				if (Directory.Exists(p))
					return p;
			}
			return null;
		}

		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Path.GetTempPath(), "game-client-data");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			if (QuitRequested)
				return;
			QuitRequested = true;
			EngineLoop.ApplicationQuit();
		}

		internal static void Reset()
		{
			OpenedURLs.Clear();
			QuitRequested = false;
			s_dataPath = null;
		}
	}
}
