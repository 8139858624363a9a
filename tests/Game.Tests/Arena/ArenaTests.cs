using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

// The arena from the lobby through Player's input lines, against the stand-in server in this process:
// the mode select page, the ranking battle page and what it opens (see StartRun).
[Collection("Engine")]
public class ArenaTests : ServerRunTest
{
	readonly int searchMs = ArenaHandlers.SearchMs, lastChangeMs = ArenaHandlers.LastChangeMs, opponentMs = ArenaHandlers.OpponentTurnMs, turnMs = ArenaHandlers.PvpTurnMs;

	internal static readonly string[] ToRankingBattle = { "ArenaModeSelectPage.OnClickOpenPage", "wait 1", "ArenaRankingBattlePage.OnClickOpenPage", "wait 2" };
	// A match found and drafted: the first two picks, the opponent's three, the last three (HeroSlot 11.. are the
	// list's rows, heroes 101..106), the opponent's two and the last change; then the battle.
	internal static readonly string[] Drafted =
	{
		"ArenaRankingBattlePage.OnClickStartMatchingButton", "wait 5",
		"tap HeroSlot[11].eventButton", "ArenaHeroSelectPage.OnClickConfirmButton", "wait 1",
		"tap HeroSlot[12].eventButton", "ArenaHeroSelectPage.OnClickConfirmButton", "wait 3",
		"tap HeroSlot[14].eventButton", "ArenaHeroSelectPage.OnClickConfirmButton", "wait 1",
		"tap HeroSlot[15].eventButton", "ArenaHeroSelectPage.OnClickConfirmButton", "wait 1",
		"tap HeroSlot[16].eventButton", "ArenaHeroSelectPage.OnClickConfirmButton", "wait 25",
		"show BattleController.Phase",
	};

	public ArenaTests()
	{
		// the server's waits in real time, the game's ten times as fast (StartRun)
		ArenaHandlers.SearchMs = 300;
		ArenaHandlers.LastChangeMs = 1100;
		ArenaHandlers.OpponentTurnMs = 300;
		ArenaHandlers.PvpTurnMs = 200;
	}

	public override void Dispose()
	{
		base.Dispose();
		ArenaHandlers.SearchMs = searchMs;
		ArenaHandlers.LastChangeMs = lastChangeMs;
		ArenaHandlers.OpponentTurnMs = opponentMs;
		ArenaHandlers.PvpTurnMs = turnMs;
	}

	ServerAccount Account(long vid)
	{
		return Account(vid, "Duelist");
	}

	StartRun.Result Run(long vid, params string[] lines)
	{
		return RunFromLobby(vid, ToRankingBattle.Concat(lines).ToArray());
	}

	StartRun.Result RunFromLobby(long vid, params string[] lines)
	{
		StartRun.Result run = StartRun.Go(Settings(vid, 240, lines));
		Assert.True(run.Exceptions.Count == 0, string.Join("\n", run.Exceptions) + "\n" + run.Log);
		return run;
	}

	[Fact]
	public void MatchingWaitsForAnOpponentAndItsCancelStopsTheSearch()
	{
		Account(710001);
		StartRun.Result run = Run(710001,
			"ArenaRankingBattlePage.OnClickStartMatchingButton", "wait 1",
			"show PopupDialog.defaultLayout.description",
			"PopupDialog.OnClick1stButton", "wait 5",
			"show ArenaHeroSelectPage.gameObject",
			"ArenaRankingBattlePage.OnClickStartMatchingButton", "wait 8",
			"show ArenaHeroSelectPage.gameObject", "show ArenaHeroSelectPage.otherPlayerName");

		// The search is shown with its cancel; the cancelled search finds nobody, the next one finds Piper.
		Assert.Equal("Looking for an opponent...", run.Shown[0]);
		Assert.StartsWith("ArenaHeroSelectPage (hidden", run.Shown[1]);
		Assert.StartsWith("ArenaHeroSelectPage (shown", run.Shown[2]);
		Assert.Equal("Piper", run.Shown[3]);
		string log = serverLog.ToString();
		Assert.Contains("-> S2C_PVP_MACTHING_CANCEL ok", log);
		Assert.Equal(1, log.Split('\n').Count(l => l.Contains("-> S2C_PVP_MACTHING found")));
	}

