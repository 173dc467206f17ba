// Stands in for the Unity engine: WWW, an HTTP request (HttpClient underneath) that completes on a later frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly Task request;
		readonly int startFrame;
		string body = "";
		string failure;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			startFrame = Time.frameCount;
			request = Send(url, postData, headers);
		}

		async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) message.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (var header in headers)
						if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
							message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false);
				body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		// Done from the frame after the request was made; that frame waits for the answer.
		public bool isDone
		{
			get
			{
				if (Time.frameCount <= startFrame) return false;
				// Blocks until the answer arrives in this stub, unlike Unity, whose isDone never
				// blocks.
				request.Wait();
				return true;
			}
		}

		public string text { get { return isDone ? body : ""; } }

		public string error { get { return isDone ? failure : null; } }
	}
}
