using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// Heroes, decks and stage starts as the client runs them — AcquiredUnitList's hero requests,
// UnitDeckManager's deck, BattleController's adventure start — against the stand-in server started
// in-process, after the login of LoginFlowTests.
[Collection("Client singletons")]
public class HeroStageTests : ServerClientTest
{
	const long Vid = 6001;
	readonly ServerAccount account;

	public HeroStageTests()
	{
		account = Account(Vid, "Carol");
	}

	/// <summary>The login, the pushed account, LoadInfoDone (the decks follow it), and the lobby's resource menu.</summary>
	void Login()
	{
		Login(Vid);
		Pump(() => UnitDeckManager.GetUnitList(EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE).Any(k => k != 0));
		new GameObject("ResourceMenu").AddComponent<ResourceMenu>();
	}

	static AcquiredUnitList Heroes
	{
		get { return ISingletonDontDestroy<AcquiredUnitList>.Instance; }
	}

	long AddHero(short tableId)
	{
		OwnedHero h = new OwnedHero { Key = account.NewKey(), TableId = tableId, Star = 3, Level = 1 };
		account.Heroes.Add(h);
		return h.Key;
	}

	[Fact]
	public void HeroRequestsChangeTheHeroesGoldAndMaterialsTheClientHolds()
	{
		long sold = AddHero(104), transcendMaterial = AddHero(104), slotMaterial = AddHero(104);
		account.Materials[3003] = 2;
		Login();
		long leader = account.LeaderKey, target = account.Heroes[1].Key, food = account.Heroes[2].Key;
		int gold = AccountDataManager.gold;

		// Reinforce: the material hero goes, the target's heart_point is paid, the level and exp come back.
		long enchanted = 0;
		Heroes.SendHeroEnchantReq(target, new List<long> { food }, (key, level, exp, great) => enchanted = key);
		Pump(() => enchanted != 0);
		Assert.Equal(target, enchanted);
		Assert.Null(Heroes.GetHeroServerStat(food));
		Assert.Equal(gold - ClientTableDataBaseDefine.Hero.GetintColumn(Heroes.GetHeroServerStat(target).uniqueID, FieldHero.FIELD.heart_point), AccountDataManager.gold);

		// Evolve: the hero becomes its EVOLUTION_ID one star up; Hero_Evolve's materials are used.
		ServerStat evolved = null;
		int before = Heroes.GetHeroServerStat(leader).uniqueID, star = Heroes.GetHeroServerStat(leader).starRank;
		Heroes.SendHeroEvolveReq(Heroes.GetHeroServerStat(leader), stat => evolved = stat);
		Pump(() => evolved != null);
		Assert.Equal(ClientTableDataBaseDefine.Hero.GetintColumn(before, FieldHero.FIELD.EVOLUTION_ID), Heroes.GetHeroServerStat(leader).uniqueID);
		Assert.Equal(star + 1, Heroes.GetHeroServerStat(leader).starRank);
		Assert.Equal(0, ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(3003));

		// Transcend and finality enchant each take one material hero.
		ServerStat transcended = null, opened = null;
		Heroes.SendHeroTranscendReq(Heroes.GetHeroServerStat(target), transcendMaterial, stat => transcended = stat);
		Pump(() => transcended != null);
		Heroes.SendHeroFinalityEnchant(Heroes.GetHeroServerStat(target), slotMaterial, stat => opened = stat);
		Pump(() => opened != null);
		Assert.Equal(1, Heroes.GetHeroServerStat(target).transcendence);
		Assert.Equal(1, Heroes.GetHeroServerStat(target).currentItemSlotCount);
		Assert.Null(Heroes.GetHeroServerStat(transcendMaterial));
		Assert.Null(Heroes.GetHeroServerStat(slotMaterial));

		// Selling pays the hero's sell gold and crystal.
		bool sellDone = false;
		gold = AccountDataManager.gold;
		int crystal = AccountDataManager.crystal;
		Heroes.SendHeroSellReq(new List<long> { sold }, () => sellDone = true);
		Pump(() => sellDone);
		Assert.Null(Heroes.GetHeroServerStat(sold));
		Assert.Equal(gold + ClientTableDataBaseDefine.Hero.GetintColumn(104, FieldHero.FIELD.HERO_Sell_Gold), AccountDataManager.gold);
		Assert.Equal(crystal + ClientTableDataBaseDefine.Hero.GetintColumn(104, FieldHero.FIELD.HERO_Sell_Crystal), AccountDataManager.crystal);

		// The server's account is what the client now holds.
		Assert.Equal(account.Heroes.Select(h => h.Key).OrderBy(k => k), Heroes.GetList().Keys.OrderBy(k => k));
		Assert.Equal(account.Gold, AccountDataManager.gold);
	}

