using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

// The store, gacha, mail, friends and chat jobs from Player's own start (see StartRun): the user's input
// lines in the lobby, the stand-in server in this process, the results read back with `show` lines. Two
// users are two runs at once, each with its own vid and device.
[Collection("Engine")]
public class SocialRunTests : ServerRunTest
{
	StartRun.Settings Settings(long vid, string nickname, string[] lines)
	{
		StartRun.Settings settings = Settings(vid, 180, lines);
		settings.Home = Path.Combine(home, vid.ToString());
		settings.Nickname = nickname;
		return settings;
	}

	static StartRun.Result Checked(StartRun.Result run)
	{
		Assert.True(run.InLobby, "the lobby did not come up:\n" + run.Log);
		Assert.True(run.Exceptions.Count == 0, string.Join("\n", run.Exceptions) + "\n" + run.Log);
		return run;
	}

	StartRun.Result Run(long vid, string nickname, params string[] lines)
	{
		return Checked(StartRun.Go(Settings(vid, nickname, lines)));
	}

	/// <summary>Two users at once.</summary>
	StartRun.Result[] RunTwo(long vid1, string name1, string[] lines1, long vid2, string name2, string[] lines2)
	{
		return StartRun.Together(Settings(vid1, name1, lines1), Settings(vid2, name2, lines2)).Select(Checked).ToArray();
	}

	[Fact]
	public void TheTenSummonShowsElevenBooksThatOpenToTheNewHeroes()
	{
		bool created;
		ServerAccount account = server.Game.Accounts.Get(610001, out created);
		int heroes = account.Heroes.Count;
		StartRun.Result run = Run(610001, "Summoner",
			"GachaPage.OnClickOpenPageGarnet",
			"wait 2",
			"GachaPage.OnClickBuyTenGarnetButton",
			"wait 1",
			"show HeroGachaBuyPage._confirmButtonLabel",
			"HeroGachaBuyPage.OnClickConfirm",
			"wait 8",
			"show HeroGachaConfirm._heroMiniInfo",
			"show HeroGachaItem[0]._button",
			"HeroGachaItem[0].OnClickBook",
			"wait 0.03",
			"HeroGachaConfirm.OnAutoOpen",
			"wait 4",
			"show HeroGachaConfirm._buttonGroup",
			"show HeroGachaConfirm._openCallBackCount");

		Assert.Equal(heroes + 11, account.Heroes.Count);
		// The confirm button's price (Gacha_Store row 3: 270 garnets), the eleven books of the summon shown, and once
		// they have opened, the confirm's buttons. A book tapped just before the auto-open, its effect still loading,
		// is opened once: one open a book.
		Assert.Equal("Buy (270)", run.Shown[0]);
		Assert.StartsWith("11: ", run.Shown[1]);
		Assert.Equal(11, run.Shown[1].Split(';').Count(b => b.Contains("(shown")));
		Assert.StartsWith("_button (shown", run.Shown[2]);
		Assert.StartsWith("_buttonGroup (shown", run.Shown[3]);
		Assert.Equal("11", run.Shown[4]);
	}

