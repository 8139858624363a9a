using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// An adventure stage after the start: from the lobby the stage's start (the friend accompany popup's
// handler, with the stage and battle type that the chapter page and its stage node set), the battle
// scene, the game's auto battle, the result popup and back to the lobby; the server records the clear.
public sealed partial class StartRun
{
	public sealed partial class Settings
	{
		public int AdventureStage;		// 0: no battle after the lobby
	}

	public sealed partial class Result
	{
		public bool Battled, Won, BackInLobby;
	}

	partial void AfterLobby(Settings s)
	{
		if (s.AdventureStage == 0)
			return;
		StageManager.SetBattleType(ClientGameDefine.BattleType.Adventure);
		StageManager.StageUniqueID = s.AdventureStage;
		Once("start", "FriendAccompanyPopup.StartBattleScene");

		Stopwatch clock = Stopwatch.StartNew();
		while (!Engine.QuitRequested && clock.Elapsed.TotalSeconds < s.Seconds)
		{
			Engine.Step();
			if (BattleController.Instance != null)
				result.Battled = true;
			BattleUI ui = BattleUI.Instance;
			if (BattleController.Phase == BattlePhase.Battle && ui != null)
				Once("auto", "UIAutoModeButton.OnClickChangeButtonState");
			if (ui != null && ui.battleResultPVE != null && ui.battleResultPVE.gameObject.activeInHierarchy && ui.battleResultPVE.touchToScreenButton.activeSelf)
				Once("result", "UIBattleResultPVE.OnClickTouchToScreen");
			if (ui != null && ui.menuButtonsGroup.gameObject.activeSelf)
			{
				result.Won = BattleController.isVictory;
				Once("lobby", "BattleUI.OnClickToLobby");
			}
			if (result.Battled && BattleController.Instance == null && InLobby())
				break;
		}
		for (int i = 0; i < 10; i++)
			Engine.Step();
		result.BackInLobby = result.Battled && InLobby();
	}
}

[Collection("Engine")]
public class AdventureRunTests : IDisposable
{
	readonly StandInServer server;
	readonly StringWriter serverLog = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly string data = StandInServer.FindData(null);
	readonly string home = Path.Combine(Path.GetTempPath(), "adventure-tests-" + Guid.NewGuid().ToString("N"));

	public AdventureRunTests()
	{
		Console.SetOut(TextWriter.Synchronized(serverLog));
		Wire.Logging = true;
		server = new StandInServer(data, 0, 0);
		server.Start();
	}

	public void Dispose()
	{
		server.Stop();
		Wire.Logging = false;
		Console.SetOut(console);
		try { Directory.Delete(home, true); } catch (IOException) { }
	}

	[Fact]
	public void AnAdventureStageFromTheLobbyIsWonAndItsClearRecorded()
	{
		bool created;
		ServerAccount account = server.Game.Accounts.Get(540004, out created);
		account.Nickname = "Alice";
		account.Stages.Remove(10101);
		account.Stages[10102] = 2;	// a cleared stage: the login goes past a new account's tutorial
		int garnet = account.Garnet, mandolin = account.Mandolin, items = account.Items.Count(i => i.TableId == 2001);
		uint material;
		account.Materials.TryGetValue(3001, out material);

		StartRun.Result run = StartRun.Go(new StartRun.Settings
		{
			Server = "127.0.0.1:" + server.Game.Port, Web = "127.0.0.1:" + server.Web.Port, Data = data, Home = home,
			Vid = 540004, Seconds = 60, AdventureStage = 10101,
		});

		Assert.True(run.Exceptions.Count == 0, string.Join("\n", run.Exceptions) + "\n" + run.Log);
		Assert.True(run.Battled, "no battle:\n" + run.Log);
		Assert.True(run.Won, "the battle was not won:\n" + run.Log + serverLog);
		Assert.True(run.BackInLobby, "not back in the lobby:\n" + run.Log);
		Assert.Equal(new[] { "FriendAccompanyPopup.StartBattleScene", "UIAutoModeButton.OnClickChangeButtonState", "UIBattleResultPVE.OnClickTouchToScreen", "BattleUI.OnClickToLobby" },
			run.Lines.Skip(run.Lines.IndexOf("FriendAccompanyPopup.StartBattleScene")).ToArray());
		// The stage's keys were taken; its clear, its rewards (material 3001, item 2001, 5 garnets) are the account's.
		Assert.Contains("<- C2S_BATTLE_START", serverLog.ToString());
		Assert.Equal(3, account.Stages[10101]);
		Assert.Equal(mandolin - 5, account.Mandolin);
		Assert.Equal(garnet + 5, account.Garnet);
		Assert.Equal(material + 1, account.Materials[3001]);
		Assert.Equal(items + 1, account.Items.Count(i => i.TableId == 2001));
	}
}
