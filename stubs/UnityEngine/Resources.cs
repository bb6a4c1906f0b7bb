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

		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			Object found;
			if (s_loaded.TryGetValue(key, out found) && found != null)
				return found;
			found = null;
			string file = Path.Combine(Root, path);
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
				s_loaded[key] = found;
			return found;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		internal static void Reset()
		{
			s_loaded.Clear();
		}
	}
}
