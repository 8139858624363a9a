using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

// The raid, the adventurer association's laboratory and the decomposition page, each from the start
// (StartRun) through Player's input lines, against the stand-in server in this process.
[Collection("Engine")]
public class RaidTests : ServerRunTest
{

	// each user a device (home) of its own: two users run at once
	new StartRun.Settings Settings(long vid, int seconds, params string[] lines)
	{
		StartRun.Settings settings = base.Settings(vid, seconds, lines);
		settings.Home = Path.Combine(home, vid.ToString());
		return settings;
	}

	static StartRun.Result Checked(StartRun.Result run)
	{
		Assert.True(run.Exceptions.Count == 0, string.Join("\n", run.Exceptions) + "\n" + run.Log);
		return run;
	}

	StartRun.Result Run(long vid, int seconds, params string[] lines)
	{
		return Checked(StartRun.Go(Settings(vid, seconds, lines)));
	}

	[Fact]
	public void TwoItemsPickedOnTheDecompositionPageAreTakenApartForCrystal()
	{
		ServerAccount account = Account(220001, "Alice");
		int crystal = account.Crystal, items = account.Items.Count;

		StartRun.Result run = Run(220001, 60,
			"DecompositionPage.OnClickOpenPage", "wait 2", "show ItemDataManager.displayEles_.Count",
			"tap EquipmentSlot[10].itemButton", "tap EquipmentSlot[11].itemButton",
			"show DecompositionPage.selectList",
			"DecompositionPage.OnClickDecomposition", "PopupDialog.OnClick2ndButton", "wait 2",
			"show DecompositionPopup.gameObject", "show ItemDataManager.displayEles_",
			"show EquipmentSlot[13]", "show EquipmentSlot[14]");	// the rows ([10] on): the four items left, no stale row after them

		Assert.StartsWith("2: ", run.Shown[1]);
		Assert.StartsWith("DecompositionPopup (shown", run.Shown[2]);
		Assert.Equal((int.Parse(run.Shown[0]) - 2).ToString(), run.Shown[3].Split(':')[0]);
		Assert.StartsWith("3 (shown", run.Shown[4]);
		Assert.Equal("no live EquipmentSlot[14]", run.Shown[5]);
		Assert.Equal(items - 2, account.Items.Count);
		Assert.True(account.Crystal > crystal);
	}

	[Fact]
	public void AResearchIsRefusedWithoutAHeroStartedWithOneAndCompleted()
	{
		ServerAccount account = Account(220002, "Alice");
		ItemHandlers.ResearchTime = TimeSpan.FromSeconds(1);
		StartRun.Result run;
		try
		{
			run = Run(220002, 90,
				"AdventurerLobbyPage.OnClickOpenPage", "wait 3",
				"tap AdventurerLobbyPage[0].laboratoryButton", "wait 2",
				"ResearchListItem[0].OnReadyClick", "wait 1",
				"LaboratorySelectPage.OnClickStart", "show PopupDialog.defaultLayout.description", "PopupDialog.OnClick1stButton",
				"LaboratorySelectPage.OnClickHeroSlot", "wait 1",
				"tap HeroSlot[6].eventButton", "LaboratorySelectHeroPopup.OnClickSelect",
				"LaboratorySelectPage.OnClickStart", "wait 20",
				"show LaboratoryManager.researchList.0.m_bySlotState",
				"AttendManager.OnClickExitButton", "ResourceMenu.OnClickBackButton", "wait 2", "show LaboratoryPage.gameObject",
				"ResearchListItem[0].OnCompleteClick", "wait 2",
				"show ResearchCompletePopup.gameObject", "show ResearchListItem[0].state");
		}
		finally
		{
			ItemHandlers.ResearchTime = TimeSpan.FromHours(1);
		}

		Assert.Equal(new[] { "Place a hero in the research slot first.", "4" }, run.Shown.Take(2).ToArray());
		Assert.StartsWith("LaboratoryPage (shown", run.Shown[2]);
		Assert.StartsWith("ResearchCompletePopup (shown", run.Shown[3]);
		Assert.Equal("SLOT_USABLE", run.Shown[4]);
		Assert.Contains("-> SM_REP_ADVENTURE_LABORATORY_COMPLETE learnt", serverLog.ToString());
	}

