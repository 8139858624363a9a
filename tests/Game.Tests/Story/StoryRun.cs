using System;
using System.IO;
using UnityEngine;

// A run given its input lines from the end of its login on (a new account's tutorial comes before the lobby), or
// from its first scene on (the test-battle scene starts without a login): the login's lines are given as StartRun
// gives them, once the screen waits for them; then the lines and their waits run as in Player, with game time
// ten times as fast as real time.
public sealed partial class StartRun
{
	public static Result Script(Settings settings, string scene, params string[] lines)
	{
		AppDomain domain = AppDomain.CreateDomain("script run", null, new AppDomainSetup
		{
			ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
			ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile,
		});
		try
		{
			StartRun run = (StartRun)domain.CreateInstanceAndUnwrap(typeof(StartRun).Assembly.FullName, typeof(StartRun).FullName);
			return run.RunScript(settings, scene, lines);
		}
		finally
		{
			try { AppDomain.Unload(domain); } catch (CannotUnloadAppDomainException) { }
		}
	}

	public Result RunScript(Settings s, string scene, string[] lines)
	{
		result = new Result();
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		HiveMain.GuestVid = s.Vid;
		string input = Path.Combine(s.Home, "no-input.txt");
		Directory.CreateDirectory(s.Home);
		File.WriteAllText(input, "");
		Application.logMessageReceived += (condition, stack, type) => { if (type == LogType.Exception) result.Exceptions.Add(condition); };

		player = new GamePlayer(Options.Parse(new[] { "--server", s.Server, "--web", s.Web, "--data", s.Data, "--home", s.Home, "--input", input, "--scene", scene }));
		player.Start();
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (scene == "Login" && !given.Contains("touch") && !Engine.QuitRequested && clock.Elapsed.TotalSeconds < s.Seconds)
		{
			Engine.Step();
			LoginPage login = UnityEngine.Object.FindObjectOfType<LoginPage>();
			AssetBundlePatcher patcher = Main.IsCreated() ? Main.Instance.GetComponent<AssetBundlePatcher>() : null;
			if (Main.IsCreated() && Main.Instance.popupDialog != null && Main.Instance.popupDialog.gameObject.activeSelf && patcher != null && patcher.GetTotalCount() > 0)
				Once("download", "PopupDialog.OnClick2ndButton");
			if (login == null)
				continue;
			if (login._skipButton.activeSelf)
				Once("downloaded", "LoginPage.EndDownloadData");
			if (login.hiveInput.activeSelf)
				Once("guest", "LoginPage.ShowHiveGuestLogin");
			if (login.createNickName.activeSelf)
				Once("nickname", "LoginPage.newNickname = " + s.Nickname, "LoginPage.OnConfirmNickName", "LoginPage.OnSendConfirmNickName");
			if (LoginPage.GetCurrentState() == LoginPage.PageState.WaitingForUserInput)
				Once("touch", "LoginPage.TouchScreenToLoadLobby");
		}
		result.Lines.AddRange(lines);
		int settle = 0;
		player.Feed(lines);
		while (player.Busy && !Engine.QuitRequested && clock.Elapsed.TotalSeconds < s.Seconds)
		{
			int executed = player.Executed;
			player.Frame();
			// the frames after a user's action run in real time, so that the request it sent is answered as in the game
			settle = player.Executed != executed ? 3 : settle - 1;
			System.Threading.Thread.Sleep((int)(Engine.FrameSeconds * (settle > 0 ? 1000 : 100)));
		}
		result.Shown = player.Shown;
		result.InLobby = InLobby();
		if (Net.Instance != null)
			Net.Instance.Disconnect();
		result.Log = log.ToString();
		return result;
	}
}
