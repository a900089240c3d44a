// Stand-in for Unity's WWW, WWWForm and Caching: real HTTP requests; a request is answered by the time a coroutine yields on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return new FormUrlEncodedContent(Fields).ReadAsByteArrayAsync().Result; } }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		readonly Task<byte[]> _task;
		readonly string _cacheName;
		readonly int _cacheVersion;
		byte[] _bytes;
		string _error;
		bool _done;
		Texture2D _texture;
		// A bundle download (not a cached load) takes a second of simulated time, its progress rising meanwhile.
		float _downloadedAt;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			_task = Send(url, form == null ? null : new FormUrlEncodedContent(form.Fields));
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			_task = Send(url, postData == null ? null : new ByteArrayContent(postData), headers);
		}

		WWW(string url, int version)
		{
			this.url = url;
			_cacheName = Path.GetFileName(url);
			_cacheVersion = version;
			_bytes = Caching.Read(_cacheName, version);
			if (_bytes == null)
			{
				_task = Send(url, null);
				_downloadedAt = Time.time + 1;
			}
		}

		public string url { get; private set; }

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, version); }
		/// <summary>
		/// The crc is ignored in this stub, while Unity checks the downloaded bundle against it.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, version); }

		static Task<byte[]> Send(string url, HttpContent content, Dictionary<string, string> headers = null)
		{
			if (!url.Contains("://"))
				return Task.FromException<byte[]>(new IOException("Couldn't open file " + url));
			return Task.Run(async () =>
			{
				HttpRequestMessage request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = content };
				foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
					if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
						content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
				HttpResponseMessage response = await Client.SendAsync(request);
				byte[] body = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode)
					throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
				return body;
			});
		}

		// Waits (real time) for the answer: the simulated frames do not outrun the server.
		public bool isDone
		{
			get
			{
				if (Time.time < _downloadedAt)
					return false;
				if (!_done && _task != null)
				{
					try
					{
						_task.Wait();
						_bytes = _task.Result;
						if (_cacheName != null)
							Caching.Write(_cacheName, _cacheVersion, _bytes);
					}
					catch (AggregateException e)
					{
						_error = e.InnerException.Message;
					}
				}
				_done = true;
				return true;
			}
		}

		public float progress { get { return isDone ? 1 : 1 - (_downloadedAt - Time.time); } }
		public string error { get { return isDone ? _error : null; } }
		public byte[] bytes { get { return isDone ? _bytes : null; } }
		public string text { get { return isDone && _bytes != null ? Encoding.UTF8.GetString(_bytes) : ""; } }

		public Texture2D texture
		{
			get
			{
				if (_texture == null && isDone)
				{
					_texture = new Texture2D { name = url };
					_texture.LoadImage(_bytes);
				}
				return _texture;
			}
		}

		// A bundle file is JSON naming the folder of src/Resources it holds: {"resources": "X"}.
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || _bytes == null)
					return null;
				try
				{
					using (JsonDocument doc = JsonDocument.Parse(_bytes))
						return new AssetBundle { Folder = doc.RootElement.GetProperty("resources").GetString(), name = url };
				}
				catch (Exception)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// This stub's Dispose does nothing, while Unity's aborts the request and frees its data.
		/// </summary>
		public void Dispose() { }
	}

	public static class Caching
	{
		static string Dir { get { string d = Path.Combine(Application.persistentDataPath, "Caching"); Directory.CreateDirectory(d); return d; } }
		static string PathOf(string name, int version) { return Path.Combine(Dir, Path.GetFileName(name) + "." + version); }

		public static bool IsVersionCached(string url, int version) { return File.Exists(PathOf(url, version)); }
		internal static byte[] Read(string name, int version) { return IsVersionCached(name, version) ? File.ReadAllBytes(PathOf(name, version)) : null; }
		internal static void Write(string name, int version, byte[] data) { File.WriteAllBytes(PathOf(name, version), data); }
	}
}