	[Fact]
	public void ALockedSlotIsOpenedAndItsResearchCompletedAtOnceForGarnet()
	{
		ServerAccount account = Account(220004, "Alice");
		int garnet = account.Garnet;

		// slot 1 is locked; its open and complete-now buttons each ask for a confirm (the popup's second button). The
		// select page goes back to the laboratory, whose enter shows the research in progress (the login's attendance
		// popup, on the lobby's popup stack, is closed first, or the back button would close it).
		StartRun.Result run = Run(220004, 90,
			"AdventurerLobbyPage.OnClickOpenPage", "wait 3", "tap AdventurerLobbyPage[0].laboratoryButton", "wait 2",
			"show ResearchListItem[1].state", "ResearchListItem[1].OnOpenClick", "PopupDialog.OnClick2ndButton", "wait 2",
			"show ResearchListItem[1].state", "ResearchListItem[1].OnReadyClick", "wait 1",
			"LaboratorySelectPage.OnClickHeroSlot", "wait 1", "tap HeroSlot[6].eventButton", "LaboratorySelectHeroPopup.OnClickSelect",
			"LaboratorySelectPage.OnClickStart", "wait 2", "AttendManager.OnClickExitButton", "ResourceMenu.OnClickBackButton", "wait 2",
			"show ResearchListItem[1].state", "ResearchListItem[1].OnCompleteImmediatelyClick", "PopupDialog.OnClick2ndButton", "wait 2",
			"show ResearchCompletePopup.gameObject", "show ResearchListItem[1].state", "show AccountDataManager.garnet",
			"show LaboratoryManager.recipeList");

		Assert.Equal(new[] { "LOCK", "SLOT_USABLE", "PROGRESSING" }, run.Shown.Take(3).ToArray());
		Assert.StartsWith("ResearchCompletePopup (shown", run.Shown[3]);
		Assert.Equal("SLOT_USABLE", run.Shown[4]);
		// the row counts 0 garnet for it (CalculateCompleteImmediatelyCost), so none is spent
		Assert.Equal(garnet.ToString(), run.Shown[5]);
		Assert.Equal(garnet, account.Garnet);
		// the research that the select page starts is 0 (GetResearchID), so recipe 0 is learnt
		Assert.Equal("1: 0", run.Shown[6]);
		Assert.True(account.KnowsRecipe(0));
	}

	[Fact]
	public void TheAssociationAndItsLaboratoryGoBackWhereTheyOpenedAndTheResearchBookTabShowsItsRecipes()
	{
		Account(220003, "Alice");

		// UIToggle[1] is the laboratory's second tab (the scene's first live toggles are the laboratory's two)
		StartRun.Result run = Run(220003, 60,
			"AdventurerLobbyPage.OnClickOpenPage", "wait 3", "show LobbyPage.gameObject", "tap AdventurerLobbyPage[0].laboratoryButton", "wait 2",
			"AttendManager.OnClickExitButton", "ResourceMenu.OnClickBackButton", "wait 1", "show LaboratoryPage.gameObject", "show AdventurerLobbyPage.gameObject",
			"ResourceMenu.OnClickBackButton", "wait 1", "show AdventurerLobbyPage.gameObject", "show LobbyPage.gameObject",
			"AdventurerLobbyPage.OnClickOpenPage", "wait 2", "tap AdventurerLobbyPage[0].laboratoryButton", "wait 2",
			"tap UIToggle[1]", "wait 1", "show LaboratoryTabPage.gameObject", "show ResearchBookTabPage.tableRankE",
			"show ResearchBookTabPage.tableRankSS", "tap ResearchBookTabPage.enchantingTabButton", "show ResearchBookTabPage.blackSmithTabButton",
			"tap RecipeSlot[4].eventButton", "wait 1", "show ResearchBookPopup.gameObject", "show ResearchBookPopup.randomOptionLabel.0.gameObject",
			"ResearchBookPopup.OnClickCombineFomulaButton", "wait 1", "show ResearchBookPopup.gameObject", "show ItemCombineListPage.gameObject");

		// the association lobby opens in the lobby's place; the laboratory's back returns to it, and its back to the
		// lobby (the login's attendance popup, on the lobby's popup stack, is closed first)
		Assert.StartsWith("LobbyPage (hidden", run.Shown[0]);
		Assert.StartsWith("LaboratoryPage (hidden", run.Shown[1]);
		Assert.StartsWith("AdventurerLobbyPage (shown", run.Shown[2]);
		Assert.StartsWith("AdventurerLobbyPage (hidden", run.Shown[3]);
		Assert.StartsWith("LobbyPage (shown", run.Shown[4]);
		Assert.StartsWith("LaboratoryTabPage (hidden", run.Shown[5]);
		Assert.StartsWith("tableRankE (shown, 3 children)", run.Shown[6]);
		Assert.StartsWith("tableRankSS (shown, 1 children)", run.Shown[7]);
		Assert.Equal("False", run.Shown[8]);
		// an icon opens the book's popup (nothing in the first commit fills the book or hands the popup a recipe, so
		// it shows no item: no option row); its combine button hides it and opens the item combine page
		Assert.StartsWith("ResearchBookPopup (shown", run.Shown[9]);
		Assert.StartsWith("randomOptionLabel0 (hidden", run.Shown[10]);
		Assert.StartsWith("ResearchBookPopup (hidden", run.Shown[11]);
		Assert.StartsWith("ItemCombinePage (shown", run.Shown[12]);
	}

