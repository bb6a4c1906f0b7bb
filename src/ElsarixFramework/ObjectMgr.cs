using System.Collections.Generic;
using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// Loads the game's objects (in-game objects, effects, in-game roots) by name from
	/// Resources/Objects, once each. An object with no view there is art that is not shipped (an
	/// effect, a model): it is a blank placeholder of that name.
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
				{
					obj = new GameObject(name);
					obj.transform.SetParent(transform);
					obj.SetActive(false);
				}
				m_objects[name] = obj;
			}
			return obj;
		}
	}
}
