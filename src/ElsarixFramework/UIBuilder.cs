using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// Builds one part of the game's UI (the start, the out-game screens, the in-game screens). Its
	/// first activation runs firstInit, each later one againInit; the builder enabled in the scene
	/// at the start gets firstInit before its first frame.
	/// </summary>
	public abstract class UIBuilder : MonoBehaviour
	{
		private bool m_bFirstInit = false;

		public abstract void firstInit();

		public abstract void againInit();

		internal void Activate()
		{
			if (m_bFirstInit)
			{
				againInit();
				return;
			}
			m_bFirstInit = true;
			firstInit();
		}

		private void Start()
		{
			if (!m_bFirstInit)
				Activate();
		}
	}
}