	static readonly string[] Picks =
	{
		"HeroListSort.OnSortingByDefault", "wait 1",
		"tap HeroSlot[6].eventButton", "wait 1", "tap HeroSlot[7].eventButton", "wait 1", "tap HeroSlot[8].eventButton", "wait 2",
		"RaidReadyPage.OnClickReadyButton",
	};

	[Fact]
	public void ARaidRoomIsJoinedBothPickGetReadyPlayTheRaidToItsResultAndLeaveIt()
	{
		ServerAccount alice = Account(220011, "Alice");
		Account(220012, "Bob");
		StartRun.Result[] runs = StartRun.Together(
			Settings(220011, 900, new[] { "RaidPage.OnClickOpenPage", "wait 2", "show RaidPage.monsterSprite", "RaidPage.OnClickCreateButton", "wait 2",
				"HeroListSort.OnSortingByDefault", "wait 1", "tap HeroSlot[6].eventButton", "wait 1", "tap HeroSlot[6].eventButton", "wait 250", "show RaidManager.UserCount" }
				.Concat(Picks).Concat(new[] { "wait 60", "show RaidManager.raidHeroList", "show RaidManager.MasterReady", "show RaidManager.MemberReady", "show RaidReadyPage.startButton",
					"RaidReadyPage.OnClickStartButton", "wait 30", "UIAutoModeButton.OnClickChangeButtonState", "wait 150",
					"show BattleController.isVictory", "show BattleUI.raidWinPopup.gameObject",
					"wait 5", "show BattleUI.menuButtonsGroup.menuButtons", "show ContentsManager.openContents", "BattleUI.OnClickRaid", "wait 20",
					"show RaidPage.gameObject", "ResourceMenu.OnClickBackButton", "wait 2", "show LobbyPage.gameObject" }).ToArray()),
			Settings(220012, 900, new[] { "wait 100", "RaidPage.OnClickOpenPage", "wait 2", "RaidPage.OnClickFindRoomButton",
				"RaidPopup.roomNumberInput = " + (1000 + alice.Uid % 9000), "RaidPopup.OnConfirmButton", "wait 3" }.Concat(Picks)
				.Concat(new[] { "wait 340", "UIAutoModeButton.OnClickChangeButtonState", "wait 150", "show BattleController.isVictory",
					"wait 5", "BattleUI.OnClickRaid", "wait 20", "show RaidPage.gameObject" }).ToArray()));
		StartRun.Result leader = Checked(runs[0]);
		Checked(runs[1]);

		// The waits leave room for the two logins to end some seconds apart. The leader's second tap on a picked hero
		// in the list unpicks it. Each side holds its own heroes by key and the other's by hero (101, 102, 103); both
		// are ready, so the leader's start button shows. Its start takes both to the raid battle, played on auto to the
		// boss's end.
		Assert.Contains("-> SM_REP_RAID_PICK_HERO UNPICK_HERO hero 101 of team 0", serverLog.ToString());
		Assert.Equal(new[] { "Raid_Monster_001 (UnityEngine.Texture2D)", "2" }, leader.Shown.Take(2).ToArray());
		Assert.EndsWith("; 3: 101; 102; 103; 3: 0; 0; 0", leader.Shown[2]);
		Assert.Equal(new[] { "True", "True" }, leader.Shown.Skip(3).Take(2).ToArray());
		Assert.StartsWith("startButton (shown", leader.Shown[5]);
		Assert.Equal("True", leader.Shown[6]);
		Assert.StartsWith("Popup_RaidResult(Clone) (shown", leader.Shown[7]);
		// The result's menu shows its statistics and raid buttons (a raid's result has no lobby button shown). A raid
		// reports stage 0 cleared, which opens no content (Contents_Open), so the raid button takes each member to
		// the raid page in the lobby, and its back to the lobby.
		Assert.Contains("ToLobby (hidden", leader.Shown[8]);
		Assert.Contains("RaidWaitRoom (shown", leader.Shown[8]);
		Assert.Equal("{type=CONTENTS_INIT, id=0, isReserve=False, eventScene=}", leader.Shown[9]);
		Assert.StartsWith("RaidPage (shown", leader.Shown[10]);
		Assert.StartsWith("LobbyPage (shown", leader.Shown[11]);
		Assert.Equal("True", runs[1].Shown[0]);
		Assert.StartsWith("RaidPage (shown", runs[1].Shown[1]);
		// every hero's turn found its skill (the game reports a turn without one through Bugsnag)
		Assert.DoesNotContain("Skill is null", leader.Log + runs[1].Log);
	}

