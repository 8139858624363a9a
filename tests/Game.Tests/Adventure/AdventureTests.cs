using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

// The adventure's other jobs through Player's input lines (see AdventureRun): the party, a hero's turn by hand, a lost
// stage with its continue, the daily dungeon and Song of Bard stages with and without a battle.
[Collection("Engine")]
public class AdventureTests : ServerRunTest
{
	StartRun.Result Run(long vid, params string[] lines)
	{
		StartRun.Result run = StartRun.Go(Settings(vid, 480, lines));
		Assert.True(run.Exceptions.Count == 0, string.Join("\n", run.Exceptions) + "\n" + run.Log);
		return run;
	}

	// chapter 2 is not open yet: its button is refused
	static readonly string[] ToParty =
	{
		"AdventurePage.OnClickOpenPage", "wait 2", "ChapterPage.OnClickOpenPage", "wait 2",
		"ChapterPage.OnClickNextChapter", "wait 1", "show Main.popupDialog.defaultLayout.description", "show StageManager.Chapter",
		"NewStageNode[1].OnClick", "wait 1", "StageInfoPopup.OnClickReadyButton", "wait 1",
	};

	// The hero's turn by hand: an active skill picked, then the attack, a touch on the second monster (its tile, picked
	// by the battle map's touch) sends the hero's move toward it (three tiles: still out of reach), and the turn is
	// cancelled. The next hero reaches it: a touch walks it next to the monster, a second touch on it attacks.
	[Fact]
	public void AHeroTurnPlayedByHandPicksASkillATargetByTouchAndIsCancelled()
	{
		Account(595019, "Alice");

		StartRun.Result run = Run(595019, ToParty.Concat(new[]
		{
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton", "wait 14",
			"show BattleController.CurrentActiveUnit", "ActiveSkillButton[1].OnClickActiveSkill", "wait 1",
			"show BattleController.CurrentActiveUnit.Attack.CurrentSkill.uSkillID", "AttackButton[0].OnClickAttackButton", "wait 1",
			"show BattleController.CurrentActiveUnit.Attack.CurrentSkill.uSkillID", "show MonsterController[1].currentTile",
			"touch MonsterController[1]", "wait 4", "show BattleController.CurrentActiveUnit.Movement.moveDestTile", "show BattleController.CurrentActiveUnit.currentTile",
			"AttackButton[3].OnClickTurnCancelButton", "wait 6", "show BattleController.CurrentActiveUnit",
			"touch MonsterController[1]", "wait 4", "touch MonsterController[1]", "wait 6", "show MonsterController[1].Health.HP",
		}).ToArray());

		Assert.Equal(new[] { "Hero_103(Clone) (shown", "1033", "1031", "Tile_21 (shown", "Tile_11 (shown", "Tile_11 (shown", "Hero_102(Clone) (shown", "258" },
			run.Shown.Skip(2).Select(x => x.Split(',')[0]).ToArray());
		string log = serverLog.ToString();
		Assert.Contains("<- C2S_BATTLE_MOVE unit=3 tile=11", log);
		Assert.Contains("<- C2S_BATTLE_ACTION unit=3 skill=0 tile=0", log);
		Assert.Contains("-> S2C_BATTLE_TURN turn of unit 2 (hero 102)", log);
		Assert.Contains("<- C2S_BATTLE_MOVE unit=2 tile=16", log);
		Assert.Contains("-> S2C_BATTLE_SKILL unit 2 skill 1021 on tile 21", log);
		Assert.Contains("-> S2C_BATTLE_DAMAGE unit 6 -72 hp=258", log);
	}