	[Fact]
	public void TheFreeSummonIsTakenOnceAndEachRevealEndsOnTheGachaPage()
	{
		bool created;
		ServerAccount account = server.Game.Accounts.Get(610009, out created);
		int heroes = account.Heroes.Count, garnet = account.Garnet + account.FreeGarnet;
		string[] reveal = { "HeroGachaBuyPage.OnClickConfirm", "wait 8", "show HeroViewPopup._endButton", "show HeroViewPopup._oneMoreButton" };
		StartRun.Result run = Run(610009, "Summoner", new[] { "AttendManager.OnClickExitButton",
			"GachaPage.OnClickOpenPageGarnet", "wait 2", "show GachaPage._garnetFreeBtn", "GachaPage.OnClickBuyFreeGarnetButton", "wait 1",
			"HeroGachaBuyPage.OnClickConfirm", "wait 8", "show HeroViewPopup._heroName", "show HeroViewPopup._endButton", "show HeroViewPopup._oneMoreButton",
			"HeroGachaBuyPage.OnClose", "wait 2", "show GachaPage", "show ResourceMenu.defaultGoodGroups_",
			"show GachaPage._garnetFreeBtn", "show GachaPage._garnetOneBtn", "show GachaPage._garnetFreeTimeLabel",
			"GachaPage.OnClickBuyOneGarnetButton", "wait 1" }.Concat(reveal).Concat(new[] { "HeroGachaBuyPage.OnReBuy", "wait 1" }).Concat(reveal).ToArray());

		// The free summon and two paid ones (Gacha_Store row 2: 30 garnets); their three heroes have three or four
		// stars, so two of the reveals show the same star rank.
		Assert.Equal(heroes + 3, account.Heroes.Count);
		Assert.Equal(garnet - 60, account.Garnet + account.FreeGarnet);
		// Free before; the reveal names the new hero (its English name) and offers its end, not one more of a free summon;
		// the end lands on the gacha page with its resource bar, which offers the paid summon and counts down to the
		// next free one. Each paid reveal ends with its end and one-more buttons.
		Assert.StartsWith("_garnetFreeBtn (shown", run.Shown[0]);
		Assert.Equal(File.ReadLines(Path.Combine(data, "Localization.csv"))
			.First(l => l.StartsWith("HERO_NAME_" + account.Heroes[heroes].TableId + ",")).Split(',')[1], run.Shown[1]);
		Assert.StartsWith("_endButton (shown", run.Shown[2]);
		Assert.StartsWith("_oneMoreButton (hidden", run.Shown[3]);
		Assert.StartsWith("GachaPage (shown", run.Shown[4]);
		Assert.StartsWith("defaultGoodGroups_ (shown", run.Shown[5]);
		Assert.StartsWith("_garnetFreeBtn (hidden", run.Shown[6]);
		Assert.StartsWith("_garnetOneBtn (shown", run.Shown[7]);
		Assert.NotEqual("", run.Shown[8]);
		Assert.Equal(new[] { "_endButton (shown", "_oneMoreButton (shown", "_endButton (shown", "_oneMoreButton (shown" },
			run.Shown.Skip(9).Select(l => l.Substring(0, l.IndexOf(','))));
	}

	[Fact]
	public void AFreeSummonWhoseCoolTimeHasPassedHasNoTimeLeft()
	{
		bool created;
		ServerAccount account = server.Game.Accounts.Get(610014, out created);
		account.GachaGarnetCoolTime = 1;	// both free summons came due long before the server's time
		account.GachaFriendCoolTime = 1;
		StartRun.Result run = Run(610014, "Summoner", "AttendManager.OnClickExitButton",
			"GachaPage.OnClickOpenPageGarnet", "wait 2", "show GachaPage._garnetFreeTimeLabel", "show GachaPage._friendFreeTimeLabel",
			"wait 3", "show GachaPage._garnetFreeTimeLabel");

		// The gacha page counts down no time to either free summon, and a few seconds on still none: a cool time
		// already past is no time left, not days on end.
		Assert.Equal(new[] { "[FF0000]0h 0m 0s", "[FF0000]0h 0m 0s", "[FF0000]0h 0m 0s" }, run.Shown);
	}

