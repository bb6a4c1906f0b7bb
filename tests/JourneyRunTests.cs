using System;
using System.Linq;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class JourneyRunTests
{
	readonly ITestOutputHelper m_out;
	public JourneyRunTests(ITestOutputHelper o) { m_out = o; }

	void Dump(string where)
	{
		m_out.WriteLine("== " + where + " stage=" + StageMgr.instance.CurStageName + " popup=" + StageMgr.instance.CurPopupName);
		foreach (var e in EngineLoop.Exceptions.Take(5))
			m_out.WriteLine(e.ToString());
		m_out.WriteLine("exceptions: " + EngineLoop.Exceptions.Count);
		EngineLoop.Exceptions.Clear();
	}

	[Fact]
	public void Scratch()
	{
		GameServer server = StartTests.StartToLobby();
		try
		{
			Dump("lobby");
			Assert.True(Host.Tap("Button_Run"));
			EngineLoop.Run(1f);
			Dump("map");
			var btn = GameObject.Find("sp_obj_btnEp1").GetComponentsInChildren<Button>().First(b => b.name == "sp_obj_Button_Episode");
			btn.onClick.Invoke();
			EngineLoop.Run(1f);
			Dump("advlobby");
			m_out.WriteLine(Host.ShowScreen());
			Assert.True(Host.Tap("Button_AdventureRun"));
			EngineLoop.Run(5f);
			Dump("start");
			m_out.WriteLine(Host.ShowScreen());
		}
		finally
		{
			server.Stop();
		}
	}
}
