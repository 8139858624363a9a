using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The login as the client runs it — the tables loaded, Main started (its start-up registers
// AccountDataManager's handlers on Net), then SendLoginData / SendLoginReq, the pushed account,
// LoadInfoDone — against the stand-in game server on 127.0.0.1, pumping Net once a frame.
[Collection("Client singletons")]
public class LoginFlowTests : ServerClientTest
{
	[Fact]
	public void LoginLeavesTheAccountInTheClientsManagers()
	{
		const long vid = 5001;
		bool created;
		ServerAccount expected = server.Game.Accounts.Get(vid, out created);
		expected.Nickname = "Alice";

		Login(vid);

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

		SendLogin(vid);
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