	[Fact]
	public void ReceiveAllTakesTheCurrencyMailsAndTheHeroMailShowsItsHero()
	{
		ServerAccount account = Account(610002, "Postman");
		MailEntry pyra = account.Mails.Last();
		account.Mails.Add(new MailEntry { Key = account.NewKey(), Type = pyra.Type, Category = pyra.Category, ItemId = 106, Count = 1, Expire = pyra.Expire });
		StartRun.Result run = Run(610002, "Postman",
			"MailPage.OnClickOpenPage",
			"wait 2",
			"show MailManager._receivedMailCountText",
			"MailManager.AllReceive_MailItem_Click",
			"wait 2",
			"show MailManager._receivedMailCountText",
			"show MailPopupItemController[0]._MyItemText",
			"show MailPopupItemController[1]._MyItemText",
			"show AccountDataManager.gold",
			"MailReceivedPopup.OnClickConfirm",
			"show MailItemController[0]._MailDescriptionLabel",
			"MailItemController[0].OnClick_ReceiveThisItem",
			"wait 2",
			"show MailUnitModelManager.MyHeroName",
			"MailUnitModelManager.OnClick_Confirm",
			"wait 1",
			"MailItemController[0].OnClick_ReceiveThisItem",
			"wait 2",
			"show MailUnitModelManager.MyHeroName",
			"show MailUnitModelManager.Model_Object.UnitDisplay._toolType",
			"MailUnitModelManager.OnClick_Detail",
			"wait 1",
			"show HeroDetailPopup");

		// The starting account's gold and garnet mails and the day's attendance gold, and a second hero mail; the hero
		// mails stay.
		Assert.Equal(new[] { "5", "2" }, run.Shown.Take(2));
		// One card a currency, with the sum of its mails.
		Assert.Contains("2,000", run.Shown[2]);
		Assert.Contains("100", run.Shown[3]);
		Assert.Equal("32000", run.Shown[4]);
		// The hero mail left: its row names the hero, its count and its sender in the text's places; its receipt shows
		// the hero in the mail's viewer, whose detail button opens the hero's page.
		Assert.Equal("[00FFDF][Ardan][-] Received Pyra ([D22727FF]Fire[-]; grade 3). x1 from Ardan", run.Shown[5]);
		Assert.Equal("Pyra", run.Shown[6]);
		// The second hero's model, like the first, gets the viewer's spawn transform (its tool type 1).
		Assert.Equal(new[] { "Nerin", "1" }, run.Shown.Skip(7).Take(2));
		Assert.StartsWith("HeroDetailPopup (shown", run.Shown[9]);
	}

	[Fact]
	public void AHeroMailWithTheHeroInventoryFullIsRefusedWithoutBlockingTheMailbox()
	{
		ServerAccount account = Account(610015, "Postman");
		while (account.Heroes.Count < 40)	// Inven_Slot_Expansion row 1: 40 heroes
		{
			OwnedHero copy = account.Heroes[1].Clone();
			copy.Key = account.NewKey();
			copy.Leader = false;
			copy.WeaponKey = 0;
			copy.EquipKeys = new long[6];
			account.Heroes.Add(copy);
		}
		StartRun.Result run = Run(610015, "Postman", "MailPage.OnClickOpenPage", "wait 2", "MailManager.AllReceive_MailItem_Click", "wait 2",
			"MailReceivedPopup.OnClickConfirm", "MailItemController[0].OnClick_ReceiveThisItem", "wait 2", "show MailManager._receivedMailCountText",
			"show Main.waitIcon");

		// The hero mail stays, and the refusal leaves no wait icon over the mailbox.
		Assert.Equal("1", run.Shown[0]);
		Assert.StartsWith("WaitIcon(Clone) (hidden", run.Shown[1]);
	}

