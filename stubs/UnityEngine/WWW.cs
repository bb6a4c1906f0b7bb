// Stand-in for UnityEngine.WWW: a real HTTP request that runs in the background; isDone is polled.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Fetches url, or posts postData to it, on a background task. text, bytes and error are set
	/// once isDone; error is set for a failed connection or a reply that is not a success. The
	/// texture of an image reply is a blank placeholder. Polling isDone waits up to a millisecond
	/// for the reply, so that the fixed-step frame loop, which runs faster than real time, gives
	/// the request real time to finish.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient s_Client = new HttpClient();
		private readonly Task m_Task;

		public string text { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }

		public bool isDone
		{
			get { return m_Task.Wait(1); }
		}

		public Texture2D texture
		{
			get { return string.IsNullOrEmpty(error) ? new Texture2D() : null; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
					request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
			}
			m_Task = Send(request);
		}

		private async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.SendAsync(request))
				{
					bytes = await response.Content.ReadAsByteArrayAsync();
					text = System.Text.Encoding.UTF8.GetString(bytes);
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s);
		}

		public void Dispose()
		{
		}
	}
}
