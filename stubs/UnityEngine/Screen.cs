// Stands in for the Unity engine: the device's screen and its description.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A phone-sized portrait screen.
	/// </summary>
	public static class Screen
	{
		public static int width { get; } = 720;
		public static int height { get; } = 1280;
		public static float dpi { get; } = 320f;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}
}