	[Fact]
	public void DecksArriveAfterLoadingAndADeckSetSwapsTheHero()
	{
		Login();
		List<long> deck = UnitDeckManager.GetUnitList(EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE);
		Assert.Equal(account.Heroes.OrderBy(h => h.Leader ? 0 : 1).Select(h => h.Key).Concat(new long[4]).Take(4), deck);

		// The third hero into the first slot: the two trade places.
		long first = deck[0], third = deck[2];
		UnitDeckManager.SendDeckUpdate(EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE, third, 0);
		Pump(() => UnitDeckManager.GetUnitList(EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE)[0] == third);
		Assert.Equal(first, UnitDeckManager.GetUnitList(EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE)[2]);

		// A zero key empties the slot.
		UnitDeckManager.SendDeckUpdate(EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE, 0, 1);
		Pump(() => UnitDeckManager.GetUnitList(EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE)[1] == 0);
		Assert.Equal(account.Deck((int)EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE), UnitDeckManager.GetUnitList(EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE));
	}

	[Fact]
	public void AdventureStartTakesTheStagesKeysAndSendsItsUnits()
	{
		Login();
		// The loading screen is already up (as the battle-ready page leaves it) and kept across scenes.
		LoadingScreen loading = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
		loading.isLoading = true;
		UnityEngine.Object.DontDestroyOnLoad(loading.gameObject);
		const int stage = 10101;
		int keys = AccountDataManager.mandolin;
		int heroes = UnitDeckManager.GetUnitList(EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE).Count(k => k != 0);
		int group = ClientTableDataBaseDefine.Stage.GetIntColumn(stage, FieldStageInfo.FIELD.MONSTER_SPAWN_ID);
		int monsters = File.ReadAllLines(Path.Combine(server.DataDir, "tdb", "Monster", "Monster_Spawn.txt"))
			.Where(l => !l.StartsWith("#")).Skip(1).Count(l => l.Split('\t')[1] == group.ToString());

		StageManager.StageUniqueID = stage;
		StageManager.SetBattleType(ClientGameDefine.BattleType.Adventure);
		BattleController.SendAdventureStart(stage, 0, 0);
		Pump(() => loading.TotalLoadResourceCount == heroes + monsters);

		Assert.True(BattleController.NetworkMode);
		Assert.Equal(keys - ClientTableDataBaseDefine.Stage.GetIntColumn(stage, FieldStageInfo.FIELD.NEED_MANDOLIN), AccountDataManager.mandolin);
	}

	[Fact]
	public void DailyDungeonEnterThenStartPlaysTheDungeonsStage()
	{
		Login();
		LoadingScreen loading = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
		loading.isLoading = true;
		UnityEngine.Object.DontDestroyOnLoad(loading.gameObject);
		DailyDungeonPage page = new GameObject("DailyDungeonPage").AddComponent<DailyDungeonPage>();
		const int dungeon = 2;
		int stage = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIntColumn(dungeon, FieldDailyDungeonInfo.FIELD.STAGE_UID);
		int keys = AccountDataManager.mandolin;

		page.SendDailyDungeonEnter(dungeon);
		Pump(() => StageManager.DailyDungeonUniqueID == dungeon);
		Assert.Equal(ClientGameDefine.BattleType.DailyDungeon, StageManager.BattleType);

		DailyDungeonPage.SendDailyDungeonStart(dungeon, 0, 0);
		Pump(() => BattleController.NetworkMode && loading.TotalLoadResourceCount > 0);
		Assert.Equal(keys - ClientTableDataBaseDefine.Stage.GetIntColumn(stage, FieldStageInfo.FIELD.NEED_MANDOLIN), AccountDataManager.mandolin);
	}

	[Fact]
	public void BardStageWithoutBattleGivesItsRewardsAndCountsAsCleared()
	{
		Login();
		ScenarioManager.clearInfo.Clear();
		int gold = AccountDataManager.gold, material = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(3004);

		// Stage 1's rewards (BARDSCENARIO_INFO OB_*): two of material 3004 and 500 gold.
		ScenarioManager.SendStartNonBattle(1);
		Pump(() => AccountDataManager.gold == gold + 500);
		Assert.Equal(material + 2, ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(3004));

		ScenarioManager.SendClearInfoReq();
		Pump(() => ScenarioManager.IsCleared(1));
		Assert.Equal(2, ScenarioManager.GetCurrentBardStage());
	}

	[Fact]
	public void RaidRoomIsMadeWithThePlayerAsItsLeader()
	{
		Login();
		RaidManager.SendRaidMatchReq(_CM_QRY_RAID_MATCH_FLAG.FLAG.MAKE_ROOM, 1);
		Pump(() => RaidManager.MasterName == "Carol");
		Assert.Equal(1, RaidManager.RaidID);
		Assert.Equal(1, RaidManager.UserCount);
		Assert.Equal(Net.Instance.RaidRoomInfo.m_dwRoomNumber, RaidManager.RoomNumberID);
		Assert.NotEqual(0u, RaidManager.RoomNumberID);
	}
}
