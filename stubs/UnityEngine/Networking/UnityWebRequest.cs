// Stands in for the Unity engine: UnityWebRequest, reading file and http(s) addresses for real in the background.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] m_data = new byte[0];

		public byte[] data { get { return m_data; } }
		public string text { get { return Encoding.UTF8.GetString(m_data); } }
		public bool isDone { get; internal set; }

		public void Dispose()
		{
		}
	}

	public class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class UploadHandler : IDisposable
	{
		internal byte[] m_data;

		public byte[] data { get { return m_data; } }
		public string contentType { get; set; }

		public void Dispose()
		{
		}
	}

	public class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			m_data = data;
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequest m_request;

		public UnityWebRequest webRequest { get { return m_request; } }
		public override bool isDone { get { return m_request.isDone; } }
	}

	/// <summary>
	/// A request sent by SendWebRequest; poll isDone or yield the operation.
	/// </summary>
	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";

		readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
		WebFetch m_fetch;

		public UnityWebRequest()
		{
		}

		public UnityWebRequest(string url) : this(url, kHttpVerbGET)
		{
		}

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
		{
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public string method { get; set; }
		public int timeout { get; set; }
		public bool chunkedTransfer { get; set; }
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }

		public bool isDone
		{
			get
			{
				if (m_fetch == null || !m_fetch.Done)
					return false;
				if (downloadHandler != null && !downloadHandler.isDone)
				{
					downloadHandler.m_data = m_fetch.Bytes;
					downloadHandler.isDone = true;
				}
				return true;
			}
		}

		public long responseCode { get { return isDone ? m_fetch.Status : 0; } }
		public string error { get { return isDone ? m_fetch.Error : null; } }
		public bool isNetworkError { get { return isDone && m_fetch.Status == 0 && m_fetch.Error != null; } }
		public bool isHttpError { get { return isDone && m_fetch.Status >= 400; } }
		public float downloadProgress { get { return isDone ? 1f : 0f; } }

		public void SetRequestHeader(string name, string value)
		{
			m_headers[name] = value;
		}

		public string GetResponseHeader(string name)
		{
			string v;
			return isDone && m_fetch.Headers.TryGetValue(name, out v) ? v : null;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (uploadHandler != null && uploadHandler.contentType != null && !m_headers.ContainsKey("Content-Type"))
				m_headers["Content-Type"] = uploadHandler.contentType;
			m_fetch = new WebFetch(url, method, uploadHandler?.data, m_headers);
			return new UnityWebRequestAsyncOperation { m_request = this };
		}

		public UnityWebRequestAsyncOperation Send()
		{
			return SendWebRequest();
		}

		public void Abort()
		{
		}

		public void Dispose()
		{
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
			r.uploadHandler.contentType = "application/x-www-form-urlencoded";
			return r;
		}

		public static UnityWebRequest Post(string uri, string postData)
		{
			UnityWebRequest r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)));
			r.uploadHandler.contentType = "application/x-www-form-urlencoded";
			return r;
		}

		public static string EscapeURL(string s)
		{
			return WWW.EscapeURL(s);
		}
	}
}
