// Stands in for the Unity engine: the device's screen and its description, set by the host.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A phone-sized portrait screen unless the host says otherwise.
	/// </summary>
	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static float dpi { get; set; } = 320f;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}
}