	[Fact]
	public void AMemberWhoOnlyPickedIsNotShownReadyToTheReadyLeaderAndSeesTheLeadersPicksStarRank()
	{
		ServerAccount alice = Account(220013, "Alice");
		Account(220014, "Bob");
		string[] picks = Picks.Take(Picks.Length - 1).ToArray();
		StartRun.Result[] runs = StartRun.Together(
			Settings(220013, 300, new[] { "RaidPage.OnClickOpenPage", "wait 2", "RaidPage.OnClickCreateButton", "wait 2" }.Concat(picks)
				.Concat(new[] { "wait 200", "RaidReadyPage.OnClickReadyButton", "wait 5", "show RaidManager.MasterReady", "show RaidManager.MemberReady",
					"show RaidReadyPage.memberReadyCompleteLabel", "show RaidReadyPage.memberSelectingLabel" }).ToArray()),
			Settings(220014, 300, new[] { "wait 100", "RaidPage.OnClickOpenPage", "wait 2", "RaidPage.OnClickFindRoomButton",
				"RaidPopup.roomNumberInput = " + (1000 + alice.Uid % 9000), "RaidPopup.OnConfirmButton", "wait 3" }.Concat(picks)
				.Concat(new[] { "show RaidManager.otherPlayerPickHeroData.0.heroKey", "show RaidManager.otherPlayerPickHeroData.0.starRank",
					"show RaidManager.otherPlayerPickHeroData.0.level", "wait 200" }).ToArray()));
		StartRun.Result leader = Checked(runs[0]), member = Checked(runs[1]);

		// The leader picks before the member joins and gets ready after the member's three picks, with no ready of the
		// member's: the leader's page shows the member still picking, not ready.
		Assert.Equal(new[] { "True", "False" }, leader.Shown.Take(2).ToArray());
		Assert.StartsWith("memberReadyCompleteLabel (hidden", leader.Shown[2]);
		Assert.StartsWith("memberSelectingLabel (shown", leader.Shown[3]);
		// The member reads the leader's picks from the room's snapshot (hero, slot, star rank; it carries no level):
		// the first is the leader's hero at its star rank on the server's account.
		Assert.Equal("101", member.Shown[0]);
		OwnedHero first = alice.Heroes.First(h => h.TableId == 101);
		Assert.Equal(new[] { first.Star.ToString(), "0" }, member.Shown.Skip(1).Take(2).ToArray());
	}

