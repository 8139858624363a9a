using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

// The login as the client runs it — the tables loaded, Main started (its start-up registers
// AccountDataManager's handlers on Net), then SendLoginData / SendLoginReq, the pushed account,
// LoadInfoDone — against the stand-in game server on 127.0.0.1, pumping Net once a frame.
[Collection("Client singletons")]
public class LoginFlowTests : IDisposable
{
	readonly StandInServer server;

	public LoginFlowTests()
	{
		string data = StandInServer.FindData(null);
		Wire.Logging = false;
		server = new StandInServer(data, 0, 0);
		server.Start();

		Engine.Reset();
		Engine.DataPath = data;
		LoadTables(data);
		AccountDataManager.ackChecker.Clear();
		Main main = ISingletonDontDestroy<Main>.Instance;
		Engine.Step();
		ClientGlobalDefine.serverIP = "127.0.0.1:" + server.Game.Port;
	}

	public void Dispose()
	{
		Net.Instance.Disconnect();
		server.Stop();
		Engine.Reset();
	}

	// The tables as TDB takes them from the tdb bundle once the patcher has it.
	static void LoadTables(string data)
	{
		AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(data, "AssetBundle", "tdb", "tdb.abd"));
		TextAsset asset = (TextAsset)bundle.LoadAsset("tdb", typeof(TextAsset));
		TDB tdb = ISingletonDontDestroy<TDB>.Instance;
		bool loaded = false;
		typeof(TDB).GetField("tdbLoadCompleteFunc", BindingFlags.NonPublic | BindingFlags.Instance)
			.SetValue(tdb, new TDB.TDBLoadCompleteFunc(result => loaded = result));
		typeof(TDB).GetMethod("DownloadCompleted", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(tdb, new object[] { asset, "tdb/tdb.abd" });
		bundle.Unload(false);
		Assert.True(loaded, "tables did not load");
	}

	static void Pump(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.ElapsedMilliseconds < 10000, "timed out");
			Net.Instance.Update();
			Engine.Step();
			Thread.Sleep(1);
		}
	}

	static void Login(long vid)
	{
		AccountDataManager account = ISingletonDontDestroy<AccountDataManager>.Instance;
		Assert.True(account.SendLoginData(vid, "session"));
		Pump(() => Net.Instance.GameServerConnectionOK());
		account.SendLoginReq(vid, "session", true);
	}

	/// <summary>What LoginPage does once the pushed account is in: mount the items, then LoadInfoDone.</summary>
	static void FinishLoading()
	{
		Pump(() => AccountDataManager.ackChecker.Count == 0);
		ISingletonDontDestroy<ItemDataManager>.Instance.AwakeEquipmentItemSetting();
		AccountDataManager.SendLoadInfoDone();
		Pump(() => AccountDataManager.ackChecker.Count == 0);
	}

	[Fact]
	public void LoginLeavesTheAccountInTheClientsManagers()
	{
		const long vid = 5001;
		bool created;
		ServerAccount expected = server.Game.Accounts.Get(vid, out created);
		expected.Nickname = "Alice";

		Login(vid);
		FinishLoading();

		Assert.Equal("Alice", AccountDataManager.UserName);
		Assert.Equal(expected.Level, AccountDataManager.level);

		Dictionary<long, ServerStat> heroes = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetList();
		Assert.Equal(expected.Heroes.Select(h => (int)h.TableId).OrderBy(i => i), heroes.Values.Select(h => (int)h.uniqueID).OrderBy(i => i));
		OwnedHero leader = expected.Heroes.First(h => h.WeaponKey != 0);
		Assert.Equal(leader.WeaponKey, heroes[leader.Key].equipmentUniqueKey[6]);

		List<ItemDataManager.ItemInfo> items = new List<ItemDataManager.ItemInfo>();
		ISingletonDontDestroy<ItemDataManager>.Instance.GetItemList(ref items);
		Assert.Equal(expected.Items.Select(i => (int)i.TableId).OrderBy(i => i), items.Select(i => i.uniqueID).OrderBy(i => i));
		Assert.Equal(leader.Key, items.First(i => i.uniqueKey == leader.WeaponKey).equipHeroUniqueKey);

		foreach (KeyValuePair<short, uint> material in expected.Materials)
			Assert.Equal((int)material.Value, ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(material.Key));

		// ResourceMenu keeps the currencies in AccountDataManager's statics.
		Assert.Equal(expected.Gold, AccountDataManager.gold);
		Assert.Equal(expected.Garnet, AccountDataManager.garnet);
		Assert.Equal(expected.Crystal, AccountDataManager.crystal);
		Assert.Equal(expected.Mandolin, AccountDataManager.mandolin);
		Assert.Equal(expected.FriendshipPoint, AccountDataManager.friendship_point);
	}

	[Fact]
	public void NewVidIsAskedForANicknameAndTheClientRefusesEmptyOrProhibitedOnes()
	{
		const long vid = 5002;
		LoginPage page = new GameObject("LoginPage").AddComponent<LoginPage>();
		// The scene shows none of the nickname panels until the game opens one.
		page.createNickName.SetActive(false);
		page.successNickName.SetActive(false);
		page.failedNickName.SetActive(false);
		ISingletonDontDestroy<AccountDataManager>.Instance.openCreateNicknamePopupCallback = page.OpenCreateNickNamePopup;

		Login(vid);
		Pump(() => page.createNickName.activeSelf);

		foreach (string bad in new[] { "", "admin", "gm7", "two words" })
		{
			page.newNickname.value = bad;
			page.OnConfirmNickName();
			Assert.True(page.failedNickName.activeSelf, "refused: '" + bad + "'");
			Assert.False(page.successNickName.activeSelf, "refused: '" + bad + "'");
			page.OnFailedNickName();
			Assert.True(page.createNickName.activeSelf);
		}
		bool created;
		Assert.Equal("", server.Game.Accounts.Get(vid, out created).Nickname);

		page.newNickname.value = "Bob";
		page.OnConfirmNickName();
		Assert.True(page.successNickName.activeSelf);
		page.OnSendConfirmNickName();
		FinishLoading();

		Assert.Equal("Bob", AccountDataManager.UserName);
		Assert.Equal("Bob", server.Game.Accounts.Get(vid, out created).Nickname);
		Assert.NotEmpty(ISingletonDontDestroy<AcquiredUnitList>.Instance.GetList());
	}
}
