using System.Collections.Generic;

namespace Tangent.Game
{
	/// <summary>
	/// A cache of values by key.
	/// </summary>
	public class GenericPool<K, V> where V : class
	{
		Dictionary<K, V> m_pool = new Dictionary<K, V>();

		public V Find(K key)
		{
			V v;
			return m_pool.TryGetValue(key, out v) ? v : null;
		}

		public void Add(K key, V value)
		{
			m_pool[key] = value;
		}
	}
}