	[Fact]
	public void AFriendRequestIsAcceptedBetweenTwoUsersAndADeleteAndARejectReachTheOther()
	{
		string[] findBen = { "FriendsManager.OnClick_FriendAdd", "wait 1", "FriendsManager.AddFriend_InputField = Ben", "FriendsManager.InputSend", "wait 3" };
		StartRun.Result[] runs = RunTwo(
			610003, "Ann", new[] { "LobbyPage.OnOpenFriendPage FriendPage", "wait 3" }.Concat(findBen).Concat(new[]
			{
				"show FriendsUserInfoPopupManager.InfoNameText",
				"FriendsUserInfoPopupManager.OnClick_FriendRequest",
				"wait 100",
				"FriendsManager.RefreshCall",
				"wait 3",
				"show FriendManager.List_MyFriendList",
				"show FriendManager.List_MyFriendList.1.strUserNickName",
				"wait 30",
				"FriendsManager.RefreshCall",
				"wait 3",
				"show FriendManager.List_MyFriendList",
			}).Concat(findBen).Concat(new[]
			{
				"FriendsUserInfoPopupManager.OnClick_FriendRequest",
				"wait 3",
				"show FriendManager.List_MyRequestList",
				"wait 40",
				"FriendsManager.RefreshCall",
				"wait 3",
				"show FriendManager.List_MyRequestList",
				"show FriendManager.List_MyRequestList.0.strUserNickName",
			}).ToArray(),
			610004, "Ben", new[]
			{
				"wait 50",
				"LobbyPage.OnOpenFriendPage FriendPage",
				"wait 3",
				"FriendsManager.OnClick_ReceiveRequestList",
				"wait 2",
				"show FriendListItemController[3].NickName_Label",
				"FriendListItemController[3].OnClick_Accept",
				"wait 2",
				"show FriendsUserInfoPopupManager.InfoNameText",
				"FriendsUserInfoPopupManager.OnClick_FriendRequest",
				"wait 3",
				"show FriendManager.List_MyFriendList",
				"show FriendManager.List_MyFriendList.1.strUserNickName",
				"wait 60",
				"FriendsManager.OnClick_FriendsList",
				"wait 1",
				"FriendsManager.OnClick_DeleteFriend",
				"show FriendListItemController[3].NickName_Label",
				"FriendListItemController[3].OnClick_Delete",
				"PopupDialog.OnClick2ndButton",
				"wait 40",
				"FriendsManager.RefreshCall",
				"wait 3",
				"FriendsManager.OnClick_ReceiveRequestList",
				"wait 1",
				"show FriendManager.List_FriendReceiveRequestList",
				"FriendsManager.OnClick_FriendRequest_AllDelete",
				"PopupDialog.OnClick2ndButton",
				"wait 2",
				"show FriendManager.List_FriendReceiveRequestList",
			});
		// Ann found Ben and sent the request; Ben's received requests showed it, his popup accepted it, and
		// Ann's next refresh has Ben beside the starting account's friend.
		Assert.Equal(new[] { "Ben", "2: FriendManager+FriendStruct; FriendManager+FriendStruct", "Ben" }, runs[0].Shown.Take(3));
		Assert.Equal(new[] { "Ann", "Ann", "2: FriendManager+FriendStruct; FriendManager+FriendStruct", "Ann" }, runs[1].Shown.Take(4));
		// Ben then deleted Ann: her next refresh has only the starting account's friend. Her new request to Ben
		// (beside the starting account's sent one) came to Ben's received requests, whose delete-all refused it with
		// the starting account's two, and her next refresh has only the starting account's sent request.
		Assert.Equal("Ann", runs[1].Shown[4]);
		Assert.Equal(new[] { "1: FriendManager+FriendStruct", "2: FriendManager+FriendStruct; FriendManager+FriendStruct",
			"1: FriendManager+FriendStruct", "Lutist" }, runs[0].Shown.Skip(3));
		Assert.Equal(new[] { "3: FriendManager+FriendStruct; FriendManager+FriendStruct; FriendManager+FriendStruct", "0" }, runs[1].Shown.Skip(5));
		bool created;
		ServerAccount ann = server.Game.Accounts.Get(610003, out created), ben = server.Game.Accounts.Get(610004, out created);
		Assert.DoesNotContain(ann.Friends, f => f.Uid == ben.Uid);
		Assert.DoesNotContain(ben.Friends, f => f.Uid == ann.Uid);
		Assert.DoesNotContain(ann.SentRequests, f => f.Uid == ben.Uid);
		Assert.Empty(ben.ReceivedRequests);
	}

