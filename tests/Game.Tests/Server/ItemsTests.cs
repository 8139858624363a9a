using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

// Items, store, gacha and laboratory as the client runs them against the stand-in server: logged
// in through AccountDataManager, each request sent by the manager or page the game uses for it,
// Net pumped once a frame, then what the client's managers hold and what the account holds.
[Collection("Client singletons")]
public class ItemsTests : ServerClientTest
{
	const long Vid = 7001;
	readonly ServerAccount account;

	public ItemsTests()
	{
		new GameObject("ResourceMenu").AddComponent<ResourceMenu>();
		account = Account(Vid, "Smith");
	}

	/// <summary>Runs frames until the server has nothing more on the way.</summary>
	static void Settle()
	{
		for (int i = 0; i < 100; ++i)
		{
			Net.Instance.Update();
			Engine.Step();
			Thread.Sleep(1);
		}
	}

	/// <summary>The login as LoginPage runs it, up to LoadInfoDone.</summary>
	void Login()
	{
		Login(Vid);
		Settle();
	}

	static ItemDataManager ItemData { get { return ISingletonDontDestroy<ItemDataManager>.Instance; } }

	long KeyOf(int tableId)
	{
		return account.Items.First(i => i.TableId == tableId && account.Wearer(i.Key) == null).Key;
	}

	static T Page<T>(string name, string root = "UI_Page") where T : Component
	{
		GameObject parent = GameObject.Find(root) ?? new GameObject(root);
		GameObject page = new GameObject(name);
		page.SetActive(false);
		page.transform.parent = parent.transform;
		return page.AddComponent<T>();
	}

	[Fact]
	public void EquipReplacingAnItemGivesItUpAndUnequipKeepsIt()
	{
		Login();
		OwnedHero hero = account.Heroes.First(h => h.WeaponKey == 0);
		long armour = KeyOf(2002), other = KeyOf(2004);
		List<long[]> mounted = new List<long[]>();
		ItemDataManager.EquipmentStickingCallFunc onMount = (h, i, slot, unload) => mounted.Add(new[] { h, i, slot, unload });

		ItemData.SendHeroEquipmentStickingReq(hero.Key, armour, 1, 0, onMount);
		Pump(() => mounted.Count == 1);
		Assert.Equal(new[] { hero.Key, armour, 1L, 0L }, mounted[0]);
		Assert.Equal(armour, hero.EquipKeys[1]);

		// The page's confirm for a filled slot: the item there is replaced and comes back to be dropped.
		ItemData.SendHeroEquipmentStickingReq(hero.Key, other, 1, armour, onMount);
		Pump(() => mounted.Count == 2);
		Assert.Equal(armour, mounted[1][3]);
		Assert.Null(account.FindItem(armour));

		bool stripped = false;
		ItemData.SendHeroEquipmentStripReq(hero.Key, other, (h, i) => stripped = h == hero.Key && i == other);
		Pump(() => stripped);
		Assert.Equal(0, hero.EquipKeys[1]);
		Assert.NotNull(account.FindItem(other));
	}

	[Fact]
	public void EnchantAndPromotionTakeTheMaterialsAndTheGold()
	{
		long weapon = 0, spare = 0;
		account.Items.Add(new OwnedItem { Key = spare = account.NewKey(), TableId = 2001 });
		OwnedItem leaderWeapon = account.Items.First(i => account.Wearer(i.Key) != null);
		weapon = leaderWeapon.Key;
		leaderWeapon.Level = 30;
		Login();
		int gold = AccountDataManager.gold;

		// Enchant: the armour 2002 takes 2004 (ENCHANT_EXP 30) for its ENCHANT_COST 100.
		long armour = KeyOf(2002), fodder = KeyOf(2004);
		bool enchanted = false;
		ItemData.SendItemEnchantLVUPReq(armour, 1, new[] { fodder }, (key, level, exp) => enchanted = true);
		Pump(() => enchanted);
		Settle();
		Assert.Equal(30, ItemData.GetItemInfo(armour).exp);
		Assert.Null(ItemData.GetItemInfo(fodder));
		Assert.Equal(gold - 100, AccountDataManager.gold);

		// Promotion: the weapon 2001 at its limit 30, with one 1-star weapon, becomes 2003 at level 1.
		long promoted = 0;
		ItemData.SendMainEquipRankUpReq(weapon, 1, new[] { spare }, key => promoted = key);
		Pump(() => promoted == weapon);
		Settle();
		Assert.Equal(2003, ItemData.GetItemInfo(weapon).uniqueID);
		Assert.Equal(1, ItemData.GetItemInfo(weapon).level);
		Assert.Null(ItemData.GetItemInfo(spare));
		Assert.Equal(gold - 200, AccountDataManager.gold);
		Assert.Equal(gold - 200, account.Gold);
	}

