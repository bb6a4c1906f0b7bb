// Stands in for the Unity engine: asset bundles, which load their assets from Assets/Resources like Resources does.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// A bundle: an asset name ("A/B", "Assets/Resources/A/B.prefab" or a bare file name) is
	/// looked up under Assets/Resources, as Resources.Load does.
	/// </summary>
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

		public static AssetBundle LoadFromFile(string path)
		{
			return new AssetBundle { name = Path.GetFileName(path) };
		}

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			return new AssetBundle();
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
		}

		static string ResourcePath(string name)
		{
			string p = name.Replace('\\', '/');
			const string prefix = "Assets/Resources/";
			if (p.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
				p = p.Substring(prefix.Length);
			if (Path.HasExtension(p))
				p = p.Substring(0, p.Length - Path.GetExtension(p).Length);
			if (p.Contains("/") || !Directory.Exists(Resources.Root))
				return p;
			foreach (string f in Directory.GetFiles(Resources.Root, p + ".*", SearchOption.AllDirectories))
				return Path.ChangeExtension(Path.GetRelativePath(Resources.Root, f), null).Replace('\\', '/');
			return p;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return LoadAsset(name, typeof(T)) as T;
		}

		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(Object));
		}

		public Object LoadAsset(string name, Type type)
		{
			return Resources.LoadFrom(Resources.Root, ResourcePath(name), type, m_loaded);
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
		{
			return new AssetBundleRequest { asset = LoadAsset<T>(name) };
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			return new AssetBundleRequest { asset = LoadAsset(name, type) };
		}

		public bool Contains(string name)
		{
			return LoadAsset(name) != null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			m_loaded.Clear();
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}
}
