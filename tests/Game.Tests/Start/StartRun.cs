using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;

// One start of the game as its user starts it: Player's GamePlayer does the host's part (the stand-in
// servers' addresses, the Login scene) and the frames run without pacing while it logs in. The user's
// actions are Player's input lines, each given once the screen waits for it; in the lobby, the lines and
// their waits run as in Player, with game time ten times as fast as real time. The game keeps its state in
// statics, as one run of the app does, so each run gets an application domain of its own.
public sealed partial class StartRun : MarshalByRefObject
{
	[Serializable]
	public sealed partial class Settings
	{
		public string Server, Web, Data, Home;
		public long Vid;
		public string Nickname = "Newcomer";
		public string[] RefusedNicknames = new string[0];	// tried first, each refused before the nickname
		public int Seconds = 30;
		public string[] LobbyLines = new string[0];	// input lines given once the lobby is up (waits as in Player, ten times as fast)
		public string Scene = "Login";	// the first scene
		public bool Script;	// the lines come once the login's touch is given, before the lobby (StoryRun.cs)
		public bool AtOnce;	// a script's lines come from the first frame (the checks before the login)
	}

	[Serializable]
	public sealed partial class Result
	{
		public List<string> Lines = new List<string>();		// the input lines given, in order
		public List<string> Exceptions = new List<string>();	// what the game logged as exceptions
		public string Log;									// the run's log
		public bool InLobby, Quit;	// InLobby: the lobby came up (the lobby lines may then open pages that hide it)
		public string UserName, PopupText, PopupSecondButton, RetryText;
		public List<string> Refusals = new List<string>();	// the nickname popup's refusals, in order
		public string[] Goods = new string[0];		// the texts of ResourceMenu's lobby currencies
		public int DeckHeroes;						// spawn points of the lobby showing a deck hero
		public string[] PagesBefore = new string[0], PagesAfter = new string[0];	// the shown pages under UI_Page, before and after the lobby lines
		public List<string> Shown = new List<string>();	// what the lobby lines' `show` lines printed, in order
	}

	public static Result Go(Settings settings)
	{
		AppDomain domain = Domain("start run " + settings.Vid);
		try
		{
			return In(domain).Run(settings);
		}
		finally
		{
			Unload(domain);
		}
	}

	static AppDomain Domain(string name)
	{
		return AppDomain.CreateDomain(name, null, new AppDomainSetup
		{
			ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
			ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile,
		});
	}

	static StartRun In(AppDomain domain)
	{
		return (StartRun)domain.CreateInstanceAndUnwrap(typeof(StartRun).Assembly.FullName, typeof(StartRun).FullName);
	}

	static void Unload(AppDomain domain)
	{
		try { AppDomain.Unload(domain); } catch (CannotUnloadAppDomainException) { }
	}

	Result result;
	GamePlayer player;
	readonly HashSet<string> given = new HashSet<string>();

