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

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			m_fetch = new WebFetch(url, postData == null ? "GET" : "POST", postData, headers);
		}

		public string url { get; private set; }
		public bool isDone { get { return m_fetch.Done; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return isDone ? m_fetch.Error : null; } }
		public byte[] bytes { get { return isDone ? m_fetch.Bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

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

		public void Dispose()
		{
		}
	}
}
