// Stand-in for UnityEngine.WWW: a real HTTP GET/POST through HttpClient; WWW_ORIGIN redirects every request.
using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Only the scheme, host and port of the given url are replaced by those of WWW_ORIGIN, and the
	/// path and query are kept. Unity's WWW has no such setting, and it has no Wait method either.
	/// </summary>
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task task;
		bool waited;
		public string text, error;
		public byte[] bytes;
		public bool isDone => task.IsCompleted;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData, Hashtable headers) { task = Send(url, postData, headers); }

		async Task Send(string url, byte[] postData, Hashtable headers)
		{
			try
			{
				var origin = Environment.GetEnvironmentVariable("WWW_ORIGIN");
				var uri = new Uri(url);
				if (!string.IsNullOrEmpty(origin))
				{
					var o = new Uri(origin);
					uri = new UriBuilder(uri) { Scheme = o.Scheme, Host = o.Host, Port = o.Port }.Uri;
				}
				var request = new HttpRequestMessage(postData is null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				foreach (DictionaryEntry h in headers ?? new Hashtable())
					if (!request.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value))
						request.Content?.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value);
				var response = await http.SendAsync(request, cancel.Token);
				bytes = await response.Content.ReadAsByteArrayAsync();
				text = Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode) error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
			}
			catch (Exception e) { error = cancel.IsCancellationRequested ? "WWW request was cancelled" : e.Message; }
		}

		/// <summary>Yield test: the first time, lets a pending request finish (up to 10 s real time) so simulated time does not outrun it.</summary>
		internal bool Wait()
		{
			if (!waited) { waited = true; task.Wait(10000); }
			return isDone;
		}

		public void Dispose() => cancel.Cancel();
	}
}