	public Result Run(Settings s)
	{
		result = new Result();
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		HiveMain.GuestVid = s.Vid;
		string input = Path.Combine(s.Home, "no-input.txt");
		Directory.CreateDirectory(s.Home);
		File.WriteAllText(input, "");
		Application.logMessageReceived += (condition, stack, type) => { if (type == LogType.Exception) result.Exceptions.Add(condition); };

		player = new GamePlayer(Options.Parse(new[] { "--server", s.Server, "--web", s.Web, "--data", s.Data, "--home", s.Home, "--input", input, "--scene", s.Scene }));
		player.Start();

		Stopwatch clock = Stopwatch.StartNew();
		while (!Engine.QuitRequested && !LinesDue(s) && clock.Elapsed.TotalSeconds < s.Seconds)
		{
			Engine.Step();
			LoginPage login = UnityEngine.Object.FindObjectOfType<LoginPage>();
			PopupDialog popup = Main.IsCreated() ? Main.Instance.popupDialog : null;
			AssetBundlePatcher patcher = Main.IsCreated() ? Main.Instance.GetComponent<AssetBundlePatcher>() : null;
			if (popup != null && popup.gameObject.activeSelf && patcher != null && patcher.GetTotalCount() > 0)
				Once("download", "PopupDialog.OnClick2ndButton");
			if (login == null)
				continue;
			if (login._skipButton.activeSelf)
				Once("downloaded", "LoginPage.EndDownloadData");
			if (login.hiveInput.activeSelf)
				Once("guest", "LoginPage.ShowHiveGuestLogin");
			if (login.failedNickName.activeSelf)
			{
				result.Refusals.Add(login.failedErrorLabel.text);
				Once("refused " + result.Refusals.Count, "LoginPage.OnFailedNickName");
			}
			else if (login.createNickName.activeSelf && result.Refusals.Count < s.RefusedNicknames.Length)
				Once("nickname " + result.Refusals.Count, "LoginPage.newNickname = " + s.RefusedNicknames[result.Refusals.Count], "LoginPage.OnConfirmNickName");
			else if (login.createNickName.activeSelf)
				Once("nickname", "LoginPage.newNickname = " + s.Nickname, "LoginPage.OnConfirmNickName", "LoginPage.OnSendConfirmNickName");
			if (LoginPage.GetCurrentState() == LoginPage.PageState.WaitingForUserInput)
				Once("touch", "LoginPage.TouchScreenToLoadLobby");
			if (popup != null && popup.gameObject.activeSelf && login.downloaded && HiveData._vid != 0 && LoginPage.GetCurrentState() == LoginPage.PageState.InputID)
			{
				result.PopupText = popup.defaultLayout.description.text;
				ClientGlobalDefine.OnEvent second = (ClientGlobalDefine.OnEvent)typeof(PopupDialog)
					.GetField("event2ndButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(popup);
				result.PopupSecondButton = second == null ? null : second.Method.DeclaringType.Name + "." + second.Method.Name;
				Once("quit", "PopupDialog.OnClick1stButton");
			}
		}
		for (int i = 0; !s.Script && i < 10; i++)
			Engine.Step();
		result.InLobby = InLobby();
		if (result.InLobby || s.Script)
		{
			Meet(s);
			result.PagesBefore = ShownPages();
			result.Lines.AddRange(s.LobbyLines);
			int settle = 0;
			player.Feed(s.LobbyLines);
			while (player.Busy && !Engine.QuitRequested && clock.Elapsed.TotalSeconds < s.Seconds)
			{
				int executed = player.Executed;
				player.Frame();
				// the frames after a user's action run in real time, so that the request it sent is answered as in the game
				settle = player.Executed != executed ? 3 : settle - 1;
				System.Threading.Thread.Sleep((int)(Engine.FrameSeconds * (settle > 0 ? 1000 : 100)));
			}
			for (int i = 0; !s.Script && i < 10; i++)
				Engine.Step();
			result.PagesAfter = ShownPages();
			result.Shown = player.Shown;
			AfterLobby(s);
		}
		if (s.Script)
			result.InLobby = InLobby();

		result.Quit = Engine.QuitRequested;
		result.UserName = AccountDataManager.UserName;
		result.RetryText = Localization.Get("msg_RetryConnectServer");
		if (ResourceMenu.Instance != null)
			result.Goods = ResourceMenu.Instance.lobbyGoodGroups_.itemCategory.Select(c => c.itemValue_.text).ToArray();
		if (LobbyPage.Instance != null)
			result.DeckHeroes = LobbyPage.Instance.spawnPoints.Count(p => p.activeSelf
				&& Enumerable.Range(0, p.transform.childCount).Any(k => p.transform.GetChild(k).name.StartsWith("Hero_")));
		if (Net.Instance != null)
			Net.Instance.Disconnect();
		result.Log = log.ToString();
		return result;
	}

	// What a run does next in the lobby (a battle: AdventureRun.cs).
	partial void AfterLobby(Settings s);

	// Where runs that go together wait for each other before their lobby lines (TogetherRun.cs).
	partial void Meet(Settings s);

	// The lobby lines are due: the lobby is up, or a script's lines once the login's touch is given (or at once in a scene without a login, or when asked).
	bool LinesDue(Settings s)
	{
		return s.Script ? s.AtOnce || s.Scene != "Login" || given.Contains("touch") : InLobby();
	}

	// The lobby is up: its page is showing and the loading screen has gone.
	static bool InLobby()
	{
		return LobbyPage.Instance != null && LobbyPage.Instance.gameObject.activeInHierarchy
			&& ResourceMenu.Instance != null && !ISingletonWithPrefab<LoadingScreen>.Instance.isLoading;
	}

	static string[] ShownPages()
	{
		GameObject root = GameObject.Find("UI_Page");
		if (root == null)
			return new string[0];	// the lines ended outside the lobby
		Transform pages = root.transform;
		return Enumerable.Range(0, pages.childCount).Select(pages.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
	}

	void Once(string step, params string[] lines)
	{
		if (!given.Add(step))
			return;
		foreach (string line in lines)
		{
			result.Lines.Add(line);
			player.Execute(line);
		}
	}
}
