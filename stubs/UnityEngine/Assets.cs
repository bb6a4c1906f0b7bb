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

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_bytes = bytes;
		}

		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }

		public override string ToString() { return text; }
	}

	/// <summary>
	/// A texture; no pixels, only its size.
	/// </summary>
	public class Texture2D : Object
	{
		public int width { get; set; }
		public int height { get; set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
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
	}

	/// <summary>
	/// A part of a texture drawn by an Image.
	/// </summary>
	public class Sprite : Object
	{
		public Rect rect { get; internal set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { rect = rect, name = texture != null ? texture.name : string.Empty };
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
			m_values = new Dictionary<string, object>(source.m_values);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		T Get<T>(string name, T fallback) { object v; return m_values.TryGetValue(name, out v) && v is T t ? t : fallback; }

		public void SetColor(string name, Color value) { m_values[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetTextureOffset(string name, Vector2 value) { m_values[name + "_ST_Offset"] = value; }
		public void SetTextureScale(string name, Vector2 value) { m_values[name + "_ST_Scale"] = value; }
	}

	public class Font : Object
	{
	}

	public class AudioClip : Object
	{
	}
}
