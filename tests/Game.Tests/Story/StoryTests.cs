using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

// Achievements' go-to, a summon's achievement to its reward, a won stage's achievement and the garnet shown, the mission
// all-clear, the new account's tutorial played, the cinematic replay, the guide quest and the video tutorials, each from
// Player's own start through its input lines (see StartRun), against the stand-in server in-process.
[Collection("Engine")]
public class StoryTests : ServerRunTest
{
	StartRun.Settings Settings(long vid, params string[] lines)
	{
		return new StartRun.Settings
		{
			Server = "127.0.0.1:" + server.Game.Port, Web = "127.0.0.1:" + server.Web.Port, Data = data, Home = home,
			Vid = vid, Seconds = 120, LobbyLines = lines,
		};
	}

	// A run into the lobby: the account has cleared a stage, so that its login goes past the tutorial.
	StartRun.Result Run(long vid, params string[] lines)
	{
		bool created;
		server.Game.Accounts.Get(vid, out created).Stages[10101] = 3;
		return StartRun.Go(Settings(vid, lines));
	}

	[Fact]
	public void AnUnfinishedAchievementsGoToOpensTheAdventurePage()
	{
		StartRun.Result run = Run(560001,
			"LobbyPage.OnClickAchievementMainButton AchievementMainPage", "wait 1",
			"AchievementMainPage.OnClickAchievementButton AchievementPage", "wait 2",
			"show AchievementItemController[1]._AchvBtnText",
			"AchievementItemController[1].OnTouchButton", "wait 2",
			"show AdventurePage.gameObject", "show AchievementPage.gameObject");

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Equal(new[] { "Go", "AdventurePage (shown", "AchievementPage (hidden" }, run.Shown.Select(x => x.Split(',')[0]).ToArray());
	}

	[Fact]
	public void ASummonRaisesAnAchievementWhoseRewardIsPaidOnce()
	{
		// achievement 3 counts the heroes summoned (MOVE_TYPE 2), 3 of them for 3 of material 3001; once paid, its row
		// hides the claim button
		bool created;
		ServerAccount account = server.Game.Accounts.Get(560008, out created);
		uint material = account.Materials[3001];
		StartRun.Result run = Run(560008,
			"GachaPage.OnClickOpenPageGarnet", "wait 2", "GachaPage.OnClickBuyTenGarnetButton", "wait 1",
			"HeroGachaBuyPage.OnClickConfirm", "wait 8", "ResourceMenu.OnClickHomeButton", "wait 2",
			"show AchievementPopupController_NGUI._Desc",
			"LobbyPage.OnClickAchievementMainButton AchievementMainPage", "wait 1",
			"AchievementMainPage.OnClickAchievementButton AchievementPage", "wait 2",
			"show AchievementItemController[2]._AchvName", "show AchievementItemController[2]._AchvPercentValue",
			"show AchievementItemController[2]._AchvBtnText",
			"AchievementItemController[2].OnTouchButton", "wait 2",
			"show PopupDialog.defaultLayout.description", "PopupDialog.OnClick1stButton", "wait 1",
			"show AchievementItemController[2]._AchvBtnText", "show AchievementItemController[2]._AchvReceiveRewardBtn.gameObject");

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Equal(new[] { "You summoned 3 heroes!", "Gathering Allies", "3/3", "Claim", "Reward claimed", "Reward claimed",
			"_AchvReceiveRewardBtn (hidden" }, run.Shown.Select(x => x.Split(',')[0]).ToArray());
		Assert.Contains("-> S2C_ACHIEVEMENT_INFO achievement 3 progress 3", serverLog.ToString());
		Assert.Equal(material + 3, account.Materials[3001]);
		Assert.True(account.Social.Achievements.Single(r => r.Key == 3).Rewarded);
	}