	[Fact]
	public void APartyChangedOnTheReadyPageIsSavedAndBackAtTheNextLogin()
	{
		ServerAccount account = Account(550005, "Alice");
		long[] before = account.Deck((int)EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE).ToArray();

		// the list's first row is a hero of the party: out; a hero outside it: in; another while the party is full: refused
		StartRun.Result run = Run(550005, ToParty.Concat(new[]
		{
			"show BattleReadyPage.teamBattlePower", "show HeroSlot[4].uniqueKey", "BattleReadyPage.OnClickHeroSlot HeroSlot[4] true", "wait 1", "show HeroSlot[0].uniqueKey",
			"show HeroSlot[8].uniqueKey", "BattleReadyPage.OnClickHeroSlot HeroSlot[8] true", "wait 1",
			"BattleReadyPage.OnClickHeroSlot HeroSlot[4] true", "wait 1", "show Main.popupDialog.defaultLayout.description",
			"show UnitDeckManager.unitList.2",
		}).ToArray());

		Assert.Equal(new[] { "You cannot enter this chapter yet.", "1" }, run.Shown.Take(2).ToArray());
		// the stored party's power: heroes 101, 102, 103 and 104 of data/GameServer/account.txt at their own levels
		// (5, 3, 1, 1), three stars and skills, each hero's power summed
		Assert.Equal("3,843", run.Shown[2]);
		Assert.Equal(before[0].ToString(), run.Shown[3]);
		Assert.Equal("0", run.Shown[4]);
		long[] party = new[] { long.Parse(run.Shown[5]) }.Concat(before.Skip(1)).ToArray();
		Assert.Equal(party, account.Deck((int)EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE));
		Assert.Equal("Up to 4 heroes can join a team.", run.Shown[6]);
		string shown = run.Shown[7];

		StartRun.Result again = Run(550005, "show UnitDeckManager.unitList.2");
		Assert.Equal("4: " + string.Join("; ", party), again.Shown[0]);
		Assert.Equal(shown, again.Shown[0]);
	}

	[Fact]
	public void AStageWhoseMonstersOutmatchThePartyIsLostContinuedGivenUpAndRestarted()
	{
		ServerAccount account = Account(560006, "Alice");
		foreach (short stage in new short[] { 10101, 10102, 10103, 10201, 10202 })
			account.Stages[stage] = 3;
		account.Stages.Remove(10203);

		StartRun.Result run = Run(560006,
			"AdventurePage.OnClickOpenPage", "wait 2", "ChapterPage.OnClickOpenPage", "wait 2",
			"NewStageNode[2].OnClick", "wait 1", "StageInfoPopup.OnClickReadyButton", "wait 1",
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton",
			"wait 14", "UIAutoModeButton.OnClickChangeButtonState", "wait 40",
			"show UIBattleContinueWindow.gameObject", "UIBattleContinueWindow.OnClickConfirm", "wait 40",
			"show UIBattleContinueWindow.gameObject", "UIBattleContinueWindow.OnClickCancel", "wait 10",
			"show BattleController.isVictory", "show BattleUI.battleResultLose.gameObject", "BattleUI.OnClickRestart", "wait 15", "show BattleReadyPage.gameObject");

		string log = serverLog.ToString();
		Assert.Contains("<- C2S_BATTLE_CONTINUE continue=1 stage=10203", log);
		Assert.Contains("-> S2C_BATTLE_CONTINUE continued", log);
		Assert.Contains("<- C2S_BATTLE_CONTINUE continue=0 stage=10203", log);
		Assert.StartsWith("continueWindow (shown", run.Shown[0]);
		Assert.StartsWith("continueWindow (shown", run.Shown[1]);
		Assert.Equal("False", run.Shown[2]);
		Assert.StartsWith("BattleResult_Lose(Clone) (shown", run.Shown[3]);
		Assert.StartsWith("BattleReadyPage (shown", run.Shown[4]);
		Assert.False(account.Stages.ContainsKey(10203));
	}

