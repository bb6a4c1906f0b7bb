// Stands in for the PoolManager library: named spawn pools holding the prefabs that the game registers.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	/// <summary>
	/// The spawn pools by name; a pool is made on its first use. A prefab destroyed with its scene
	/// leaves its pool.
	/// </summary>
	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string name]
		{
			get
			{
				SpawnPool pool;
				if (!m_pools.TryGetValue(name, out pool))
					m_pools[name] = pool = new SpawnPool();
				foreach (string key in new List<string>(pool.prefabs.Keys))
					if (pool.prefabs[key] == null)
						pool.prefabs.Remove(key);
				return pool;
			}
		}
	}

	public class SpawnPool
	{
		/// <summary>
		/// The registered prefabs by name.
		/// </summary>
		public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			prefabs[prefabPool.prefab.name] = prefabPool.prefab;
		}
	}

	public class PrefabPool
	{
		public Transform prefab;

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}
	}
}
