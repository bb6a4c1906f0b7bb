// Stands in for the Unity engine: the device's screen and its description, set by the host.
using System;

namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		AutoRotation,
	}

	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop,
	}

	/// <summary>
	/// A phone-sized portrait screen unless the host says otherwise.
	/// </summary>
	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static float dpi { get; set; } = 320f;
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceUniqueIdentifier { get { return "stand-in-" + Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}
}
