using System.Collections.Generic;

namespace ElsarixFramework
{
	/// <summary>
	/// Keeps the game's error logs for an error report while it listens to CLog; the server's
	/// connect answer turns the listening off when error logs are not to be sent.
	/// </summary>
	public class Log : MonoSingleton<Log>
	{
		public List<string> m_listErrorLog = new List<string>();

		public override void Init()
		{
			CLog.m_ErrorLog_Handler += OnErrorLog;
		}

		public override void Quit()
		{
			RemoveListener();
		}

		public void RemoveListener()
		{
			CLog.m_ErrorLog_Handler -= OnErrorLog;
		}

		private void OnErrorLog(string message)
		{
			m_listErrorLog.Add(message);
		}
	}
}
