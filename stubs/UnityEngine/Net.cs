// Part of the Unity engine stand-in: WWW, WWWForm and UnityWebRequest over System.Net.Http (and file:// reads).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// One HTTP exchange run in the background.
	internal class HttpJob
	{
		static readonly HttpClient sClient = new HttpClient();
		static readonly List<Task> sPending = new List<Task>();

		volatile bool mDone;
		readonly int mFrame = Time.frameCount;
		// As in the engine, a reply is seen no earlier than the frame after the request was sent.
		public bool done { get { return mDone && Time.frameCount != mFrame; } }
		public string error;
		public byte[] bytes = new byte[0];
		public long code;
		public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

		// Frames are simulated faster than real time, so each frame lets started requests finish first
		// (up to 10 s): a request answers on the frame after it was sent.
		internal static void WaitPending()
		{
			Task[] tasks;
			lock (sPending)
			{
				tasks = sPending.ToArray();
				sPending.Clear();
			}
			if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(10));
		}

		public HttpJob(string url, byte[] postData, Dictionary<string, string> headers, string method)
		{
			Task t = Task.Run(async () =>
			{
				try
				{
					if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					{
						string path = new Uri(url).LocalPath;
						if (File.Exists(path)) { bytes = File.ReadAllBytes(path); code = 200; }
						else error = "Couldn't open file " + path;
						return;
					}
					HttpMethod m = method != null ? new HttpMethod(method) : (postData != null ? HttpMethod.Post : HttpMethod.Get);
					using (HttpRequestMessage req = new HttpRequestMessage(m, url))
					{
						string contentType = "application/x-www-form-urlencoded";
						if (headers != null)
						{
							foreach (KeyValuePair<string, string> h in headers)
							{
								if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
								else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
						}
						if (postData != null)
						{
							req.Content = new ByteArrayContent(postData);
							req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
						}
						using (HttpResponseMessage res = await sClient.SendAsync(req))
						{
							code = (long)res.StatusCode;
							bytes = await res.Content.ReadAsByteArrayAsync();
							foreach (var h in res.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
							foreach (var h in res.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
							if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
						}
					}
				}
				catch (Exception ex)
				{
					error = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
				}
				finally
				{
					mDone = true;
				}
			});
			lock (sPending) sPending.Add(t);
		}
	}

	public class WWWForm
	{
		List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public void AddField(string fieldName, string value) { mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		/// <summary>
		/// The bytes go as a base64 text field in the same url-encoded body, and the file name is
		/// ignored, whereas Unity sends binary data as multipart/form-data with its own
		/// Content-Type.
		/// </summary>
		public void AddBinaryData(string fieldName, byte[] contents) { AddField(fieldName, Convert.ToBase64String(contents)); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents); }

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in mFields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		HttpJob mJob;
		AssetBundle mBundle;

		public string url { get; private set; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			mJob = new HttpJob(url, postData, headers, null);
		}

		// Downloads the bundle (no cache is kept); its assets are blank.
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

		public override bool keepWaiting { get { return !mJob.done; } }
		public bool isDone { get { return mJob.done; } }
		/// <summary>
		/// Progress here is only 0 until the reply is seen and then 1, whereas Unity reports
		/// fractions while the transfer runs.
		/// </summary>
		public float progress { get { return mJob.done ? 1f : 0f; } }
		public float uploadProgress { get { return mJob.done ? 1f : 0f; } }
		public string error { get { return mJob.done ? mJob.error : null; } }
		public byte[] bytes { get { return mJob.done ? mJob.bytes : new byte[0]; } }
		public int bytesDownloaded { get { return bytes.Length; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { return mJob.done ? mJob.responseHeaders : new Dictionary<string, string>(); } }

		/// <summary>
		/// Each read gives a new blank 2x2 texture and the downloaded bytes are never decoded,
		/// unlike Unity, which builds the texture from the received image.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2); } }

		public AssetBundle assetBundle
		{
			get
			{
				if (!mJob.done || mJob.error != null) return null;
				if (mBundle == null)
				{
					mBundle = new AssetBundle();
					mBundle.name = System.IO.Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath);
					mBundle.ReadListing(mJob.bytes);
				}
				return mBundle;
			}
		}

		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace("+", " ")); }
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class DownloadHandler : IDisposable
	{
		internal UnityWebRequest mRequest;

		public byte[] data { get { return mRequest != null && mRequest.mJob != null && mRequest.mJob.done ? mRequest.mJob.bytes : null; } }
		public string text { get { byte[] d = data; return d != null ? Encoding.UTF8.GetString(d) : null; } }
		public bool isDone { get { return mRequest != null && mRequest.isDone; } }
		public void Dispose() { }
	}

	public class DownloadHandlerBuffer : DownloadHandler { }

	public class DownloadHandlerAssetBundle : DownloadHandler
	{
		AssetBundle mBundle;

		/// <summary>
		/// The url, version and crc arguments are ignored, so no checksum is verified, whereas
		/// Unity checks a nonzero crc against the downloaded bundle.
		/// </summary>
		public DownloadHandlerAssetBundle(string url, uint crc) { }
		public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }

		public AssetBundle assetBundle
		{
			get
			{
				if (mRequest == null || !mRequest.isDone || mRequest.error != null) return null;
				if (mBundle == null)
				{
					mBundle = new AssetBundle();
					mBundle.name = System.IO.Path.GetFileNameWithoutExtension(new Uri(mRequest.url).AbsolutePath);
					mBundle.ReadListing(mRequest.mJob.bytes);
				}
				return mBundle;
			}
		}

		public static AssetBundle GetContent(UnityWebRequest www)
		{
			DownloadHandlerAssetBundle h = www.downloadHandler as DownloadHandlerAssetBundle;
			return h != null ? h.assetBundle : null;
		}
	}

	public class UploadHandlerRaw : IDisposable
	{
		internal byte[] mData;
		public UploadHandlerRaw(byte[] data) { mData = data; }
		public void Dispose() { }
	}

	public class UnityWebRequest : IDisposable
	{
		internal HttpJob mJob;
		DownloadHandler mDownload;
		Dictionary<string, string> mHeaders = new Dictionary<string, string>();

		public string url { get; set; }
		public string method { get; set; }
		public UploadHandlerRaw uploadHandler { get; set; }
		/// <summary>
		/// The timeout is stored but never passed to the request, whereas Unity aborts a request
		/// that runs longer than this many seconds.
		/// </summary>
		public int timeout { get; set; }
		public bool chunkedTransfer { get; set; }

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
			downloadHandler = new DownloadHandlerBuffer();
		}

		public DownloadHandler downloadHandler
		{
			get { return mDownload; }
			set { mDownload = value; if (value != null) value.mRequest = this; }
		}

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }

		public static UnityWebRequest Post(string uri, WWWForm form)
		{
			UnityWebRequest r = new UnityWebRequest(uri, "POST");
			r.uploadHandler = new UploadHandlerRaw(form.data);
			r.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
			return r;
		}

		public static UnityWebRequest GetAssetBundle(string uri) { return GetAssetBundle(uri, 0u, 0u); }
		public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return GetAssetBundle(uri, 0u, crc); }

		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
		{
			UnityWebRequest r = new UnityWebRequest(uri, "GET");
			r.downloadHandler = new DownloadHandlerAssetBundle(uri, version, crc);
			return r;
		}

		public void SetRequestHeader(string name, string value) { mHeaders[name] = value; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
			op.webRequest = this;
			mJob = new HttpJob(url, uploadHandler != null ? uploadHandler.mData : null, mHeaders, method);
			op.mPoll = () => mJob.done;
			return op;
		}

		public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

		public bool isDone { get { return mJob != null && mJob.done; } }
		public string error { get { return isDone ? mJob.error : null; } }
		public bool isNetworkError { get { return isDone && mJob.error != null && mJob.code == 0; } }
		public bool isHttpError { get { return isDone && mJob.code >= 400; } }
		public long responseCode { get { return isDone ? mJob.code : 0; } }
		public float downloadProgress { get { return isDone ? 1f : 0f; } }

		public string GetResponseHeader(string name)
		{
			string v;
			return isDone && mJob.responseHeaders.TryGetValue(name.ToUpperInvariant(), out v) ? v : null;
		}

		/// <summary>
		/// Abort does nothing here and the background request runs to its end, whereas Unity
		/// cancels the request.
		/// </summary>
		public void Abort() { }
		public void Dispose() { }
	}
}
