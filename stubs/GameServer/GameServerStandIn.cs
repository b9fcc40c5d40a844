// Stands in for the game's web API server: a plain local HTTP server answering each path with its stored JSON reply file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>
	/// Listens on 127.0.0.1 and answers request path "/a/b/c" with the file "&lt;data&gt;/a/b/c.json"
	/// (HTTP 404 with a small JSON body when there is none). It decides nothing: every request is
	/// only logged with its fields. Port: constructor, else env GAME_SERVER_PORT, 0 = a free port.
	/// Data folder: constructor, else env GAME_SERVER_DATA, else "data/server" under the folder
	/// holding Game.sln (searched upward from the current directory).
	/// </summary>
	public class GameServerStandIn : IDisposable
	{
		/// <summary>One request as received: method, path, the decoded fields and the raw body.</summary>
		public class ReceivedRequest
		{
			public string Method;
			public string Path;
			public Dictionary<string, string> Fields;
			public string Body;
			public int StatusCode;

			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(Method).Append(' ').Append(Path).Append(" {");
				bool first = true;
				foreach (KeyValuePair<string, string> kv in Fields)
				{
					if (!first)
					{
						sb.Append(", ");
					}
					sb.Append(kv.Key).Append('=').Append(kv.Value);
					first = false;
				}
				sb.Append("} -> ").Append(StatusCode);
				return sb.ToString();
			}
		}

		public const string DefaultDataFolder = "data/server";

		private readonly object mLock = new object();
		private readonly List<ReceivedRequest> mRequests = new List<ReceivedRequest>();
		private HttpListener mListener;
		private Task mLoop;
		private int mRequestedPort;

		/// <summary>Called with one line per request (see ReceivedRequest.ToString).</summary>
		public event Action<string> RequestLogged;

		public int Port { get; private set; }
		public string DataFolder { get; private set; }
		public bool IsRunning { get { return mListener != null && mListener.IsListening; } }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		/// <param name="port">-1 = env GAME_SERVER_PORT (else 0); 0 = pick a free port.</param>
		/// <param name="dataFolder">null = env GAME_SERVER_DATA, else data/server beside Game.sln.</param>
		public GameServerStandIn(int port = -1, string dataFolder = null)
		{
			if (port < 0)
			{
				int envPort;
				string env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
				port = (!string.IsNullOrEmpty(env) && int.TryParse(env, out envPort)) ? envPort : 0;
			}
			mRequestedPort = port;
			if (string.IsNullOrEmpty(dataFolder))
			{
				dataFolder = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			}
			if (string.IsNullOrEmpty(dataFolder))
			{
				dataFolder = Path.Combine(FindSolutionFolder() ?? Directory.GetCurrentDirectory(), DefaultDataFolder);
			}
			DataFolder = Path.GetFullPath(dataFolder);
		}

		/// <summary>A snapshot of the requests received so far, oldest first.</summary>
		public IReadOnlyList<ReceivedRequest> Requests
		{
			get
			{
				lock (mLock)
				{
					return mRequests.ToArray();
				}
			}
		}

		public void ClearRequests()
		{
			lock (mLock)
			{
				mRequests.Clear();
			}
		}

		public void Start()
		{
			if (mListener != null)
			{
				return;
			}
			Port = mRequestedPort != 0 ? mRequestedPort : FindFreePort();
			mListener = new HttpListener();
			mListener.Prefixes.Add(BaseUrl);
			mListener.Start();
			HttpListener listener = mListener;
			mLoop = Task.Run(() => Loop(listener));
		}

		public void Stop()
		{
			HttpListener listener = mListener;
			if (listener == null)
			{
				return;
			}
			mListener = null;
			try
			{
				listener.Stop();
				listener.Close();
			}
			catch (ObjectDisposedException)
			{
			}
			try
			{
				mLoop?.Wait(2000);
			}
			catch (AggregateException)
			{
			}
			mLoop = null;
		}

		public void Dispose()
		{
			Stop();
		}

		private async Task Loop(HttpListener listener)
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync().ConfigureAwait(false);
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Log("error answering " + context.Request.Url + ": " + e.Message);
					try
					{
						context.Response.Abort();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest req = context.Request;
			string body = string.Empty;
			if (req.HasEntityBody)
			{
				using (StreamReader reader = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8))
				{
					body = reader.ReadToEnd();
				}
			}
			Dictionary<string, string> fields = new Dictionary<string, string>();
			AddFields(fields, req.Url.Query.TrimStart('?'));
			string contentType = req.ContentType ?? string.Empty;
			if (contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase)
				|| (contentType.Length == 0 && body.Length > 0 && body.IndexOf('=') > 0))
			{
				AddFields(fields, body);
			}

			ReceivedRequest received = new ReceivedRequest();
			received.Method = req.HttpMethod;
			received.Path = Uri.UnescapeDataString(req.Url.AbsolutePath);
			received.Fields = fields;
			received.Body = body;

			string file = ReplyFile(received.Path);
			byte[] reply;
			if (file != null && File.Exists(file))
			{
				received.StatusCode = 200;
				reply = File.ReadAllBytes(file);
			}
			else
			{
				received.StatusCode = 404;
				reply = Encoding.UTF8.GetBytes("{\"error\":\"not found\",\"path\":\"" + received.Path.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}");
			}
			lock (mLock)
			{
				mRequests.Add(received);
			}
			Log(received.ToString());

			HttpListenerResponse res = context.Response;
			res.StatusCode = received.StatusCode;
			res.ContentType = "application/json; charset=utf-8";
			res.ContentLength64 = reply.Length;
			res.OutputStream.Write(reply, 0, reply.Length);
			res.OutputStream.Close();
		}

		/// <summary>"/a/b/c" -> "&lt;data&gt;/a/b/c.json"; null for paths leaving the data folder.</summary>
		private string ReplyFile(string path)
		{
			string relative = path.Trim('/');
			if (relative.Length == 0)
			{
				return null;
			}
			string full = Path.GetFullPath(Path.Combine(DataFolder, relative + ".json"));
			string root = DataFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return full.StartsWith(root, StringComparison.Ordinal) ? full : null;
		}

		private static void AddFields(Dictionary<string, string> fields, string encoded)
		{
			if (string.IsNullOrEmpty(encoded))
			{
				return;
			}
			foreach (string pair in encoded.Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int eq = pair.IndexOf('=');
				string key = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				fields[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
			}
		}

		private void Log(string line)
		{
			Action<string> handler = RequestLogged;
			if (handler != null)
			{
				handler(line);
			}
		}

		private static int FindFreePort()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private static string FindSolutionFolder()
		{
			DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory());
			while (dir != null)
			{
				if (File.Exists(Path.Combine(dir.FullName, "Game.sln")))
				{
					return dir.FullName;
				}
				dir = dir.Parent;
			}
			return null;
		}
	}
}
