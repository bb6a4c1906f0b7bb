using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// The scene's object that holds the builders (UIBuilderInit, UIBuilderOutGame,
	/// UIBuilderInGame) as its components, and switches them on and off by name. A switched-off
	/// builder stops updating; what it added to the object goes on. It is the scene's own: a
	/// scene load (ReLoginScene) brings a new one, whose builders start the game again.
	/// </summary>
	public class UIBuilderMgr : MonoBehaviour
	{
		private static UIBuilderMgr m_instance = null;

		private static UIBuilderMgr instance
		{
			get
			{
				if (m_instance == null)
					m_instance = FindObjectOfType<UIBuilderMgr>();
				return m_instance;
			}
		}

		/// <summary>
		/// The low-spec option: 30 frames a second instead of 60.
		/// </summary>
		public static void SetOptimization(bool optimize)
		{
			Application.targetFrameRate = optimize ? 30 : 60;
		}

		public static UIBuilder GetUIBuilder(string name)
		{
			foreach (UIBuilder builder in instance.GetComponents<UIBuilder>())
			{
				if (builder.GetType().Name == name)
					return builder;
			}
			return null;
		}

		public static void SetActive(string name, bool active)
		{
			UIBuilder builder = GetUIBuilder(name);
			if (builder == null)
			{
				CLog.LogError("Invalid name:" + name);
				return;
			}
			if (builder.enabled == active)
				return;
			builder.enabled = active;
			if (active)
				builder.Activate();
		}
	}
}
