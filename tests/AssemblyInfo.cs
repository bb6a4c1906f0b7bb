using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in keeps one scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestData
{
	/// <summary>
	/// Each test run keeps its PlayerPrefs in a folder of its own, so runs at the same time on one
	/// machine do not share the file.
	/// </summary>
	[ModuleInitializer]
	internal static void UseOwnDataFolder()
	{
		Environment.SetEnvironmentVariable("GAME_DATA", Path.Combine(Path.GetTempPath(), "game-client-tests-" + Environment.ProcessId));
	}
}