	[Fact]
	public void AWonStageRaisesAnAchievementToItsReachedPopupAndReward()
	{
		// achievement 2 counts the battles won (MOVE_TYPE 1: its go-to is the adventure), 5 of them for 20 garnet; the
		// account starts it at 4. The garnet shown (paid and free) follows the account: the stage's 5, then the reward's 20;
		// the currencies sent with the battle's start and result (CURRENCY_INFO) carry the paid and free garnet apart.
		bool created;
		ServerAccount account = server.Game.Accounts.Get(560009, out created);
		account.Social.MissionProgress[2] = 4;
		account.Stages[10101] = 2;	// cleared before: its win opens no content (Contents_Open), the result goes to the lobby
		const string garnet = "show ResourceMenu.lobbyGoodGroups_.itemCategory.2.itemValue_.text";
		StartRun.Result run = StartRun.Go(Settings(560009, 120, garnet,
			"AdventurePage.OnClickOpenPage", "wait 2", "ChapterPage.OnClickOpenPage", "wait 2",
			"NewStageNode[0].OnClick", "wait 1", "StageInfoPopup.OnClickReadyButton", "wait 1",
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton",
			"wait 14", "show BattleUI.AchievementPopupController.gameObject",
			"UIAutoModeButton.OnClickChangeButtonState", "wait 60", "show BattleController.isVictory",
			"show BattleUI.AchievementPopupController.gameObject", "show BattleUI.TitleText.text", "show BattleUI.DescriptionText.text",
			"UIBattleResultPVE.OnClickTouchToScreen", "wait 8", "BattleUI.OnClickToLobby", "wait 15", garnet,
			"LobbyPage.OnClickAchievementMainButton AchievementMainPage", "wait 1",
			"AchievementMainPage.OnClickAchievementButton AchievementPage", "wait 2",
			"show AchievementItemController[1]._AchvPercentValue", "show AchievementItemController[1]._AchvBtnText",
			"AchievementItemController[1].OnTouchButton", "wait 2", "PopupDialog.OnClick1stButton", "wait 1",
			"ResourceMenu.OnClickHomeButton", "wait 2", garnet));

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Equal(new[] { "550", "AchievementPopupController (hidden", "True", "AchievementPopupController (shown", "Achievement Complete!",
			"You won 5 battles!", "555", "5/5", "Claim", "575" }, run.Shown.Select(x => x.Split(',')[0]).ToArray());
		Assert.Contains("-> S2C_ACHIEVEMENT_INFO achievement 2 progress 5", serverLog.ToString());
		Assert.True(account.Social.Achievements.Single(r => r.Key == 2).Rewarded);
		Assert.Equal(575, account.Garnet + account.FreeGarnet);
	}

	[Fact]
	public void TheMissionAllClearIsClaimedOnceFromItsTopItem()
	{
		StartRun.Result run = Run(560002,
			"LobbyPage.OnClickAchievementMainButton AchievementMainPage", "wait 1",
			"AchievementMainPage.OnClickAchievement_MissionButton AchievementPage", "wait 2",
			"show AchievementTopItemController._PercentRateText",
			"AchievementTopItemController.OnTouchMissionAllClearButton", "wait 2",
			"show AchievementTopItemController._AchvGetRewardButton.buttonLabel",
			"AchievementTopItemController.OnTouchMissionAllClearButton", "wait 2");

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Equal(new[] { "100%", "Reward claimed" }, run.Shown.ToArray());
		bool created;
		ServerAccount account = server.Game.Accounts.Get(560002, out created);
		Assert.Equal(550, account.Garnet);
		Assert.Contains("-> S2C_ACHIEVEMENT_COMPLETE MSG_ACHIEVEMENT_ALREADY_COMPLETED", serverLog.ToString());
	}

	[Fact]
	public void ANewAccountsTutorialIsSkippedToTheLobby()
	{
		StartRun.Result run = StartRun.Script(Settings(560003), "Login",
			"wait 8",
			// the first cinematic, skipped; the battle tutorial asks at the battle's start, and its skip is confirmed
			"CinematicUI.OnClickSkipButton", "wait 15",
			"PopupDialog.OnClick2ndButton", "wait 3",
			"show TutorialBattle.gameObject",
			"TutorialBattle.OnClickSkip", "wait 1", "PopupDialog.OnClick2ndButton", "wait 8",
			// the second cinematic, skipped, and the lobby
			"CinematicUI.OnClickSkipButton", "wait 12",
			"show LobbyPage.gameObject");

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Equal("BattleTutorial(Clone) (shown, 21 children)", run.Shown[0]);
		Assert.StartsWith("LobbyPage (shown", run.Shown[1]);
		foreach (string scene in new[] { "Tutorial_Battle_01", "BattleTutorial", "Tutorial_Battle_02", "Lobby" })
			Assert.Contains("Loading scene " + scene, run.Log);
		Assert.True(run.InLobby, run.Log);
	}

