using System.Collections.Generic;
using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// Loads the game's objects (in-game objects, effects, in-game roots) by name from
	/// Resources/Objects, once each.
	/// </summary>
	public class ObjectMgr : MonoSingleton<ObjectMgr>
	{
		public const string ObjectPath = "Objects/";

		Dictionary<string, GameObject> m_objects = new Dictionary<string, GameObject>();

		public GameObject GetObject(string name)
		{
			GameObject obj;
			if (!m_objects.TryGetValue(name, out obj) || obj == null)
			{
				obj = Resources.Load<GameObject>(ObjectPath + name);
				if (obj == null)
					CLog.LogError("No object: " + name);
				m_objects[name] = obj;
			}
			return obj;
		}
	}
}