	[Fact]
	public void MatchingWithFewerHeroesThanADraftIsRefusedWithoutASearch()
	{
		ServerAccount account = Account(710006);
		account.Heroes.RemoveRange(4, account.Heroes.Count - 4);
		StartRun.Result run = Run(710006, "ArenaRankingBattlePage.OnClickStartMatchingButton", "wait 5",
			"show PopupDialog.defaultLayout.description", "show ArenaHeroSelectPage.gameObject");

		Assert.Equal("Not enough heroes to start a match.", run.Shown[0]);
		Assert.StartsWith("ArenaHeroSelectPage (hidden", run.Shown[1]);
		Assert.Contains("-> S2C_PVP_MACTHING 4 heroes: MSG_PVP_MATCHING_HERO_LACK", serverLog.ToString());
		Assert.DoesNotContain("searching", serverLog.ToString());
	}

	[Fact]
	public void TheRankingPopupListsTheLeagueInScoreOrder()
	{
		ServerAccount account = Account(710002);
		account.Social.ArenaScore = 150;
		StartRun.Result run = Run(710002,
			"ArenaRankingBattlePage.OnClickRanking", "wait 2",
			"show ArenaRankingListItem[0].nameLabel", "show ArenaRankingListItem[0].scoreLabel",
			"show ArenaRankingListItem[1].nameLabel", "show ArenaRankingListItem[1].rankLabel");

		Assert.Equal(new[] { "Duelist", "150", "Piper", "2" }, run.Shown);
	}

	[Fact]
	public void TheSeasonRewardOfTheTierIsPaidOnce()
	{
		ServerAccount account = Account(710003);
		account.Social.ArenaScore = 250;
		int gold = account.Gold, free = account.FreeGarnet;
		StartRun.Result run = Run(710003,
			"ArenaRankingBattlePage.OnClickReceiveReward", "wait 2",
			"show PopupDialog.defaultLayout.description", "PopupDialog.OnClick1stButton",
			"ArenaRankingBattlePage.OnClickReceiveReward", "wait 2",
			"show PopupDialog.defaultLayout.description");

		// Silver: NormalReward1 gold and NormalReward3 free garnets, once.
		Assert.Equal(new[] { "Weekly reward 20, 1", "You have already received this reward." }, run.Shown);
		Assert.Equal(gold + 20, account.Gold);
		Assert.Equal(free + 1, account.FreeGarnet);
	}

	[Fact]
	public void MyInfoAndBattleHistoryOpenedFirstShowTheServersSeasonOnTheirTabs()
	{
		ServerAccount account = Account(710005);
		account.Social.ArenaScore = 180;
		ArenaHandlers.State(account).Records.Add(new ArenaMatchRecord { Won = true, Score = 180, Delta = 20, OpponentUid = 990001, OpponentName = "Rival", OpponentScore = 170 });
		StartRun.Result run = RunFromLobby(710005,
			"ArenaModeSelectPage.OnClickOpenPage", "wait 1", "ArenaModeSelectPage.OnClickMyInfo", "wait 2",
			"show ArenaMyInfoTabPage.winLoseLabel", "show ArenaMyInfoTabPage.scoreLabel", "show ArenaInfoPage.ArenaRecordTabPage.gameObject",
			"ArenaInfoPage.OnClickClosePage", "ArenaModeSelectPage.OnClickBattleHistory", "wait 2",
			"show ArenaInfoPage.ArenaMyInfoTabPage.gameObject", "show ArenaInfoPage.ArenaRecordTabPage.gameObject",
			"show ArenaRecordListItem[0].nameLabel");

		// Opened before the ranking battle page, each asks the server for its data (190, 198).
		Assert.Equal("4 W 3 L", run.Shown[0]);
		Assert.Equal("180", run.Shown[1]);
		Assert.StartsWith("ArenaRecordTabPage (hidden", run.Shown[2]);
		Assert.StartsWith("ArenaMyInfoTabPage (hidden", run.Shown[3]);
		Assert.StartsWith("ArenaRecordTabPage (shown", run.Shown[4]);
		Assert.Equal("Rival", run.Shown[5]);
	}

