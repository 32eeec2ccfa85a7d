// Engine stand-in (UnityEngine): WWW (real http(s) and file:// requests in the background), WWWForm and the bundle cache, written from this game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		internal static readonly Dictionary<(string, int), byte[]> cache = new Dictionary<(string, int), byte[]>();
		static WWW() { Engine.ResetHooks += () => { lock (cache) cache.Clear(); }; }

		readonly string address;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		bool paced; // a remote request runs in the background and paces the frames; a file:// read is done at once
		volatile float received;
		byte[] data = new byte[0];
		string failure;
		AssetBundle bundle;

		public WWW(string url) : this(url, null, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null, null) { }
		WWW(string url, byte[] post, Dictionary<string, string> headers, Action<byte[]> store)
		{
			address = url;
			if (!(paced = !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))) { _ = Fetch(post, headers, store); return; }
			Interlocked.Increment(ref Engine.wwwInFlight);
			Task.Run(() => Fetch(post, headers, store));
		}
		WWW(string url, byte[] cached, bool fromCache) { address = url; data = cached; done = true; }

		// A cached copy of the same url and version is ready at once; otherwise it downloads and is stored.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			lock (cache)
				if (cache.TryGetValue((url, version), out byte[] hit)) return new WWW(url, hit, true);
			return new WWW(url, null, null, bytes =>
			{
				lock (cache)
				{
					foreach (var key in cache.Keys.Where(k => k.Item1 == url).ToList()) cache.Remove(key);
					cache[(url, version)] = bytes;
				}
			});
		}

		async Task Fetch(byte[] post, Dictionary<string, string> headers, Action<byte[]> store)
		{
			try
			{
				string target = address.Contains("://") ? address : "http://" + address;
				if (target.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) data = File.ReadAllBytes(new Uri(target).LocalPath);
				else
				{
					var request = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, target);
					if (post != null) request.Content = new ByteArrayContent(post);
					if (headers != null)
						foreach (var h in headers)
							if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
					using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
					using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token))
					{
						long length = response.Content.Headers.ContentLength ?? 0;
						var buffer = new MemoryStream();
						var chunk = new byte[16384];
						for (int n; (n = await stream.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0;)
						{
							buffer.Write(chunk, 0, n);
							if (length > 0) received = Math.Min(0.99f, buffer.Length / (float)length);
						}
						data = buffer.ToArray();
						if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				if (failure == null) store?.Invoke(data);
			}
			catch (Exception e) { failure = e.Message; }
			finally { done = true; if (paced) Interlocked.Decrement(ref Engine.wwwInFlight); }
		}

		public string url { get { return address; } }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : received; } }
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data).TrimStart('\uFEFF') : ""; } }

		public Texture2D texture { get { var tex = new Texture2D(8, 8); tex.LoadImage(bytes); return tex; } }
		public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }

		// The bundle's main asset is a GameObject named after the file, an asset until instantiated.
		public AssetBundle assetBundle
		{
			get
			{
				if (!done || failure != null) return null;
				if (bundle == null)
				{
					string path = Uri.TryCreate(address, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath : address.Split('?')[0];
					string name = Path.GetFileNameWithoutExtension(path);
					// The downloaded bytes are not read: the bundle is built from the url's file
					// name alone, unlike Unity, which builds the bundle from the downloaded data.
					bundle = new AssetBundle { name = name, mainAsset = Engine.Prefab(() => new GameObject(name)) };
				}
				return bundle;
			}
		}

		public void Dispose() { if (!done) cancel.Cancel(); }
	}

	// Fields posted url-encoded, as a form in a browser.
	public sealed class WWWForm
	{
		readonly List<string> fields = new List<string>();
		public void AddField(string fieldName, string value) { fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	public static class Caching
	{
		public static long spaceOccupied { get { lock (WWW.cache) return WWW.cache.Values.Sum(b => (long)b.Length); } }
	}
}