	[Fact]
	public void TheRaidButtonOfABattlesResultOpensTheRaidPageInTheLobby()
	{
		ServerAccount account = Account(220031, "Alice");
		foreach (short stage in new short[] { 10101, 10103, 10201 })
			account.Stages[stage] = 3;
		account.Level = 6;	// a level that opens no content, so the result's buttons go where they say

		StartRun.Result run = Run(220031, 300,
			"AdventurePage.OnClickOpenPage", "wait 2", "ChapterPage.OnClickOpenPage", "wait 2",
			"NewStageNode[1].OnClick", "wait 1", "StageInfoPopup.OnClickReadyButton", "wait 1",
			"BattleReadyPage.OnBattleStart", "wait 1", "FriendAccompanyPopup.OnBattleStart", "wait 1", "PopupDialog.OnClick2ndButton",
			"wait 14", "UIAutoModeButton.OnClickChangeButtonState", "wait 60", "show BattleController.isVictory",
			"UIBattleResultPVE.OnClickTouchToScreen", "wait 8", "BattleUI.OnClickRaid", "wait 20", "show RaidPage.gameObject",
			"RaidPage.OnTab2ndMonsterButton", "wait 2", "show RaidPage.monsterNameLabel", "show RaidPage.raidStoryLabel",
			"ResourceMenu.OnClickBackButton", "wait 2", "RaidPage.OnClickOpenPage", "wait 2", "show RaidPage.monsterSprite");

		Assert.Equal("True", run.Shown[0]);
		Assert.StartsWith("RaidPage (shown", run.Shown[1]);
		// the second boss's tab shows its own name and story; the page opened again is back on the first boss and its picture
		Assert.Equal(new[] { "Tide Slime", "A giant slime has flooded the Tidal Grotto. Team up with an ally and bring it down.",
			"Raid_Monster_001 (UnityEngine.Texture2D)" }, run.Shown.Skip(2).ToArray());
	}

	[Fact]
	public void ARaidInvitationReachesTheFriendWhoseAcceptJoinsTheRoom()
	{
		ServerAccount alice = Account(220021, "Alice"), bob = Account(220022, "Bob");
		alice.Friends.Clear();
		alice.Friends.Add(new FriendEntry { Uid = bob.Uid, Vid = bob.Vid, Nickname = "Bob", Online = 1 });
		StartRun.Result[] runs = StartRun.Together(
			Settings(220021, 240, "RaidPage.OnClickOpenPage", "wait 2", "RaidPage.OnClickCreateButton", "wait 2",
				"RaidReadyPage.OnClickInviteButton", "wait 1", "InviteListItem[0].OnClickInviteButton", "wait 60", "show RaidManager.UserCount", "show RaidReadyPage.roomNumberLabel"),
			Settings(220022, 240, "wait 30", "tap LobbyPage.raidMailButton", "wait 1", "show RaidInviteMailPopup.countLabel",
				"show RaidMailListItem[0].messageLabel", "RaidMailListItem[0].OnClickEnter", "wait 3", "show RaidManager.UserCount", "show RaidReadyPage.gameObject", "wait 40",
				"ResourceMenu.OnClickBackButton", "PopupDialog.OnClick2ndButton", "wait 2", "show RaidPage.gameObject"));
		Checked(runs[0]);
		Checked(runs[1]);

		Assert.Equal("2", runs[0].Shown[0]);
		// the mail names the room that the invitation carries
		Assert.Equal("Alice invited you to raid room " + runs[0].Shown[1].Replace("Room ", "") + ".", runs[1].Shown[1]);
		Assert.Equal(new[] { "1/1", "2" }, new[] { runs[1].Shown[0], runs[1].Shown[2] });
		Assert.StartsWith("RaidReadyPage (shown", runs[1].Shown[3]);
		// the friend's back, confirmed, leaves the room for the raid page
		Assert.StartsWith("RaidPage (shown", runs[1].Shown[4]);
	}
}
