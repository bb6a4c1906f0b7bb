// Stands in for the Unity engine: loading assets by path from Assets/Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Loads Assets/Resources/<path>.prefab as a view (a GameObject tree outside the scene),
	/// <path>.txt|.json|.bytes as a TextAsset, and any other asset as a blank placeholder named
	/// after the path's last part. A missing view or text answers null.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
		static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes" };

		internal static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			return LoadFrom(Root, path, systemTypeInstance, s_loaded);
		}

		/// <summary>
		/// The asset at path under root, of the asked type; shared by Resources and AssetBundle.
		/// </summary>
		internal static Object LoadFrom(string root, string path, Type type, Dictionary<string, Object> cache)
		{
			string key = type.Name + ":" + path;
			Object found;
			if (cache.TryGetValue(key, out found) && found != null)
				return found;
			found = null;
			string file = Path.Combine(root, path);
			if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
				found = ViewLoader.Load(file + ".prefab");
			else if (typeof(Component).IsAssignableFrom(type) && File.Exists(file + ".prefab"))
				found = ViewLoader.Load(file + ".prefab").GetComponent(type);
			else if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string ext in s_textExtensions)
				{
					if (File.Exists(file + ext))
					{
						found = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file + ext));
						break;
					}
				}
			}
			if (found == null && type != typeof(Object) && type != typeof(GameObject) && type != typeof(TextAsset) && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				found = (Object)Activator.CreateInstance(type, true);
				found.name = Path.GetFileName(path);
			}
			if (found != null)
				cache[key] = found;
			return found;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
			{
				foreach (string f in Directory.GetFiles(dir))
				{
					T t = Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)));
					if (t != null && !list.Contains(t))
						list.Add(t);
				}
			}
			return list.ToArray();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest { asset = Load<T>(path) };
		}

		public static ResourceRequest LoadAsync(string path)
		{
			return new ResourceRequest { asset = Load(path) };
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		internal static void Reset()
		{
			s_loaded.Clear();
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
