// Stand-in for UnityEngine.WWW: http(s) to loopback through HttpClient; a host that a stand-in answers for (RegisterHost)
// gets that answer; any other host fails with an error, as with no network. The request completes at once.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static readonly Dictionary<string, Func<string, byte[]>> hosts = new Dictionary<string, Func<string, byte[]>>();

		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get { var t = new Texture2D(64, 64) { name = url }; t.LoadImage(bytes); return t; }
		}

		// For stand-ins of outside services: answer requests to this host name (null answer = not found).
		public static void RegisterHost(string host, Func<string, byte[]> answer) { hosts[host] = answer; }

		public WWW(string url) { Fetch(url, null); }
		public WWW(string url, WWWForm form) { Fetch(url, form); }

		void Fetch(string address, WWWForm form)
		{
			url = address;
			try
			{
				var uri = new Uri(address);
				if (hosts.TryGetValue(uri.Host, out var answer))
				{
					bytes = answer(address);
					if (bytes == null) error = "404 Not Found";
					return;
				}
				if (uri.IsFile) { bytes = System.IO.File.ReadAllBytes(uri.LocalPath); return; }
				if (!uri.IsLoopback) { error = "Could not resolve host: " + uri.Host; return; }
				var response = form == null ? client.GetAsync(uri).Result : client.PostAsync(uri, new FormUrlEncodedContent(form.fields)).Result;
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.GetBaseException().Message; }
		}

		public void Dispose() { }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
	}
}
