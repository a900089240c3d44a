// Stand-in for the MelriRia game server (the PHP endpoints the game posts to).
// Content: JSON files in DataFolder (default: data/ beside this assembly), read afresh on every request:
// odds.json (getgameconstants; weights by "<machineType>_<machineTableType>", machineType or "default"),
// store.json (coin store, pack catalogue, no-more-coins packs), ads.json (ad answers; per placement: networks,
// interstitial, promotion), gift.json (specialgift), bundles/<stage>.unity3d (getupdates). "{self}" in a data
// file becomes Host. Knobs: StoreType (null = store.json's), DataFolder, and GiftedFile (the devices given the special gift,
// one a line, kept across launches). Start(port) takes that port when it is free, another otherwise. Every request is recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServerStandIn
{
	public class Request
	{
		public string Endpoint;
		public Dictionary<string, string> Fields;

		public string Field(string name)
		{
			return Fields.TryGetValue(name, out string value) ? value : null;
		}
	}

	public partial class GameServer
	{
		static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		readonly List<Request> received = new List<Request>();
		HttpListener listener;

		public int Port { get; private set; }
		public string Host { get { return "127.0.0.1:" + Port; } }
		public string StoreType { get; set; }
		public string DataFolder { get; set; } = Path.Combine(Path.GetDirectoryName(typeof(GameServer).Assembly.Location), "data");
		public string GiftedFile { get; set; }

		public static GameServer Start(int port = 0)
		{
			GameServer server = new GameServer();
			for (int attempt = 0; server.listener == null; attempt++)
			{
				int p = port != 0 && attempt == 0 ? port : FreePort();
				HttpListener l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try
				{
					l.Start();
					server.listener = l;
					server.Port = p;
				}
				catch (HttpListenerException) when (attempt < 5)
				{
					l.Close();
				}
			}
			Task.Run(server.Loop);
			return server;
		}

		public void Stop()
		{
			listener.Close();
		}

		public List<Request> Received
		{
			get
			{
				lock (received)
				{
					return new List<Request>(received);
				}
			}
		}

		public List<Request> Requests(string endpoint)
		{
			return Received.FindAll(r => r.Endpoint == endpoint);
		}

		public List<Request> Reports(string eventTag)
		{
			return Received.FindAll(r => r.Endpoint == "reportevent" && r.Field("event_tag") == eventTag);
		}

		static int FreePort()
		{
			System.Net.Sockets.TcpListener t = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			t.Start();
			int port = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			return port;
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				Task.Run(() => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'));
				Dictionary<string, string> fields = new Dictionary<string, string>();
				ParseForm(context.Request.Url.Query.TrimStart('?'), fields);
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				{
					ParseForm(reader.ReadToEnd(), fields);
				}
				string endpoint = path.EndsWith(".php") ? path.Substring(0, path.Length - 4) : path;
				lock (received)
				{
					received.Add(new Request { Endpoint = endpoint, Fields = fields });
				}
				byte[] body = null;
				string name = Path.GetFileName(path);
				if (path.StartsWith("images/") && path.EndsWith(".png"))
				{
					body = Png;
					response.ContentType = "image/png";
				}
				else if (path == "bundles/" + name && File.Exists(Path.Combine(DataFolder, "bundles", name)))
				{
					body = File.ReadAllBytes(Path.Combine(DataFolder, "bundles", name));
				}
				else if (path.EndsWith(".php"))
				{
					JsonNode answer = Answer(endpoint, fields);
					if (answer != null)
					{
						body = Encoding.UTF8.GetBytes(answer.ToJsonString());
						response.ContentType = "application/json";
					}
				}
				if (body == null)
				{
					response.StatusCode = 404;
					body = Encoding.UTF8.GetBytes("{\"error\":\"not found\"}");
				}
				response.ContentLength64 = body.Length;
				response.OutputStream.Write(body, 0, body.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e);
				response.StatusCode = 500;
			}
			response.Close();
		}

		static void ParseForm(string text, Dictionary<string, string> fields)
		{
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
		}

		JsonObject Data(string name)
		{
			return JsonNode.Parse(File.ReadAllText(Path.Combine(DataFolder, name + ".json")).Replace("{self}", Host)).AsObject();
		}
	}
}