	[Fact]
	public void TodaysDailyDungeonIsListedEnteredAndCleared()
	{
		ServerAccount account = Account(570007, "Alice");
		DayOfWeek today = DateTime.UtcNow.DayOfWeek;
		int dungeon = (today == DayOfWeek.Sunday ? 6 : (int)today - 1) * 3 + 1;	// Daily_Dungeon_Info: the day's first area

		// the day's second area is locked until the first is cleared: its row does nothing
		StartRun.Result run = Run(570007,
			"DailyDungeonPage.OnClickOpenPage", "wait 3", "show DailyDungeonTypeItem[0].dungeonUID",
			"DailyDungeonPage.ClickDailyType DailyDungeonTypeItem[0]", "wait 1", "DailyDungeonStageItem[1].OnClick", "wait 1",
			"DailyDungeonStageItem[0].OnClick", "wait 1", "show StageManager.battleType", "StageInfoPopup.OnClickReadyButton", "wait 1",
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton",
			"wait 14", "UIAutoModeButton.OnClickChangeButtonState", "wait 60", "show BattleController.isVictory",
			"UIBattleResultPVE.OnClickTouchToScreen", "wait 8", "BattleUI.OnClickToMap", "wait 15", "show LobbyPage.gameObject");

		string log = serverLog.ToString();
		Assert.Equal(new[] { dungeon.ToString(), "DailyDungeon", "True", "LobbyPage (shown" }, run.Shown.Select(x => x.Split(',')[0]).ToArray());
		Assert.Single(log.Split('\n').Where(l => l.Contains("<- C2S_DAILY_DUNGEON_ENTER")));
		Assert.Contains("<- C2S_DAILY_DUNGEON_ENTER dungeon=" + dungeon, log);
		Assert.Contains("<- C2S_DAILY_DUNGEON_START dungeon=" + dungeon, log);
		Assert.True(account.Stages.ContainsKey(20101));
	}

	[Fact]
	public void ASongOfBardBattleStagePlaysItsScenesAndBattlesToItsReward()
	{
		ServerAccount account = Account(580008, "Alice");

		// bard stage 1: opening scene, first battle (auto), its ending scene, the second's opening scene, the second
		// battle (auto stays on), the ending scene, then the reward; then stage 2 the same way (auto still on)
		StartRun.Result run = Run(580008,
			"SongOfBardPage.OnClickOpenPage", "wait 2", "show BardStageSlot[0].stageLabel", "BardStageSlot[0].OnClick", "wait 1",
			"SongOfBardPage.OnClickEnter", "wait 1", "show StageManager.battleType",
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton",
			"wait 10", "show CinematicWithPlayMaker.gameObject", "CinematicUI.OnClickSkipButton", "wait 14", "UIAutoModeButton.OnClickChangeButtonState",
			"wait 60", "CinematicUI.OnClickSkipButton", "wait 5", "CinematicUI.OnClickSkipButton", "wait 60", "CinematicUI.OnClickSkipButton", "wait 5",
			"show BattleUI.battleResultBard.gameObject", "BattleUI.OnClickToLobby", "wait 15", "show LobbyPage.gameObject",
			"SongOfBardPage.OnClickOpenPage", "wait 2", "show BardStageSlot[1].stageLabel", "BardStageSlot[1].OnClick", "wait 1",
			"SongOfBardPage.OnClickEnter", "wait 1",
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton",
			"wait 10", "show CinematicWithPlayMaker.gameObject", "CinematicUI.OnClickSkipButton", "wait 14", "show UIAutoModeButton.CurrentAutoState",
			"wait 60", "CinematicUI.OnClickSkipButton", "wait 5", "CinematicUI.OnClickSkipButton", "wait 60", "CinematicUI.OnClickSkipButton", "wait 5",
			"show BattleUI.battleResultBard.gameObject", "BattleUI.OnClickToLobby", "wait 15", "show LobbyPage.gameObject");

		string log = serverLog.ToString();
		Assert.Equal(new[] { "1-1", "Scenario", "CinematicWithPlayMaker (shown, 1 children)" }, run.Shown.Take(3).ToArray());
		Assert.StartsWith("BattleResult_BardSong(Clone) (shown", run.Shown[3]);
		Assert.StartsWith("LobbyPage (shown,", run.Shown[4]);
		Assert.Equal(new[] { "1-2", "CinematicWithPlayMaker (shown, 1 children)", "True" }, run.Shown.Skip(5).Take(3).ToArray());
		Assert.StartsWith("BattleResult_BardSong(Clone) (shown", run.Shown[8]);
		Assert.StartsWith("LobbyPage (shown,", run.Shown[9]);
		Assert.Contains("-> S2C_BARD_SCENARIO_FIRST_BATTLE_END first battle of bard stage 1 won", log);
		Assert.Contains("-> S2C_BARD_SCENARIO_FIRST_BATTLE_END first battle of bard stage 2 won", log);
		Assert.Equal(2, log.Split('\n').Count(l => l.Contains("-> S2C_BATTLE_RESULT stage 50002 cleared")));
		Assert.Contains("scene Bard_2_End: CinematicWithPlayMaker+PlayMakerFSM, Camera", run.Log);
		Assert.Equal(1, account.BardClears[1]);
		Assert.Equal(1, account.BardClears[2]);
	}

