using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

// The arena from the lobby through Player's input lines, against the stand-in server in this process:
// the mode select page, the ranking battle page and what it opens (see StartRun).
[Collection("Engine")]
public class ArenaTests : IDisposable
{
	readonly StandInServer server;
	readonly StringWriter serverLog = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly string data = StandInServer.FindData(null);
	readonly string home = Path.Combine(Path.GetTempPath(), "arena-tests-" + Guid.NewGuid().ToString("N"));
	readonly int searchMs = ArenaHandlers.SearchMs;

	static readonly string[] ToRankingBattle = { "ArenaModeSelectPage.OnClickOpenPage", "wait 1", "ArenaRankingBattlePage.OnClickOpenPage", "wait 2" };

	public ArenaTests()
	{
		Console.SetOut(TextWriter.Synchronized(serverLog));
		Wire.Logging = true;
		ArenaHandlers.SearchMs = 300;
		server = new StandInServer(data, 0, 0);
		server.Start();
	}

	public void Dispose()
	{
		server.Stop();
		ArenaHandlers.SearchMs = searchMs;
		Wire.Logging = false;
		Console.SetOut(console);
		try { Directory.Delete(home, true); } catch (IOException) { }
	}

	ServerAccount Account(long vid)
	{
		bool created;
		ServerAccount account = server.Game.Accounts.Get(vid, out created);
		account.Nickname = "Duelist";
		return account;
	}

	StartRun.Result Run(long vid, params string[] lines)
	{
		StartRun.Result run = StartRun.Go(new StartRun.Settings
		{
			Server = "127.0.0.1:" + server.Game.Port, Web = "127.0.0.1:" + server.Web.Port, Data = data, Home = home,
			Vid = vid, Seconds = 60, LobbyLines = ToRankingBattle.Concat(lines).ToArray(),
		});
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
		Assert.Equal("msg_FindingMatchingUser", run.Shown[0]);
		Assert.StartsWith("ArenaHeroSelectPage (hidden", run.Shown[1]);
		Assert.StartsWith("ArenaHeroSelectPage (shown", run.Shown[2]);
		Assert.Equal("Piper", run.Shown[3]);
		string log = serverLog.ToString();
		Assert.Contains("-> S2C_PVP_MACTHING_CANCEL ok", log);
		Assert.Equal(1, log.Split('\n').Count(l => l.Contains("-> S2C_PVP_MACTHING found")));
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
		Assert.Equal(new[] { "Weekly reward 20, 1", "MSG_ALREADY_RECEIVED" }, run.Shown);
		Assert.Equal(gold + 20, account.Gold);
		Assert.Equal(free + 1, account.FreeGarnet);
	}
}