	[Fact]
	public void TheDraftShowsTheOpponentsPicksAndRefusesItsHeroes()
	{
		ServerAccount account = Account(710008);
		account.Social.ArenaMatches = 1;	// the opponent picks first in every other match
		StartRun.Result run = Run(710008,
			"ArenaRankingBattlePage.OnClickStartMatchingButton", "wait 5", "show HeroSlot[5].uniqueID",
			"tap HeroSlot[11].eventButton", "ArenaHeroSelectPage.OnClickConfirmButton", "wait 1",
			"tap HeroSlot[12].eventButton", "ArenaHeroSelectPage.OnClickConfirmButton", "wait 1",
			"tap HeroSlot[13].eventButton", "ArenaHeroSelectPage.OnClickConfirmButton", "wait 3",
			"show HeroSlot[9].uniqueID", "show HeroSlot[14].checkedTypeSprite.spriteName",
			"tap HeroSlot[14].eventButton", "show ArenaHeroSelectPage.selectedHeroKey",
			"tap HeroSlot[15].eventButton", "ArenaHeroSelectPage.OnClickConfirmButton", "wait 1",
			"tap HeroSlot[16].eventButton", "ArenaHeroSelectPage.OnClickConfirmButton", "wait 1",
			"show ArenaHeroSelectPage.SelectPhase");

		// The opponent's grid (HeroSlot 5..9) shows its picks: first 107 (a hero the account lacks), last 104. The
		// list's 104 is then locked in the opponent's colour (blue: the player is red) and its tap selects nothing;
		// the player's team is drafted without it.
		Assert.Equal(new[] { "107", "104", "Lobby_icon_lock_1", "0", "LastChange" }, run.Shown);
		Assert.Equal(new short[] { 101, 102, 103, 105, 106 }, account.Social.ArenaPicks.Keys);
	}

	[Fact]
	public void AMatchFromThePickToItsGiveUpCountsInTheRecordAndTheStatistics()
	{
		ServerAccount account = Account(710004);
		account.Social.ArenaPicks[103] = 2;	// drafted in two earlier matches
		int coins = account.ArenaCoin;
		StartRun.Result run = Run(710004, Drafted.Concat(new[] {
			"BattleUI.OnClickPauseButton", "wait 1", "UIPvpGiveUpWindow.ClickRightButton", "wait 8",
			"show UIBattleResultPVP.score", "show UIBattleResultPVP.addScore", "show UIBattleResultPVP.infoWindow",
			"BattleUI.OnClickArenaMain", "wait 10",
			"show ArenaRankingBattlePage.winLoseLabel",
			"ArenaRankingBattlePage.OnClickRanking", "wait 2", "ArenaRankingPopup.OnClickArenaRecordTab", "wait 2",
			"show ArenaRecordListItem[0].nameLabel", "show ArenaRecordListItem[0].deltaScoreLabel", "ArenaRankingPopup.Hide",
			"ArenaRankingBattlePage.OnClickHeroStastics", "wait 2",
			"show ArenaFavoriteHeroPopup.nameLabel.0", "show ArenaFavoriteHeroPopup.recordLabel.0", "show ArenaFavoriteHeroPopup.recordLabel.4" }).ToArray());

		// The battle, given up: a loss of 10 points, in the season record, the records and the heroes' results, the
		// most drafted first (103, in its two earlier matches). The result's score and its change are in its info
		// window, shown on the defeat too.
		Assert.Equal(new[] { "Battle", "140", "- 10" }, run.Shown.Take(3));
		Assert.StartsWith("infoWindow (shown", run.Shown[3]);
		Assert.Equal(new[] { "4 W 4 L", "Piper", "(-10)", "Sylva", "0 W 2 L", "0 W 1 L" }, run.Shown.Skip(4));
		Assert.Contains("-> S2C_PVP_PLAY_READY ok", serverLog.ToString());
		Assert.Contains("-> ACK.PVP_END lost (PVP_RESULT_GIVE_UP)", serverLog.ToString());
		Assert.Equal(coins + 5, account.ArenaCoin);
	}

	[Fact]
	public void ABattlePlayedToItsEndByTheServersLoopIsWonAndScored()
	{
		ServerAccount account = Account(710007);
		foreach (OwnedHero hero in account.Heroes)
			hero.Level = 100;	// each hit takes an opponent's hero
		StartRun.Result run = Run(710007, Drafted.Concat(new[] { "wait 100", "show UIBattleResultPVP.addScore",
			"BattleUI.OnClickArenaMain", "wait 10", "show ArenaRankingBattlePage.winLoseLabel" }).ToArray());

		// The player's units, out of time, are played by the server; the opponent's act as its player would.
		Assert.Equal(new[] { "+ 20", "5 W 3 L" }, run.Shown.Skip(1).ToArray());	// (the draft's phase line may find the short battle over)
		Assert.Contains("-> S2C_PVP_TURN_TIME_OVER", serverLog.ToString());
		Assert.Contains("-> ACK.PVP_END won (PVP_RESULT_CLEAR), score 170 (20), 10 arena coins", serverLog.ToString());
	}
}