	[Fact]
	public void ASongOfBardStageWithoutABattlePlaysItsSceneAndGivesItsReward()
	{
		ServerAccount account = Account(596019, "Alice");
		account.BardClears[1] = 1;
		account.BardClears[2] = 1;
		int gold = account.Gold;

		// bard stage 3 (no battle): the server's reward, its opening scene, then the reward popup
		StartRun.Result run = Run(596019,
			"SongOfBardPage.OnClickOpenPage", "wait 2", "show BardStageSlot[2].stageLabel", "show BardStageSlot[2].scenarioSprite.gameObject",
			"BardStageSlot[2].OnClick", "wait 1", "show SongOfBardPage.enterType", "SongOfBardPage.OnClickEnter", "wait 6",
			"show CinematicWithPlayMaker.gameObject", "CinematicUI.OnClickSkipButton", "wait 6",
			"show BattleUI.battleResultBard.gameObject", "BattleUI.OnClickToLobby", "wait 15", "show LobbyPage.gameObject");

		Assert.Equal(new[] { "1-3", "Scenario (shown", "NonBattle", "CinematicWithPlayMaker (shown", "BattleResult_BardSong(Clone) (shown", "LobbyPage (shown" },
			run.Shown.Select(x => x.Split(',')[0]).ToArray());
		Assert.Contains("<- C2S_BARD_SCENARIO_SCENE_REWARD bard stage=3", serverLog.ToString());
		Assert.Equal(gold + 300, account.Gold);
		Assert.True(account.BardClears.ContainsKey(3));
	}

	[Fact]
	public void ABattlePausedWithItsOptionsAndGivenUpIsLost()
	{
		Account(590009, "Alice");

		StartRun.Result run = Run(590009, ToParty.Concat(new[]
		{
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton", "wait 14",
			"BattleUI.OnClickPauseButton", "show BattleUI.pauseMenu", "BattleUI.OnClickPauseOptionMenu", "wait 2", "show BattleUI.pauseOptionMenu",
			"BattleUI.OnClickExitOptionMenu", "BattleUI.OnClickClosePauseMenu", "show BattleUI.pauseMenu",
			"BattleUI.OnClickExitGame", "UIBattleContinueWindow.OnClickConfirm", "wait 8", "show BattleController.isVictory",
			"show BattleUI.battleResultLose.gameObject", "BattleUI.OnClickToLobby", "wait 15",
		}).ToArray());

		Assert.Equal(new[] { "pauseMenu (shown, 0 children)", "pauseOptionMenu (shown, 0 children)", "pauseMenu (hidden, 0 children)", "False" },
			run.Shown.Skip(2).Take(4).ToArray());
		Assert.StartsWith("BattleResult_Lose(Clone) (shown", run.Shown[6]);
		Assert.Contains("<- C2S_BATTLE_EXIT", serverLog.ToString());
	}

