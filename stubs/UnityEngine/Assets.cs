// Stands in for the Unity engine: art and data assets, blank placeholders named as asked.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Text loaded from a file (Resources/<path>.txt, .json or .bytes).
	/// </summary>
	public class TextAsset : Object
	{
		[NonSerialized] byte[] m_bytes = new byte[0];

		public TextAsset()
		{
		}

		public TextAsset(string text)
		{
			m_bytes = Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_bytes = bytes;
		}

		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
		public byte[] bytes { get { return m_bytes; } }

		public override string ToString() { return text; }
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	/// <summary>
	/// A texture; no pixels, only its size.
	/// </summary>
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
		{
		}

		/// <summary>
		/// Takes the size from a PNG header; other data leaves the texture as it was.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}

		public void Apply()
		{
		}
	}

	/// <summary>
	/// A part of a texture drawn by an Image.
	/// </summary>
	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
		public Rect rect { get; internal set; }
		public Vector2 pivot { get; internal set; }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0f)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : string.Empty };
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return Create(texture, rect, pivot);
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}

		public static int PropertyToID(string name)
		{
			return name.GetHashCode();
		}
	}

	/// <summary>
	/// A material: it keeps the values set on it.
	/// </summary>
	public class Material : Object
	{
		Dictionary<string, object> m_values = new Dictionary<string, object>();

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_values = new Dictionary<string, object>(source.m_values);
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public int renderQueue { get; set; }

		T Get<T>(string name, T fallback) { object v; return m_values.TryGetValue(name, out v) && v is T t ? t : fallback; }

		public bool HasProperty(string name) { return m_values.ContainsKey(name); }
		public void SetColor(string name, Color value) { m_values[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float value) { m_values[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetInt(string name, int value) { m_values[name] = value; }
		public int GetInt(string name) { return Get(name, 0); }
		public void SetTexture(string name, Texture value) { m_values[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetVector(string name, Vector4 value) { m_values[name] = value; }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public void SetTextureOffset(string name, Vector2 value) { m_values[name + "_ST_Offset"] = value; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_Offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { m_values[name + "_ST_Scale"] = value; }
		public Vector2 GetTextureScale(string name) { return Get(name + "_ST_Scale", Vector2.one); }
		public void EnableKeyword(string keyword) { m_values["#" + keyword] = true; }
		public void DisableKeyword(string keyword) { m_values.Remove("#" + keyword); }
	}

	public class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
	}
}
