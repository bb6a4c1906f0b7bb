using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElsarixFramework;
using PathologicalGames;

namespace Tangent.Game
{
	/// <summary>
	/// Reuses instances of the objects registered in the default spawn pool or loaded by ObjectMgr,
	/// by name: a despawned instance is deactivated and handed out again by the next Instantiate of
	/// the same name.
	/// </summary>
	public static class Pool
	{
		static Dictionary<string, Stack<GameObject>> s_free = new Dictionary<string, Stack<GameObject>>();
		static Dictionary<GameObject, string> s_names = new Dictionary<GameObject, string>();

		public static GameObject Instantiate(string name)
		{
			Stack<GameObject> free;
			if (s_free.TryGetValue(name, out free))
			{
				while (free.Count > 0)
				{
					var o = free.Pop();
					if (o != null)
					{
						o.SetActive(true);
						return o;
					}
				}
			}

			Transform registered;
			GameObject prefab = PoolManager.Pools["Default"].prefabs.TryGetValue(name, out registered) ? registered.gameObject : ObjectMgr.instance.GetObject(name);
			if (prefab == null)
				return null;
			var obj = (GameObject)Object.Instantiate(prefab);
			obj.name = name;
			obj.SetActive(true);
			s_names[obj] = name;
			return obj;
		}

		/// <summary>
		/// Deactivates the object after the delay and keeps it for reuse; an object that the pool
		/// did not make is destroyed, and an in-game object still alive is deleted.
		/// </summary>
		public static void Despawn(GameObject obj, float delay = 0f)
		{
			if (obj == null)
				return;
			if (delay > 0f)
			{
				ObjectMgr.instance.StartCoroutine(DespawnLater(obj, delay));
				return;
			}

			// An object that comes back alive is deleted first, so that it leaves the lists it
			// joined as it was initialized.
			var inGameObject = obj.GetComponent<InGameObject>();
			if (inGameObject != null && !inGameObject.m_deleted)
			{
				inGameObject.DeleteMe();
				return;
			}

			string name;
			if (!s_names.TryGetValue(obj, out name))
			{
				Object.Destroy(obj);
				return;
			}
			if (!obj.activeSelf)
				return;
			obj.SetActive(false);
			Stack<GameObject> free;
			if (!s_free.TryGetValue(name, out free))
				s_free[name] = free = new Stack<GameObject>();
			free.Push(obj);
		}

		static IEnumerator DespawnLater(GameObject obj, float delay)
		{
			yield return new WaitForSeconds(delay);
			Despawn(obj, 0f);
		}
	}
}