	// The day's two daily dungeon types (Daily_Dungeon_Info REWARD_ITEM_ID) are two tabs whose areas open apart: the
	// first type's first area cleared opens its second area, not the second type's. The second type's first area is
	// played and cleared; at the page's next opening its tab is selected again and its second area is open.
	[Fact]
	public void ADaysSecondDailyDungeonTypeIsListedApartEnteredAndCleared()
	{
		ServerAccount account = Account(597020, "Alice");
		account.Stages[20101] = 3;
		DayOfWeek today = DateTime.UtcNow.DayOfWeek;
		int dungeon = 22 + (today == DayOfWeek.Sunday ? 6 : (int)today - 1) * 3;	// Daily_Dungeon_Info: the day's first area of type 3004

		StartRun.Result run = Run(597020,
			"DailyDungeonPage.OnClickOpenPage", "wait 3", "show DailyDungeonTypeItem[1].dungeonUID", "show DailyDungeonStageItem[1].LockLayer",
			"DailyDungeonPage.ClickDailyType DailyDungeonTypeItem[1]", "wait 1", "show DailyDungeonStageItem[0].dungeonID",
			"show DailyDungeonStageItem[1].LockLayer", "DailyDungeonStageItem[1].OnClick", "wait 1",
			"DailyDungeonStageItem[0].OnClick", "wait 1", "StageInfoPopup.OnClickReadyButton", "wait 1",
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton",
			"wait 14", "UIAutoModeButton.OnClickChangeButtonState", "wait 60", "show BattleController.isVictory",
			"UIBattleResultPVE.OnClickTouchToScreen", "wait 8", "BattleUI.OnClickToMap", "wait 15",
			"DailyDungeonPage.OnClickOpenPage", "wait 3", "show DailyDungeonStageItem[0].dungeonID", "show DailyDungeonStageItem[1].LockLayer");

		string log = serverLog.ToString();
		Assert.Equal(new[] { dungeon.ToString(), "LockLayer (hidden", "20201", "LockLayer (shown", "True", "20201", "LockLayer (hidden" },
			run.Shown.Select(x => x.Split(',')[0]).ToArray());
		Assert.Single(log.Split('\n'), l => l.Contains("<- C2S_DAILY_DUNGEON_ENTER"));
		Assert.Contains("<- C2S_DAILY_DUNGEON_START dungeon=" + dungeon, log);
		Assert.Contains("-> S2C_BATTLE_RESULT stage 20201 cleared", log);
		Assert.Contains("opened " + (dungeon - 21) + "," + dungeon, log);
		Assert.True(account.Stages.ContainsKey(20201));
	}

	// Change mode: the first join slot's hero is checked (its effect loaded), a tap on the third swaps the two.
	[Fact]
	public void APartySwappedInChangeModeIsSaved()
	{
		ServerAccount account = Account(597020, "Alice");
		long[] before = account.Deck((int)EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE).ToArray();

		StartRun.Result run = Run(597020, ToParty.Concat(new[]
		{
			"tap BattleReadyPage.changeButton", "BattleReadyPage.OnClickChangeButton", "tap HeroSlot[0].eventButton", "wait 1",
			"show HeroSlot[0].checkedTypeSprite.spriteName", "tap HeroSlot[2].eventButton", "wait 2",
			"show HeroSlot[0].uniqueKey", "show HeroSlot[2].uniqueKey",
		}).ToArray());

		Assert.Equal(new[] { "Lobby_icon_check", before[2].ToString(), before[0].ToString() }, run.Shown.Skip(2).ToArray());
		Assert.Equal(new[] { before[2], before[1], before[0], before[3] }, account.Deck((int)EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE));
		Assert.Contains("<- C2S_DECK_SET deck=DECK_ADVENTURE position=3 hero=" + before[0], serverLog.ToString());
	}

	// The daily dungeon's battle by hand: the first hero walks toward the second monster (out of reach) and its turn is
	// cancelled; the next hero walks next to it with one touch and attacks it with a second.
	[Fact]
	public void ADailyDungeonMonsterIsAttackedByTouch()
	{
		Account(598021, "Alice");

		StartRun.Result run = Run(598021,
			"DailyDungeonPage.OnClickOpenPage", "wait 3", "DailyDungeonPage.ClickDailyType DailyDungeonTypeItem[0]", "wait 1",
			"DailyDungeonStageItem[0].OnClick", "wait 1", "StageInfoPopup.OnClickReadyButton", "wait 1",
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton", "wait 14",
			"touch MonsterController[1]", "wait 4", "AttackButton[3].OnClickTurnCancelButton", "wait 6",
			"touch MonsterController[1]", "wait 4", "show HeightMarkerController[0]._defaultMarker", "touch MonsterController[1]", "wait 6",
			"show MonsterController[1].Health.HP");

		// the attack arrow over the monster in reach shows its default (level ground) height marker
		Assert.Equal(new[] { "_defaultMarker (shown, 0 children)", "348" }, run.Shown.ToArray());
		string log = serverLog.ToString();
		Assert.Contains("<- C2S_BATTLE_MOVE unit=2 tile=16", log);
		Assert.Contains("-> S2C_BATTLE_SKILL unit 2 skill 1021 on tile 21", log);
		Assert.Contains("-> S2C_BATTLE_DAMAGE unit 6 -72 hp=348", log);
	}

