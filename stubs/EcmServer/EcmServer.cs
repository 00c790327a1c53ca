// Stand-in for the ECM server: the HTTP host. Serves POST <Url>/prinozaWebRemoteAccess on
// 127.0.0.1 and can run in-process in tests:
//   using var server = new EcmServer(EcmServer.DefaultDataFolder); server.Start();
//   ... connect the client to server.Url, inspect or change server.State ...
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace EcmServerStub
{
	public sealed class EcmServer : IDisposable
	{
		public const string ServicePath = "/prinozaWebRemoteAccess";

		private readonly int requestedPort;
		private readonly Operations operations;
		private HttpListener listener;
		private Task loop;

		/// <summary>The data folder copied next to this assembly (stubs/EcmServer/data in the source tree).</summary>
		public static string DefaultDataFolder => Path.Combine(AppContext.BaseDirectory, "EcmServerData");

		/// <summary>Everything the server knows; tests read and change it through its methods.</summary>
		public ServerState State { get; }

		/// <summary>The port in use (after Start; with port 0 a free one is picked).</summary>
		public int Port { get; private set; }

		/// <summary>The connection URL for the client, e.g. http://127.0.0.1:8085 (the client appends /prinozaWebRemoteAccess).</summary>
		public string Url => "http://127.0.0.1:" + Port;

		/// <summary>Called with one line per request (op and outcome); null for silence.</summary>
		public Action<string> Log { get; set; }

		public EcmServer(string dataFolder, int port = 0)
		{
			State = ServerState.Load(dataFolder);
			operations = new Operations(State);
			requestedPort = port;
			Port = port;
		}

		public void Start()
		{
			if (listener != null) throw new InvalidOperationException("Already started.");
			for (int attempt = 0; ; attempt++)
			{
				int port = requestedPort != 0 ? requestedPort : FreePort();
				var candidate = new HttpListener();
				candidate.Prefixes.Add($"http://127.0.0.1:{port}/");
				try
				{
					candidate.Start();
					listener = candidate;
					Port = port;
					break;
				}
				catch (HttpListenerException) when (requestedPort == 0 && attempt < 10)
				{
					candidate.Close();
				}
			}
			loop = Task.Run(AcceptLoop);
		}

		private static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private async Task AcceptLoop()
		{
			while (listener != null && listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync().ConfigureAwait(false);
				}
				catch (Exception) when (listener == null || !listener.IsListening)
				{
					break;
				}
				catch (HttpListenerException)
				{
					continue;
				}
				_ = Task.Run(() => Serve(context));
			}
		}

		private void Serve(HttpListenerContext context)
		{
			var response = context.Response;
			try
			{
				string path = context.Request.Url?.AbsolutePath ?? "";
				if (context.Request.HttpMethod != "POST" || !path.EndsWith(ServicePath, StringComparison.Ordinal))
				{
					// an HTML page whose title starts with the status, as a real server's error page
					Write(response, 404, "text/html; charset=utf-8",
						"<html><head><title>404 Not Found</title></head><body>POST SOAP requests to " + ServicePath + "</body></html>");
					return;
				}
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, new UTF8Encoding(false)))
					body = reader.ReadToEnd();
				string reply = Handle(body, out bool isFault, out string op);
				Log?.Invoke($"{DateTime.Now:HH:mm:ss.fff} {op ?? "?"} -> {(isFault ? "fault" : "ok")}");
				Write(response, isFault ? 500 : 200, "text/xml; charset=utf-8", reply);
			}
			catch (Exception ex)
			{
				Log?.Invoke("error: " + ex.Message);
				try { response.Abort(); } catch (Exception) { }
			}
		}

		private static void Write(HttpListenerResponse response, int status, string contentType, string text)
		{
			byte[] bytes = new UTF8Encoding(false).GetBytes(text);
			response.StatusCode = status;
			response.ContentType = contentType;
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		/// <summary>Answers one SOAP request text without HTTP (the reply envelope; isFault when it is a soap:Fault).</summary>
		public string Handle(string requestXml, out bool isFault, out string op)
		{
			return operations.Execute(requestXml, out isFault, out op);
		}

		public void Dispose()
		{
			var l = listener;
			listener = null;
			if (l != null)
			{
				try { l.Stop(); } catch (Exception) { }
				l.Close();
			}
			try { loop?.Wait(2000); } catch (Exception) { }
		}
	}
}
