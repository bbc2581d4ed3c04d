// Stand-in for Unity's WWW and WWWForm: real HTTP(S) requests on a background task; loopback HTTPS accepts any certificate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Builds url-encoded form bodies and sends each WWW request as a background HttpClient task
	/// listed in inFlight for WaitForRequests to await; the properties report results only once
	/// done is set.
	/// </summary>
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public Hashtable headers { get { Hashtable h = new Hashtable(); h["Content-Type"] = "application/x-www-form-urlencoded"; return h; } }
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in fields)
					sb.Append(sb.Length > 0 ? "&" : "").Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler
		{
			ServerCertificateCustomValidationCallback = (request, cert, chain, errors) =>
				errors == System.Net.Security.SslPolicyErrors.None || request.RequestUri.IsLoopback
		});
		volatile bool done;
		string errorText;
		byte[] body = new byte[0];
		public readonly string url;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }) { }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (DictionaryEntry h in headers)
				{
					string key = h.Key.ToString(), value = h.Value == null ? "" : h.Value.ToString();
					if (key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { if (request.Content != null) request.Content.Headers.TryAddWithoutValidation(key, value); }
					else request.Headers.TryAddWithoutValidation(key, value);
				}
			Task task = Task.Run(() => Send(request));
			lock (inFlight) inFlight.Add(task);
		}

		// Requests still running; Host.RunFrame waits for them (network answers within a frame: game-time time-outs stay deterministic).
		static readonly List<Task> inFlight = new List<Task>();
		internal static void WaitForRequests(int milliseconds)
		{
			Task[] tasks;
			lock (inFlight) { inFlight.RemoveAll(t => t.IsCompleted); tasks = inFlight.ToArray(); }
			if (tasks.Length > 0) Task.WaitAll(tasks, milliseconds);
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(request))
				{
					body = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { errorText = e.GetBaseException().Message; }
			finally { done = true; }
		}

		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress jumps straight from 0 to 1 in this stub, unlike Unity, which reports
		/// intermediate download progress.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? errorText : null; } }
		public byte[] bytes { get { return done ? body : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(body) : ""; } }
		/// <summary>
		/// Dispose does nothing here, whereas Unity's Dispose aborts a request still in progress.
		/// </summary>
		public void Dispose() { }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
	}
}