	// The starting account's first clear of the chapter's first stage opens the Song of Bard (Contents_Open): the
	// result's restart plays its scene, then the lobby shows the opening and takes the reservation, so the next
	// result's buttons go where they say.
	[Fact]
	public void AFirstClearThatOpensAContentPlaysItsSceneOnce()
	{
		ServerAccount account = Account(599022, "Alice");

		StartRun.Result run = Run(599022,
			"AdventurePage.OnClickOpenPage", "wait 2", "ChapterPage.OnClickOpenPage", "wait 2",
			"NewStageNode[0].OnClick", "wait 1", "StageInfoPopup.OnClickReadyButton", "wait 1",
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton",
			"wait 14", "UIAutoModeButton.OnClickChangeButtonState", "wait 60", "show BattleController.isVictory",
			"UIBattleResultPVE.OnClickTouchToScreen", "wait 8", "BattleUI.OnClickRestart", "wait 8", "show CinematicWithPlayMaker.gameObject",
			"CinematicUI.OnClickSkipButton", "wait 12", "show LobbyPage.gameObject", "show LobbyPage.congratulationPopup.openLabel.text",
			"show ContentsManager.openContents.isReserve");

		Assert.Equal(new[] { "True", "CinematicWithPlayMaker (shown", "LobbyPage (shown", "Song of the Bard is now open!", "False" },
			run.Shown.Select(x => x.Split(',')[0]).ToArray());
		Assert.Contains("Loading scene Contents_Open_Scenario", run.Log);
		Assert.True(account.Stages.ContainsKey(10101));
	}

	// The boss (stage 10103) stands on four tiles, its own (21) and 16, 17 and 22: hero 103's active skill aimed at
	// tile 17 walks the hero to a free tile within reach (7, not onto the boss) with one touch and lands with a second.
	[Fact]
	public void AnActiveSkillAimedAtAnotherTileOfTheBossLands()
	{
		Account(600023, "Alice");

		StartRun.Result run = Run(600023,
			"AdventurePage.OnClickOpenPage", "wait 2", "ChapterPage.OnClickOpenPage", "wait 2",
			"NewStageNode[2].OnClick", "wait 1", "tap MonsterSlot[0].eventButton", "wait 1", "show MonsterInfoPopup.battlePowerLabel.text",
			"StageInfoPopup.OnClickReadyButton", "wait 1",
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton", "wait 14",
			"show BossController.currentTile", "ActiveSkillButton[1].OnClickActiveSkill", "wait 1", "touch MapNavTile[17]", "wait 4",
			"show BattleController.CurrentActiveUnit.currentTile", "touch MapNavTile[17]", "wait 6", "show BossController.Health.HP");

		// the stage's first monster (1) in its info popup: Monster_Stat's HP, attack, defence, magic and dodge summed
		Assert.Equal(new[] { "390", "Tile_21 (shown", "Tile_7 (shown", "1380" }, run.Shown.Select(x => x.Split(',')[0]).ToArray());
		string log = serverLog.ToString();
		Assert.Contains("<- C2S_BATTLE_MOVE unit=3 tile=7", log);
		Assert.Contains("-> S2C_BATTLE_SKILL unit 3 skill 1033 on tile 17", log);
		Assert.Contains("-> S2C_BATTLE_DAMAGE unit 6 -60 hp=1380", log);
	}
}