	[Fact]
	public void CraftingRaisesTheLevelLimitForAnItemAndGold()
	{
		Login();
		long armour = KeyOf(2002), fodder = KeyOf(2004);
		EquipCraftingPage page = Page<EquipCraftingPage>("EquipCraftingPage");
		page.OnOpenPageWithInvenItem(null, armour);
		MainEquipmentSlot material = new GameObject("MaterialSlot").AddComponent<MainEquipmentSlot>();
		material.uniqueKey = fodder;
		page.OnClickMainEquip(material.gameObject, true);
		int gold = AccountDataManager.gold;

		page.StartCrafting();
		Pump(() => ItemData.GetItemInfo(armour).limitLevel == 34);
		Settle();
		// Limit 30 is crafting grade 1: Weapon_Ult_Enchant_Info NEED_GOLD 1000.
		Assert.Null(ItemData.GetItemInfo(fodder));
		Assert.Equal(gold - 1000, AccountDataManager.gold);
		Assert.Equal(gold - 1000, account.Gold);
		Assert.Equal(1, account.FindItem(armour).Crafting);
	}

	[Fact]
	public void SellingItemsAndMaterialsPaysTheirPrices()
	{
		Login();
		int gold = AccountDataManager.gold;
		long sold = KeyOf(2004);
		int calls = 0;
		List<long> keys = new List<long> { sold };
		ItemData.SendItemSellReq(ref keys, () => ++calls);
		Pump(() => calls == 1);
		Assert.Null(ItemData.GetItemInfo(sold));

		Dictionary<int, int> materials = new Dictionary<int, int> { { 3001, 5 } };
		ISingletonDontDestroy<ItemDataMaterialManager>.Instance.SendItemSellReq(ref materials, 250, () => ++calls);
		Pump(() => calls == 2);
		Assert.Equal(15, ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(3001));
		// SellPrice 600 for 2004, sale 50 for each 3001.
		Assert.Equal(gold + 600 + 250, AccountDataManager.gold);
		Assert.Equal(gold + 600 + 250, account.Gold);
	}

	[Fact]
	public void CombineMakesTheRecipeItemFromItsMaterials()
	{
		Login();
		int gold = AccountDataManager.gold;
		List<ItemDataManager.ItemInfo> before = new List<ItemDataManager.ItemInfo>();
		ItemData.GetItemInfoList(2002, ref before);

		bool made = false;
		ItemData.SendItemCombineReq(2002, 2, new ushort[] { 3001, 3004, 0, 0, 0 }, new long[5], () => made = true);
		Pump(() => made);
		Settle();

		// Accessary_Combine row 1: 3 x 3001 and 1 x 3004 for 1000 gold.
		List<ItemDataManager.ItemInfo> after = new List<ItemDataManager.ItemInfo>();
		ItemData.GetItemInfoList(2002, ref after);
		Assert.Equal(before.Count + 1, after.Count);
		Assert.Equal(17, ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(3001));
		Assert.Equal(49, ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(3004));
		Assert.Equal(gold - 1000, AccountDataManager.gold);
	}

