// Stand-in game server: the program. GameServer.exe [--port 7777 | 7777] [--web-port 7780] [--data DIR] [--ping SECONDS]
// [--accounts FILE] starts the game server (TCP) and the web server (HTTP) on 127.0.0.1 and runs until Ctrl+C; with
// --accounts, the accounts are kept in FILE so that a restart keeps them.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	/// <summary>Both servers over one account store; tests start it in-process.</summary>
	public sealed class StandInServer
	{
		public readonly string DataDir;
		public readonly GameListener Game;
		public readonly WebServer Web;

		public StandInServer(string dataDir, int port, int webPort, string accountsFile = null)
		{
			DataDir = Path.GetFullPath(dataDir);
			TableData.DataDir = DataDir;
			ServerAccount start = ServerAccount.Load(Path.Combine(DataDir, "GameServer", "account.txt"));
			Game = new GameListener(port, new AccountStore(start, accountsFile));
			Web = new WebServer(webPort, Path.Combine(DataDir, "AssetBundle"), Path.Combine(DataDir, "GameServer", "web"), () => Game.Port);
		}

		public void Start()
		{
			Game.Start();
			Web.Start();
		}

		public void Stop()
		{
			Web.Stop();
			Game.Stop();
		}

		/// <summary>The given folder, or the first "data" folder at or above the working folder or this program.</summary>
		public static string FindData(string given)
		{
			if (given != null)
				return given;
			foreach (string start in new[] { Environment.CurrentDirectory, AppDomain.CurrentDomain.BaseDirectory })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "data", "GameServer", "account.txt")))
						return Path.Combine(d.FullName, "data");
			return "data";
		}
	}

	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 7777, webPort = 7780, ping = 30;
			string data = null, accounts = null;
			for (int i = 0; i < args.Length; ++i)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
				case "--port":		port = int.Parse(value); ++i; break;
				case "--web-port":	webPort = int.Parse(value); ++i; break;
				case "--data":		data = value; ++i; break;
				case "--ping":		ping = int.Parse(value); ++i; break;
				case "--accounts":	accounts = value; ++i; break;
				default:
					if (int.TryParse(args[i], out port))
						break;
					Console.Error.WriteLine("usage: GameServer.exe [--port 7777] [--web-port 7780] [--data DIR] [--ping SECONDS] [--accounts FILE]");
					return 2;
				}
			}

			StandInServer server;
			try
			{
				server = new StandInServer(StandInServer.FindData(data), port, webPort, accounts);
				server.Game.PingSeconds = ping;
				server.Start();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[GameServer] cannot start: " + e.Message);
				return 1;
			}

			Wire.Log("data " + server.DataDir + " (" + server.Web.BundleFiles().Count + " asset-bundle files)");
			Wire.Log("game server on 127.0.0.1:" + server.Game.Port);
			Wire.Log("web server on http://127.0.0.1:" + server.Web.Port + "/ (server check /mcc/mcc_check_v2.php, /version.gvs, /<sub>/aos|ios/md5.csv)");
			Wire.Log("ready; Ctrl+C stops it");

			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			Wire.Log("stopped");
			return 0;
		}
	}
}
