using System;
using System.IO;
using GameServer;

// What the tests of whole runs share: the stand-in server in this process on free 127.0.0.1 ports with its
// log, a home folder for the runs of Player (StartRun) against it, and the accounts they log in to.
public abstract class ServerRunTest : IDisposable
{
	protected readonly StandInServer server;
	protected readonly StringWriter serverLog = new StringWriter();
	readonly TextWriter console = Console.Out;
	protected readonly string data = StandInServer.FindData(null);
	protected readonly string home = Path.Combine(Path.GetTempPath(), "run-tests-" + Guid.NewGuid().ToString("N"));

	protected ServerRunTest()
	{
		Console.SetOut(TextWriter.Synchronized(serverLog));
		Wire.Logging = true;
		server = new StandInServer(data, 0, 0);
		server.Start();
	}

	public virtual void Dispose()
	{
		server.Stop();
		Wire.Logging = false;
		Console.SetOut(console);
		try { Directory.Delete(home, true); } catch (IOException) { }
	}

	/// <summary>The server's account of a vid, named.</summary>
	protected ServerAccount Account(long vid, string nickname)
	{
		bool created;
		ServerAccount account = server.Game.Accounts.Get(vid, out created);
		account.Nickname = nickname;
		return account;
	}

	/// <summary>A run against the server: the login of the vid's account (past the tutorial), then the lines from the lobby.</summary>
	protected StartRun.Settings Settings(long vid, int seconds, params string[] lines)
	{
		bool created;
		ServerAccount account = server.Game.Accounts.Get(vid, out created);
		if (!account.Stages.ContainsKey(10102))
			account.Stages[10102] = 2;	// a cleared stage: the login goes past a new account's tutorial
		return new StartRun.Settings
		{
			Server = "127.0.0.1:" + server.Game.Port, Web = "127.0.0.1:" + server.Web.Port, Data = data, Home = home,
			Vid = vid, Seconds = seconds, LobbyLines = lines,
		};
	}
}