	[Fact]
	public void StoreSellsForInGameCurrencyOnceAPeriodAndExpandsTheInventory()
	{
		Login();
		StorePageManager store = Page<StorePageManager>("StorePage");
		store.gameObject.SetActive(true);
		Settle();
		Assert.InRange(ISingletonDontDestroy<StorePreloadManager>.Instance.GetServerTime(), Wire.Now() - 5, Wire.Now());

		// Store row 7: 5 crystal, once a day, into the mailbox.
		StorePopupController popup = Page<StorePopupController>("StorePopup", "UI_Popup");
		popup.InitPopup("pack", "", 7, 7, TypeCOSTTYPE.COST_TYPE.COST_CRYSTAL, 5);
		int crystal = AccountDataManager.crystal, mails = account.Mails.Count;
		popup.OnClick_ConfirmButton();
		Pump(() => AccountDataManager.crystal == crystal - 5);
		Settle();
		StorePreloadManager.StoreInfo limited = ISingletonDontDestroy<StorePreloadManager>.Instance.GetLimiteItem(7);
		Assert.Equal(1, limited.BuyCount);
		Assert.True(limited.dwCoolTime > Wire.Now());
		Assert.Equal(mails + 2, account.Mails.Count);
		popup.OnClick_ConfirmButton();
		Settle();
		Assert.Equal(crystal - 5, account.Crystal);

		// Store row 1: 10000 gold for 50 garnet, free garnet first.
		int gold = AccountDataManager.gold, garnet = AccountDataManager.garnet;
		popup.InitPopup("gold", "", 1, 1, TypeCOSTTYPE.COST_TYPE.COST_GARNET, 50);
		popup.OnClick_ConfirmButton();
		Pump(() => AccountDataManager.gold == gold + 10000);
		Assert.Equal(0, AccountDataManager.freegarnet);
		Assert.Equal(garnet, AccountDataManager.garnet);

		// Store row 5: the next hero inventory step, for its UNIT_COST in garnet.
		StoreExpansionPopupController expansion = Page<StoreExpansionPopupController>("StoreExpansionPopup", "UI_Popup");
		expansion.gameObject.SetActive(true);
		expansion.InitExpansionPopup(5, TypeINVENEXPANSION.INVEN_EXPANSION.IE_HERO);
		expansion.OnClick_ConfirmButton();
		Pump(() => ISingletonDontDestroy<AcquiredUnitList>.Instance.CurrentSlotCountID == 2);
		Settle();
		Assert.Equal(garnet - 100, AccountDataManager.garnet);
		Assert.Equal(2, account.HeroSlots);
	}

	[Fact]
	public void GachaGivesHeroesOfTheTableForGarnetAndFreeOnceADay()
	{
		Login();
		AcquiredUnitList heroes = ISingletonDontDestroy<AcquiredUnitList>.Instance;
		int count = heroes.GetList().Count;
		HeroGachaBuyPage page = Page<HeroGachaBuyPage>("HeroGachaBuyPage");
		// The reveal's steps, which the scene gives the popup.
		for (int i = 0; i < (int)HeroViewPopup.eBackgroundStat.max; ++i)
		{
			page._heroViewPopup.stepBackground[i] = new BackgroundMaterialData();
			page._heroViewPopup._stepEffectObject[i] = new GameObject("Step" + i);
		}

		page.SendGachaHero((byte)ClientGameDefine.eGachaType.TenGarnet);
		Pump(() => heroes.GetList().Count == count + 11);
		Settle();
		Assert.Equal(550 - 270, AccountDataManager.garnet + AccountDataManager.freegarnet);
		Assert.All(heroes.GetList().Values.Skip(count), h => Assert.Contains((int)h.uniqueID, new[] { 101, 102, 103, 104, 105, 106, 201, 202, 203, 204 }));

		page.SendGachaHero((byte)ClientGameDefine.eGachaType.FreeGarnet);
		Pump(() => heroes.GetList().Count == count + 12);
		Settle();
		Assert.True(AccountDataManager.ServerGachaGarnetCoolTime > Wire.Now());
		page.SendGachaHero((byte)ClientGameDefine.eGachaType.FreeGarnet);
		Settle();
		Assert.Equal(count + 12, heroes.GetList().Count);
	}

	[Fact]
	public void LaboratoryOpensASlotAndFinishesItsResearchNow()
	{
		Login();
		Page<ResearchCompletePopup>("ResearchCompletePopup", "UI_Popup");
		LaboratoryTabPage tab = Page<LaboratoryTabPage>("LaboratoryTab");
		tab.researchListItemPivot = Enumerable.Range(0, 4).Select(i => new GameObject("Pivot" + i)).ToArray();
		tab.researchListItemPrefab = new GameObject("ResearchListItem");
		tab.researchListItemPrefab.AddComponent<ResearchListItem>();
		tab.gameObject.SetActive(true);
		Pump(() => LaboratoryManager.GetResearchInfo(1) != null);

		LaboratoryManager.SendSlotOpen(1);
		Pump(() => LaboratoryManager.GetResearchInfo(1).m_bySlotState == (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.SLOT_USABLE);

		LaboratoryManager.SendReserchStart(1, 7, 0);
		Pump(() => LaboratoryManager.GetResearchInfo(1).m_bySlotState == (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.PROGRESSING);
		Assert.True(LaboratoryManager.GetResearchLeftTime(1) > TimeSpan.FromMinutes(50));
		Assert.False(LaboratoryManager.IsAcquireRecipe(7));

		LaboratoryManager.SendCompleteImmediatley(1, 0);
		Pump(() => LaboratoryManager.IsAcquireRecipe(7));
		Assert.Equal((byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.SLOT_USABLE, LaboratoryManager.GetResearchInfo(1).m_bySlotState);
		Assert.True(account.KnowsRecipe(7));
	}
}
