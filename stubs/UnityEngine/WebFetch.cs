// Stands in for the Unity engine: the transport under WWW, reading file and http(s) addresses for real.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// One request, run in the background: file:// (or a plain path) is read from disk, http and
	/// https go over the network. Bytes and Error are read once Done, which is never in the frame
	/// that started the request, as in the engine. Polling Done waits up to a millisecond, so that
	/// the fixed-step frame loop, which runs faster than real time, gives the request real time to
	/// finish.
	/// </summary>
	internal sealed class WebFetch
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task m_task;
		readonly int m_frame = Time.frameCount;
		internal bool Done { get { return Time.frameCount > m_frame && m_task.Wait(1); } }
		internal byte[] Bytes { get; private set; } = new byte[0];
		internal string Error { get; private set; }

		internal WebFetch(string url, string method, byte[] body, IDictionary<string, string> headers)
		{
			m_task = Task.Run(() => Run(url, method, body, headers));
		}

		async Task Run(string url, string method, byte[] body, IDictionary<string, string> headers)
		{
			try
			{
				Uri uri;
				if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile)
				{
					string path = uri != null && uri.IsFile ? uri.LocalPath : url;
					if (File.Exists(path))
						Bytes = File.ReadAllBytes(path);
					else
						Error = "Cannot open " + path;
					return;
				}
				using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), uri))
				{
					if (body != null)
						request.Content = new ByteArrayContent(body);
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
							if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
								request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					using (HttpResponseMessage response = await s_client.SendAsync(request))
					{
						Bytes = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode)
							Error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				Error = e.InnerException?.Message ?? e.Message;
			}
		}
	}
}
