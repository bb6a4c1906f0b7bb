using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// A manager that lives once in the scene. The first read of instance finds the object that
	/// holds T, or makes one named after T, keeps it across scene loads and calls Init once; Quit
	/// runs when that object is destroyed.
	/// </summary>
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T m_instance = null;

		public static T instance
		{
			get
			{
				if (m_instance == null)
				{
					T found = FindObjectOfType<T>();
					if (found == null)
					{
						found = new GameObject(typeof(T).Name).AddComponent<T>();
					}
					// The first call that reaches this point wins, even if Init asks for instance.
					if (m_instance == null)
					{
						m_instance = found;
						DontDestroyOnLoad(m_instance.gameObject);
						(m_instance as MonoSingleton<T>).Init();
					}
				}
				return m_instance;
			}
		}

		public virtual void Init()
		{
		}

		public virtual void Quit()
		{
		}

		private void OnDestroy()
		{
			if (m_instance == this)
			{
				Quit();
				m_instance = null;
			}
		}
	}
}
