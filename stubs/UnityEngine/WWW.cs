// Stand-in for UnityEngine.WWW: file: URLs and plain paths read from disk at once, http(s) fetched in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient _http = new HttpClient();
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		volatile bool _done;
		byte[] _bytes;
		string _error;
		AssetBundle _bundle;

		public WWW(string url) : this(url, (byte[])null, null) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				Task.Run(() => Fetch(url, postData, headers));
			else
				ReadFile(LocalPath(url));
		}

		// file://, file:/// and file:////abs (what "file:///" + an absolute Unix path gives) all mean /abs.
		internal static string LocalPath(string url)
		{
			if (!url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) return url;
			string rest = url.Substring(5).TrimStart('/');
			if (rest.Length > 1 && rest[1] == ':') return rest;
			return "/" + rest;
		}

		void ReadFile(string path)
		{
			try
			{
				_bytes = File.ReadAllBytes(path);
			}
			catch (Exception)
			{
				_error = "Couldn't open file " + path;
			}
			_done = true;
		}

		async Task Fetch(string address, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				// This machine has no network but its own loopback: other hosts fail as an offline phone's would.
				if (!new Uri(address).IsLoopback)
					throw new HttpRequestException("Network is unreachable: " + new Uri(address).Host);
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, address);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var pair in headers)
						if (!request.Headers.TryAddWithoutValidation(pair.Key, pair.Value) && request.Content != null)
						{
							request.Content.Headers.Remove(pair.Key);
							request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
						}
				using (HttpResponseMessage response = await _http.SendAsync(request, _cancel.Token))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e is OperationCanceledException ? "aborted" : e.Message;
			}
			_done = true;
		}

		public string url { get; private set; }
		public bool isDone { get { return _done; } }
		/// <summary>
		/// Jumps from 0 straight to 1 when the request is done. Unity reports progress along the
		/// way.
		/// </summary>
		public float progress { get { return _done ? 1f : 0f; } }
		public string error { get { return _done ? _error : null; } }
		public byte[] bytes { get { return _done ? _bytes ?? new byte[0] : null; } }
		public string text { get { return _done ? DecodeText(_bytes) : ""; } }

		internal static string DecodeText(byte[] data)
		{
			if (data == null) return "";
			string s = Encoding.UTF8.GetString(data);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (!_done || _error != null || _bytes == null) return null;
				if (_bundle == null) _bundle = AssetBundle.FromBytes(_bytes, Path.GetFileNameWithoutExtension(LocalPath(url).Split('?')[0]));
				return _bundle;
			}
		}

		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				if (_done && _bytes != null) tex.LoadImage(_bytes);
				return tex;
			}
		}

		/// <summary>
		/// The clip carries only a name; no audio is read from the bytes. Unity decodes the
		/// downloaded sound.
		/// </summary>
		public AudioClip audioClip { get { return _done && _error == null ? new AudioClip { name = Path.GetFileNameWithoutExtension(url) } : null; } }

		public void Dispose() { _cancel.Cancel(); }
	}
}
