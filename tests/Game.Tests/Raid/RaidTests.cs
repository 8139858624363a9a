using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

// The raid, the adventurer association's laboratory and the decomposition page, each from the start
// (StartRun) through Player's input lines, against the stand-in server in this process.
[Collection("Engine")]
public class RaidTests : IDisposable
{
	readonly StandInServer server;
	readonly StringWriter serverLog = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly string data = StandInServer.FindData(null);
	readonly string home = Path.Combine(Path.GetTempPath(), "raid-tests-" + Guid.NewGuid().ToString("N"));

	public RaidTests()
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

	ServerAccount Account(long vid, string name)
	{
		bool created;
		ServerAccount account = server.Game.Accounts.Get(vid, out created);
		account.Nickname = name;
		return account;
	}

	StartRun.Result Run(long vid, int seconds, params string[] lines)
	{
		bool cleared;
		server.Game.Accounts.Get(vid, out cleared).Stages[10102] = 2;	// a cleared stage: the login goes past a new account's tutorial
		StartRun.Result run = StartRun.Go(new StartRun.Settings
		{
			Server = "127.0.0.1:" + server.Game.Port, Web = "127.0.0.1:" + server.Web.Port, Data = data,
			Home = Path.Combine(home, vid.ToString()), Vid = vid, Seconds = seconds, LobbyLines = lines,
		});
		Assert.True(run.InLobby || run.Shown.Count > 0, "the lobby did not come up:\n" + run.Log);
		Assert.True(run.Exceptions.Count == 0, string.Join("\n", run.Exceptions) + "\n" + run.Log);
		return run;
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
			"show DecompositionPopup.gameObject", "show ItemDataManager.displayEles_");

		Assert.StartsWith("2: ", run.Shown[1]);
		Assert.StartsWith("DecompositionPopup (shown", run.Shown[2]);
		Assert.Equal((int.Parse(run.Shown[0]) - 2).ToString(), run.Shown[3].Split(':')[0]);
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
				"ResourceMenu.OnClickBackButton", "wait 1",
				"ResearchListItem[0].OnCompleteClick", "wait 2",
				"show ResearchCompletePopup.gameObject", "show ResearchListItem[0].state");
		}
		finally
		{
			ItemHandlers.ResearchTime = TimeSpan.FromHours(1);
		}

		Assert.Equal(new[] { "msg_RESEARCH_EMPTY_HERO_SLOT", "4" }, run.Shown.Take(2).ToArray());
		Assert.StartsWith("ResearchCompletePopup (shown", run.Shown[2]);
		Assert.Equal("SLOT_USABLE", run.Shown[3]);
		Assert.Contains("-> SM_REP_ADVENTURE_LABORATORY_COMPLETE learnt", serverLog.ToString());
	}
}
