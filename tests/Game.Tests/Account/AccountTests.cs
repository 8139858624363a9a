/*
 * Drives the game client through scripted input lines with StartRun.Go and checks the lobby's
 * account features: language, platform account change, stage-key recharge, inventory, quit prompt,
 * account level-up and reconnect. Each test prepares a server-side account with Account(vid,
 * name), then runs Settings(vid, n, lines). It then asserts on run.Exceptions, on run.Shown (one
 * entry per "show" line, in script order) and on the shared serverLog text. Some tests keep the
 * ServerAccount and read it after the run to confirm the server's own state changed. The nested
 * Settings part carries the platform account and locale into the run's domain, where
 * deserialization applies them.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using GameServer;
using Xunit;

// The account's jobs from the lobby, through Player's input lines: the language, the change to a
// platform account that already plays, the stage-key recharge and the reconnect after a server restart.
public sealed partial class StartRun
{
	public sealed partial class Settings
	{
		public long PlatformVid;	// the Hive stand-in's platform account (0: the device's own)
		public string Culture;		// the device's locale (null: the process's)

		// Settings cross into the run's own application domain by serialization: the platform account and the locale go with them.
		[OnDeserialized]
		void SetPlatform(StreamingContext context)
		{
			// This runs on the receiving side once deserialization ends, so every run sets the
			// platform account, including 0.
			HiveMain.PlatformVid = PlatformVid;
			// A null Culture leaves the run thread's culture as it was.
			if (Culture != null)
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(Culture);
		}
	}
}

/// <summary>
/// Tests in one xUnit collection run one after another, so runs that share the engine and serverLog
/// never overlap.
/// </summary>
[Collection("Engine")]
public class AccountTests : ServerRunTest
{


	[Fact]
	public void TheLanguageChosenInTheOptionsChangesTheTexts()
	{
		Account(580008, "Polyglot");
		StartRun.Settings settings = Settings(580008, 60, "show Localization.language", "show AttendManager.WeekCheckText", "AttendManager.OnClickExitButton",
			"AccountPopup.Show", "wait 5", "AccountPopup.OnClickLanguage", "wait 5", "show AccountLanguageItemController[0].LanguageText",
			"AccountLanguageItemController[0].OnClick_Button", "SelectLanguagePopup.OnConfirm", "wait 5", "show Localization.language",
			"AccountPopup.OnCancel", "AttendManager.Show", "wait 5", "show AttendManager.WeekCheckText", "AttendManager.OnClickExitButton",
			"AccountPopup.Show", "wait 5", "AccountPopup.OnClickLanguage", "wait 5", "AccountLanguageItemController[2].OnClick_Button",
			"SelectLanguagePopup.OnConfirm", "wait 5", "show Localization.language", "show StorePreloadManager.BannerList",
			"AccountPopup.OnCancel", "AttendManager.Show", "wait 5", "show AttendManager.WeekCheckText");
		settings.Culture = "en-US";	// the first start of an English device in the US takes English, not RUSSIA (which holds "US")

		StartRun.Result run = StartRun.Go(settings);

		Assert.True(run.Exceptions.Count == 0, run.Log);
		// Shown follows the order of the "show" lines: [0] language at login, [1] week text,
		// [2..3] row 0's label and the language after confirming it, [4] week text, [5..6]
		// language and banners after row 2, [7] week text.
		Assert.Equal("COUNTRY_USA", run.Shown[0]);
		Assert.StartsWith("Weekly reward ", run.Shown[1]);	// the attendance popup of the login, then again after each change
		// Row 0 of the language list is Korean, and picking it switches the language code to KO.
		Assert.Equal(new[] { "한국어", "KO" }, run.Shown.Skip(2).Take(2));
		Assert.StartsWith("주간 보상 ", run.Shown[4]);
		// Japanese chosen by hand has its banners (Image_Manager's language 3 rows).
		Assert.Equal("JP", run.Shown[5]);
		Assert.StartsWith("2: ", run.Shown[6]);
		Assert.StartsWith("週間報酬 ", run.Shown[7]);
	}

	[Fact]
	public void TheChangeToAPlatformAccountThatPlaysLogsInAsIt()
	{
		ServerAccount platform = Account(560006, "Plato");
		platform.Gold = 4321;
		// Setting a stage to 2 makes the account count as past the tutorial for the login check.
		platform.Stages[10102] = 2;	// the platform account has played past the tutorial
		StartRun.Settings settings = Settings(550005, 120,
			"AccountPopup.Show", "wait 2", "AccountPopup.OnClickChangeAccount", "wait 2", "HiveJoinPopup.OnHiveLogin", "wait 60",
			"LoginPage.TouchScreenToLoadLobby", "wait 60",
			"show HiveData._vid", "show HiveData._state", "show ResourceMenu.lobbyGoodGroups_.itemCategory.1.itemValue_");
		// The device logs in under 550005, then the platform reports 560006 when the account is
		// changed.
		settings.PlatformVid = 560006;

		StartRun.Result run = StartRun.Go(settings);

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Contains("<- C2S_PLATFORM_ACCOUNT_EXCHANGE vid=560006", serverLog.ToString());
		// The n0 format adds the same group separator the resource bar uses, for example 4,321
		// under en-US.
		Assert.Equal(new[] { "560006", "Play_HiveState", string.Format("{0:n0}", 4321) }, run.Shown);
		Assert.Equal("Plato", run.UserName);
	}

	[Fact]
	public void AChangeToAPlatformAccountTheServerDoesNotKeepIsRefused()
	{
		StartRun.Settings settings = Settings(610011, 60, "AccountPopup.Show", "wait 2", "AccountPopup.OnClickChangeAccount", "wait 2", "HiveJoinPopup.OnHiveLogin", "wait 10",
			"show PopupDialog.defaultLayout.description", "show HiveData._vid", "show HiveData._state");
		settings.PlatformVid = 620012;	// the Hive stand-in's platform account, which never logged in to the game

		StartRun.Result run = StartRun.Go(settings);

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Contains("-> S2C_PLATFORM_ACCOUNT_EXCHANGE no account for vid 620012", serverLog.ToString());
		// The refused exchange leaves the device's own vid 610011 and the guest state in place.
		Assert.Equal(new[] { "This account is not valid.", "610011", "Play_GuestState" }, run.Shown);
	}

	[Fact]
	public void AStageKeyIsRechargedWhenItsSecondsAreOver()
	{
		ServerAccount a = Account(570007, "Keys");
		a.Mandolin = 5;
		// With one key each 2 s, the 40 s wait should add well over one key to the starting 5.
		a.KeyChargeInterval = 2;

		StartRun.Result run = StartRun.Go(Settings(570007, 60, "show AccountKeyManager.isBlock_StageKey",
			"show ResourceMenu.lobbyGoodGroups_.itemCategory.0.itemValue_", "wait 40", "show ResourceMenu.lobbyGoodGroups_.itemCategory.0.itemValue_"));

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Equal("True", run.Shown[0]);	// the countdown runs
		// The red colour tag after the count marks a count still recharging below the account's
		// maximum.
		Assert.StartsWith("5/" + a.MaxMandolin + "[FF0000FF] ", run.Shown[1]);
		// Reads the key count from the text before the first '/' of the resource label.
		int keys = int.Parse(run.Shown[2].Substring(0, run.Shown[2].IndexOf('/')));
		// The account is read after the run, so the client's count must match what the server
		// stored.
		Assert.True(keys > 5 && keys == a.Mandolin, run.Shown[2]);	// a key each 2 s since the login
		Assert.Contains("<- SEND_UPDATE_MANDOLIN", serverLog.ToString());
	}

	[Fact]
	public void TheLobbysInventoryButtonListsTheHeroes()
	{
		ServerAccount a = Account(600010, "Keeper");
		StartRun.Result run = StartRun.Go(Settings(600010, 60, "AttendManager.OnClickExitButton", "LobbyPage.OnClickInventoryButton HeroListPage", "wait 5",
			"show LobbyPage", "show HeroSlot[0].uniqueKey", "show HeroSlot[1].uniqueKey", "ResourceMenu.OnClickHomeButton", "wait 5", "show HeroListPage"));

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.StartsWith("LobbyPage (hidden", run.Shown[0]);
		// The first two hero slots are expected to hold the account's heroes in TableId order.
		Assert.Equal(a.Heroes.OrderBy(h => h.TableId).Take(2).Select(h => h.Key.ToString()), run.Shown.Skip(1).Take(2));
		Assert.StartsWith("HeroListPage (hidden", run.Shown[3]);
	}

	[Fact]
	public void TheLobbysBackButtonAsksToQuitBeforeAndAfterAChatMessage()
	{
		Account(630013, "Talker");
		StartRun.Result run = StartRun.Go(Settings(630013, 60, "AttendManager.OnClickExitButton", "ResourceMenu.OnClickBackButton", "wait 1",
			"show PopupDialog.defaultLayout.description", "PopupDialog.OnClick1stButton", "ChatManager.Show", "wait 2", "ChatManager.TextInput hello", "wait 5",
			"show ChatManager._ChattingList1.textLabel", "ChatManager.OnClickCloseButton", "ResourceMenu.OnClickBackButton", "wait 1", "show PopupDialog.defaultLayout.description"));

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Equal("Quit the game?", run.Shown[0]);	// the chat channel joined at the lobby's entry holds no popup open
		// The chat line holds the sender's name, then "[/url]: " and the message text.
		Assert.Contains("Talker[/url]: hello", run.Shown[1]);
		Assert.Equal("Quit the game?", run.Shown[2]);
	}

	[Fact]
	public void AStageWonNearTheLevelsExpLimitShowsTheAccountLevelUp()
	{
		ServerAccount a = Account(640014, "Climber");
		foreach (short stage in new short[] { 10101, 10103, 10201 })
			a.Stages[stage] = 3;
		a.Level = 6;	// level 7 opens no content (Contents_Open)
		a.Exp = 2095;	// Account_Exp: level 6 ends at 2100 exp

		StartRun.Result run = StartRun.Go(Settings(640014, 150,
			"AdventurePage.OnClickOpenPage", "wait 2", "ChapterPage.OnClickOpenPage", "wait 2",
			"NewStageNode[1].OnClick", "wait 1", "StageInfoPopup.OnClickReadyButton", "wait 1",
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton",
			"wait 14", "UIAutoModeButton.OnClickChangeButtonState", "wait 60", "show BattleController.isVictory",
			"show UIPopupAccountLVUp.gameObject", "show UIPopupAccountLVUp.levelText.text", "show UIPopupResultInfoWindow.accountLV.text"));

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Equal("True", run.Shown[0]);
		Assert.Contains(" (shown", run.Shown[1]);
		// The level-up popup shows "LV.7", and the result window shows the bare level.
		Assert.Equal(new[] { "LV.7", "7" }, run.Shown.Skip(2));
		// The server account itself must have moved from level 6 to 7.
		Assert.Equal(7, a.Level);
	}

	[Fact]
	public void AReconnectAfterAServerRestartFindsTheAccount()
	{
		string file = Path.Combine(home, "accounts.bin");
		Directory.CreateDirectory(home);
		// The server starts with ports 0 and writes accounts to this file, so the restarted
		// instance can reload them.
		StandInServer kept = new StandInServer(data, 0, 0, file);
		kept.Start();
		bool created;
		// Get finds the account or creates it; it is marked past the tutorial before the client
		// ever connects.
		kept.Game.Accounts.Get(590009, out created).Stages[10102] = 2;	// past the tutorial
		// The ports are read after Start so the restarted server listens where the client already
		// connects.
		int port = kept.Game.Port, webPort = kept.Web.Port;
		StartRun.Settings settings = Settings(590009, 120, "wait 100", "show PopupDialog.defaultLayout.description", "PopupDialog.OnClick2ndButton", "wait 100", "show LobbyPage");
		settings.Server = "127.0.0.1:" + port;
		settings.Web = "127.0.0.1:" + webPort;
		// The restart runs beside the client: it polls serverLog every 100 ms, up to 1200 times
		// (120 s), for the lobby entry, then stops the server and starts a new one on the same
		// ports and file.
		System.Threading.Tasks.Task restart = System.Threading.Tasks.Task.Run(() =>
		{
			for (int i = 0; i < 1200 && !serverLog.ToString().Contains("-> FUNCTION.LOBBY_ENTER"); i++)
				System.Threading.Thread.Sleep(100);
			kept.Stop();
			kept = new StandInServer(data, port, webPort, file);
			kept.Start();
		});

		StartRun.Result run = StartRun.Go(settings);
		// Waiting first means kept now refers to the restarted server, which is the one stopped
		// here.
		restart.Wait();
		kept.Stop();

		Assert.True(run.Exceptions.Count == 0, run.Log);
		// Exactly two shows are expected: the disconnect popup's text, then the lobby after the
		// reconnect.
		Assert.Equal(2, run.Shown.Count);
		Assert.Equal(run.RetryText, run.Shown[0]);	// the disconnect popup, whose second button reconnects
		Assert.StartsWith("LobbyPage (shown", run.Shown[1]);
		string log = serverLog.ToString();
		// Only the log after the restarted server has reloaded its one account is searched, so the
		// login checks match the reconnect and not the first login.
		string after = log.Substring(log.IndexOf("accounts " + file + ": 1 kept"));
		// Carriage returns are removed so the line-end check holds whatever newline the log
		// writes.
		Assert.Contains("<- LOGIN vid=590009 guest=1 device=Stand-in device\n", after.Replace("\r", ""));
		Assert.Contains("-> ACK.LOGIN ok Newcomer", after);
		Assert.Contains("<- LOAD_INFO_DONE", after);
	}
}