	[Fact]
	public void AChannelMessageAndAWhisperReachTheOtherUser()
	{
		StartRun.Result[] runs = RunTwo(
			610005, "Cleo", new[]
			{
				"ChatManager.Show",
				"wait 2",
				"ChatManager.TextInput hello",
				"wait 80",
				"ChatManager.OnWhisperTab",
				"wait 1",
				"show ChatManager._ChattingList1.textLabel",
			},
			610006, "Dan", new[]
			{
				"wait 40",
				"ChatManager.Show",
				"wait 2",
				"show ChatManager._ChattingList1.textLabel",
				"ChatManager.OnWhisperTab",
				"ChatManager._UIWhisperTargetInput = Cleo",
				"ChatManager.TextInput psst",
				"wait 2",
				"show ChatManager._ChattingList1.textLabel",
			});
		// Cleo's message on channel 1 is in Dan's channel list; Dan's whisper to Cleo is in her whisper list.
		Assert.Contains("Cleo[/url]: hello", runs[1].Shown[0]);
		Assert.Contains("Cleo[/url] : psst", runs[1].Shown[1]);
		Assert.Contains("Dan[/url] : psst", runs[0].Shown[0]);
	}

	[Fact]
	public void ARaidRoomsChatReachesItsOtherMember()
	{
		ServerAccount eve = Account(610011, "Eve");
		Account(610012, "Finn");
		StartRun.Result[] runs = RunTwo(
			610011, "Eve", new[]
			{
				"RaidPage.OnClickOpenPage", "wait 2", "RaidPage.OnClickCreateButton", "wait 20",
				"ChatManager.Show", "wait 1", "show ChatManager._RaidTab", "ChatManager.OnRaidTab",
				"ChatManager.TextInput ready", "wait 10", "show ChatManager._ChattingList1.textLabel",
			},
			610012, "Finn", new[]
			{
				"wait 5", "RaidPage.OnClickOpenPage", "wait 2", "RaidPage.OnClickFindRoomButton",
				"RaidPopup.roomNumberInput = " + (1000 + eve.Uid % 9000), "RaidPopup.OnConfirmButton", "wait 3",
				"ChatManager.Show", "wait 1", "ChatManager.OnRaidTab", "wait 15",
				"show ChatManager._ChattingList1.textLabel", "ChatManager.TextInput go",
			});
		// Eve's ready room chat shows its raid tab (the room's chat channel came with the join); her line reached
		// Finn's raid tab, and Finn's hers.
		Assert.StartsWith("_RaidTab (shown", runs[0].Shown[0]);
		Assert.Contains("Eve[/url] : ready", runs[1].Shown[0]);
		Assert.Contains("Finn[/url] : go", runs[0].Shown[1]);
	}

	[Fact]
	public void TheArenaBattlesChatOpensOnItsPvPTabAndItsLineReachesTheServer()
	{
		int searchMs = ArenaHandlers.SearchMs, lastChangeMs = ArenaHandlers.LastChangeMs;
		ArenaHandlers.SearchMs = 300;
		ArenaHandlers.LastChangeMs = 1100;
		try
		{
			// a match found and drafted (ArenaTests' lines, which show the battle's phase), then the battle's chat button
			StartRun.Result run = Run(610013, "Gwen", ArenaTests.ToRankingBattle.Concat(ArenaTests.Drafted).Concat(new[] {
				"BattleUIChatButtonEvent.OnTouch", "wait 1", "show ChatManager._PvPTab", "ChatManager.OnPvPTab",
				"ChatManager.TextInput gl", "wait 2", "show ChatManager._ChattingList1.textLabel" }).ToArray());
			// The match's chat channel came with the match: the window shows the PvP tab, the line is in its list and
			// the server took it on that channel.
			Assert.StartsWith("_PvPTab (shown", run.Shown[1]);
			Assert.Contains("Gwen[/url] : gl", run.Shown[2]);
			Assert.Contains("<- CM_CMD_RAID_CHAT room " + (10000 + Account(610013, "Gwen").Uid % 90000) + ": gl", serverLog.ToString());
			Assert.DoesNotContain("not in room", serverLog.ToString());
		}
		finally
		{
			ArenaHandlers.SearchMs = searchMs;
			ArenaHandlers.LastChangeMs = lastChangeMs;
		}
	}

