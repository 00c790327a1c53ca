// Stand-in for the ECM server: command line start.
//   dotnet run --project stubs/EcmServer -- --port 8085 --data stubs/EcmServer/data
// Runs until Ctrl+C (or SIGTERM).
using System;
using System.Threading;

namespace EcmServerStub
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8085;
			string data = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
				else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
				else
				{
					Console.Error.WriteLine("usage: EcmServer [--port N (default 8085, 0 = any free)] [--data FOLDER (default: the shipped data)]");
					return 2;
				}
			}

			using var server = new EcmServer(data ?? EcmServer.DefaultDataFolder, port) { Log = Console.WriteLine };
			server.Start();
			Console.WriteLine($"ECM stand-in listening on {server.Url}{EcmServer.ServicePath} (Ctrl+C to stop)");

			using var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
			stop.Wait();
			Console.WriteLine("ECM stand-in stopped.");
			return 0;
		}
	}
}