	[Fact]
	public void ANewAccountsBattleTutorialIsPlayedStepByStepToTheLobby()
	{
		// the first cinematic, skipped; the battle tutorial, taken at the battle's start, and each of its step panels touched in
		// turn (TutorialBattle.NextStep with the panel's index, as its button would): the hero walks to tile 24, the walk is
		// cancelled and made again, the skill and its semi-auto attack, the unit detail, the semi-auto attack and the finishing
		// skill; the last step's timer ends it, and the second cinematic, skipped, goes to the lobby
		List<string> lines = new List<string> { "wait 8", "CinematicUI.OnClickSkipButton", "wait 15", "PopupDialog.OnClick2ndButton", "wait 3",
			"show TutorialBattle.gameObject" };
		for (int step = 0; step <= 18; ++step)
		{
			// the last step's timer (3 s) and the second cinematic's load take longer than a step
			lines.AddRange(new[] { "TutorialBattle.NextStep " + step, step == 18 ? "wait 8" : "wait 4" });
			if (step == 4 || step == 5)
				lines.Add("show HeroController.currentTile.idx");
			if (step == 9)
				lines.AddRange(new[] { "show TutorialBattle._currentIndex", "show BattleController.CurrentActiveUnit" });
		}
		lines.AddRange(new[] { "show CinematicUI.gameObject", "CinematicUI.OnClickSkipButton", "wait 12", "show LobbyPage.gameObject" });
		StartRun.Settings settings = Settings(560010);
		settings.Seconds = 120;
		StartRun.Result run = StartRun.Script(settings, "Login", lines.ToArray());

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Equal(new[] { "BattleTutorial(Clone) (shown", "24", "14", "10", "Hero_102(Clone)(Clone) (shown", "CinematicUI(Clone) (shown", "LobbyPage (shown" },
			run.Shown.Select(x => x.Split(',')[0]).ToArray());
		foreach (string scene in new[] { "Tutorial_Battle_01", "BattleTutorial", "Tutorial_Battle_02", "Lobby" })
			Assert.Contains("Loading scene " + scene, run.Log);
		Assert.True(run.InLobby, run.Log);
	}

	[Fact]
	public void ACinematicReplayEndedBySkipGoesBackToTheCinematicPage()
	{
		StartRun.Result run = Run(560004,
			"CinematicPage.OnClickOpenPage", "wait 1",
			"CinematicPage.OnClickTest1", "wait 8",
			"show CinematicUI.gameObject",
			"tap CinematicUI[0].autoToggle", "CinematicUI.OnClickAutoButton",
			"show CinematicWithPlayMaker.autoDialog",
			"CinematicUI.OnClickSkipButton", "wait 10",
			"show CinematicPage.gameObject");

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Equal(new[] { "CinematicUI(Clone) (shown, 18 children)", "True", "CinematicPage (shown, 1 children)" }, run.Shown.ToArray());
		Assert.Contains("Loading scene Story_001", run.Log);
	}

	[Fact]
	public void AGuideQuestsRewardImageLoadsAndItsCompletePopupMovesToTheMailbox()
	{
		StartRun.Result run = Run(560005,
			"LobbyPage.OnOpenGuideQuestPage GuideQuestPage", "wait 1",
			"GuideQuestPage.Veteran_Reward_Click", "wait 2",
			"show GuideQuestPage.RewardText", "show GuideQuestPage.RewardItemTexture",
			"GuideQuestCompletePopupManager.OnClick_MoveMailPage MailPage", "wait 2",
			"show MailPage.gameObject");

		Assert.True(run.Exceptions.Count == 0, run.Log);
		// the page's reward (an item of the Equipment table) shows its count
		Assert.StartsWith("x", run.Shown[0]);
		Assert.DoesNotContain("Item_ID", run.Log);
		Assert.Equal(new[] { "Reward_Image_01(Clone) (UnityEngine.Texture2D)", "MailPage (shown" }, run.Shown.Skip(1).Select(x => x.Split(',')[0]).ToArray());
	}

	[Fact]
	public void AVideoTutorialPlaysItsMovieToItsEnd()
	{
		StartRun.Result run = Run(560006,
			"TutorialPopup.Show", "wait 1",
			"TutorialPopup.OnClickPlay", "wait 1",
			"show TutorialPopup._playSliderImage",
			"wait 3",
			"show MediaPlayerCtrl.state",
			"TutorialPopup.OnClickTutorialSlot TutorialPopupType[1] TutorialCaption[1]", "wait 1",
			"show MediaPlayerCtrl.durationMs");

		Assert.True(run.Exceptions.Count == 0, run.Log);
		// the first movie is 3 s long: a third of it after a second; at its end the slot is loaded again, ready
		Assert.Equal(new[] { "0.3333333", "READY", "4000" }, run.Shown.ToArray());
	}

	[Fact]
	public void AnOfflineTestBattlePlaysToItsEnd()
	{
		// the test-battle scene loads the bundles that a login has downloaded into the same home
		Assert.True(Run(560007).InLobby);
		StartRun.Result run = StartRun.Script(Settings(560007), "TestBattle",
			"wait 12",
			"show HeroController[0].currentTile.idx", "show MonsterController[0].currentTile.idx",
			"UIAutoModeButton.OnClickChangeButtonState", "wait 40",
			"show TestBattleController.battlePhase", "show TestBattleController.isVictory");

		Assert.True(run.Exceptions.Count == 0, run.Log);
		Assert.Equal(new[] { "2", "22", "End", "True" }, run.Shown.ToArray());
	}
}
