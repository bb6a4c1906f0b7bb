// Stands in for the Unity engine: the WWW download, reading file and http(s) addresses for real in the background.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// A download started at construction; yield it, or poll isDone.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly WebFetch m_fetch;
		Texture2D m_texture;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_fetch = new WebFetch(url, postData == null ? "GET" : "POST", postData, headers);
		}

		public string url { get; private set; }
		public bool isDone { get { return m_fetch.Done; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return isDone ? m_fetch.Error : null; } }
		public byte[] bytes { get { return isDone ? m_fetch.Bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { return m_fetch.Headers; } }

		/// <summary>
		/// The downloaded image as a texture (its size read from a PNG header).
		/// </summary>
		public Texture2D texture
		{
			get
			{
				if (m_texture == null)
				{
					m_texture = new Texture2D(2, 2) { name = url };
					m_texture.LoadImage(bytes);
				}
				return m_texture;
			}
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s).Replace("%20", "+");
		}

		public static string UnEscapeURL(string s)
		{
			return Uri.UnescapeDataString(s.Replace("+", " "));
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Form fields sent url-encoded.
	/// </summary>
	public class WWWForm
	{
		readonly StringBuilder m_data = new StringBuilder();

		public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
		public byte[] data { get { return Encoding.UTF8.GetBytes(m_data.ToString()); } }

		public void AddField(string fieldName, string value)
		{
			if (m_data.Length > 0)
				m_data.Append('&');
			m_data.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? string.Empty));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}
}