	[Fact]
	public void ALimitedProductCountsItsBuyAndStageKeysStopAtTheMaximum()
	{
		StartRun.Result run = Run(610007, "Shopper",
			"LobbyPage.OnClickStoreButton NewStorePage",
			"wait 2",
			"show StoreItemController[2].ItemDescText",
			"StoreItemController[2].OnClick",
			"wait 1",
			"StorePopupController.OnClick_ConfirmButton",
			"wait 2",
			"show StoreItemController[2].ItemDescText",
			"show StoreItemController[2].MyLockState",
			"StorePageManager.OnTimePowderTab false",
			"wait 2",
			"StoreItemController[0].OnClick",
			"wait 1",
			"StorePopupController.OnClick_ConfirmButton",
			"wait 2",
			"show AccountDataManager.mandolin",
			"StoreItemController[0].OnClick",
			"wait 1",
			"show PopupDialog.defaultLayout.description");

		// The gold tab's daily pack (Store row 9) sells twice a day: one buy counts 1/2, and the day's cool time that
		// it starts locks the tile (the client locks a limited product while its cool time runs); the time powder's
		// ten keys fill the 35, and
		// another buy is refused with its sentence.
		Assert.Equal(new[] { "0/2", "1/2", "True", "35", "You already have the maximum number of stage keys." }, run.Shown);
		bool created;
		ServerAccount account = server.Game.Accounts.Get(610007, out created);
		Assert.Equal(1, account.Store.Single(e => e.Index == 9).BuyCount);
		Assert.Equal(35, account.Mandolin);
	}

	[Fact]
	public void AFriendlyDuelInvitationReachesTheFriendAndItsCancelClosesBothPopups()
	{
		bool created;
		ServerAccount eve = server.Game.Accounts.Get(610008, out created), finn = server.Game.Accounts.Get(610009, out created);
		eve.Nickname = "Eve";
		finn.Nickname = "Finn";
		eve.Friends = new List<FriendEntry> { new FriendEntry { Uid = finn.Uid, Vid = finn.Vid, Nickname = "Finn", Online = 1 } };
		finn.Friends = new List<FriendEntry> { new FriendEntry { Uid = eve.Uid, Vid = eve.Vid, Nickname = "Eve", Online = 1 } };

		// Finn looks at his screen every 3 seconds: the invitation's popup comes and goes without running out.
		string[] look = Enumerable.Range(0, 15).SelectMany(k => new[] { "wait 3", "show FriendPvPPopup" }).ToArray();
		StartRun.Result[] runs = RunTwo(
			610008, "Eve", new[]
			{
				"LobbyPage.OnOpenFriendPage FriendPage",
				"wait 3",
				"show FriendPage.blurTexture_.mainTexture.m_InstanceID",
				"show BackgroundBlur.rt.m_InstanceID",
				"show FriendListItemController[0].NickName_Label",
				"FriendListItemController[0].OnClick_PvP",
				"wait 15",
				"show FriendPvPPopup",
				"FriendPvPPopup.Click_CloseButton",
				"wait 2",
				"show FriendPvPPopup",
			},
			610009, "Finn", look.Concat(new[] { "show FriendPvPPopup.DescriptionText" }).ToArray());

		// The friends page shows the blur that the lobby took as it opened it, not the one of the page's own enable.
		Assert.NotEqual(runs[0].Shown[1], runs[0].Shown[0]);
		// Eve's own popup waits while Finn's shows her invitation; her cancel closes both.
		Assert.Equal("Finn", runs[0].Shown[2]);
		Assert.StartsWith("FriendPvPPopup (shown", runs[0].Shown[3]);
		Assert.StartsWith("FriendPvPPopup (hidden", runs[0].Shown[4]);
		Assert.Contains(runs[1].Shown, l => l.StartsWith("FriendPvPPopup (shown"));
		Assert.StartsWith("FriendPvPPopup (hidden", runs[1].Shown[14]);
		Assert.Contains("Eve", runs[1].Shown[15]);
		Assert.DoesNotContain("Time Over", runs[1].Log);
	}
}
