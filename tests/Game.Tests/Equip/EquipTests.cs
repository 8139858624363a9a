using System;
using System.IO;
using System.Linq;
using GameServer;
using Xunit;

// The equipment and material jobs from Player's own start: each run logs a new user in
// (data/GameServer/account.txt) and gives the lines a user's taps would give, through the pages the
// user presses, to the stand-in server in this process; results are read back with `show` lines.
[Collection("Engine")]
public class EquipTests : ServerRunTest
{

	// The hero page's detail popup opens the equipment page of the first hero; its weapon list shows
	// the inventory weapons 2001 level 30 (key 7), 2001 (keys 5 and 6) and 2003 (key 4) as rows 1 to 4.
	static readonly string[] ToEquipManager =
	{
		"LobbyPage.OnClickHeroButton HeroPage", "wait 1",
		"HeroSettingPage.OnClickOpenPageByLobby HeroSettingPage", "wait 3",
		"HeroSettingPage.OnClickHeroDetailPage HeroDetailPopup", "wait 1",
		"HeroDetailPopup.OnClickItemPlusButton EquipManagerPage", "wait 2",
	};

	// A cleared stage, so that the login goes past a new account's tutorial.
	StartRun.Result Run(long vid, params string[] lines)
	{
		StartRun.Result run = StartRun.Go(Settings(vid, 60, lines));
		Assert.True(run.InLobby, "the lobby did not come up:\n" + run.Log);
		// The hero page's appear effect (MaterialAppear, the hero part's) throws on the way to the equipment page.
		string[] thrown = run.Exceptions.Where(e => !e.Contains("at MaterialAppear.Init")).ToArray();
		Assert.True(thrown.Length == 0, string.Join("\n", thrown) + "\n" + run.Log);
		return run;
	}

	// The enchant page opens over the equipment page (hidden beneath it): its rows are MainEquipmentSlot[1] on
	// (the item's own icon is [0]), 2001 level 30 (key 7), then keys 6 and 5. After the enchant the list holds
	// key 7 alone: the given-up key 6's row ([2]) is gone, a tap there finds nothing, and key 7 can be chosen.
	[Fact]
	public void EnchantTakesTwoWeaponsAsMaterial()
	{
		StartRun.Result run = Run(170001, ToEquipManager.Concat(new[]
		{
			"tap MainEquipmentSlot[4].itemButton", "wait 1",
			"EquipManagerPage.OnClickEnchantPage EquipmentEnchantPage", "wait 1",
			"show EquipManagerPage.gameObject.activeSelf",
			"EquipmentEnchantPage.OnClickEnchant",	// no material chosen: nothing is sent
			"show EquipmentEnchantPage.levelLabel",
			"tap MainEquipmentSlot[2].itemButton", "tap MainEquipmentSlot[3].itemButton",
			"show EquipmentEnchantPage.costLabel",
			"EquipmentEnchantPage.OnClickEnchant", "wait 1",
			"EquipmentEnchantPopup.OnConfirm", "wait 2",
			"show EquipmentEnchantPage.levelLabel",
			"PopupDialog.OnClick1stButton", "wait 1",
			"show EquipmentEnchantPage.mainEquipHandler.itemSortList_.Count",
			"show MainEquipmentSlot[2]",
			"tap MainEquipmentSlot[2].itemButton", "wait 1",
			"tap MainEquipmentSlot[1].itemButton",
			"show EquipmentEnchantPage.costLabel",
		}).ToArray());

		Assert.Equal(new[] { "False", "1 / 30", "400", "2 / 30", "1", "no live MainEquipmentSlot[2]", "200" }, run.Shown);
		string log = serverLog.ToString();
		Assert.Single(log.Split('\n').Where(l => l.Contains("<- C2S_ITEM_ENCHANT_LV_UP")));
		Assert.Contains("<- C2S_ITEM_ENCHANT_LV_UP item 4 materials 6,5", log);
	}

	// The promotion page's rows over the hidden equipment page: the weapon's own icon (key 7) [0], keys 5, 6, 4.
	[Fact]
	public void PromotionTakesAWeaponOfItsGradeAndGivesTheNextRank()
	{
		StartRun.Result run = Run(170002, ToEquipManager.Concat(new[]
		{
			"tap MainEquipmentSlot[1].itemButton", "wait 1",
			"EquipManagerPage.OnClickPromotionPage EquipPromotionPage", "wait 1",
			"tap MainEquipmentSlot[3].itemButton",	// 2003 is of another grade: refused
			"show EquipPromotionPage.materialCountLabel",
			"tap MainEquipmentSlot[1].itemButton",
			"show EquipPromotionPage.materialCountLabel",
			"EquipPromotionPage.OnClickPromotion", "wait 1",
			"EquipmentPromotionPopup.OnConfirm", "wait 2",
			"show EquipPromotionPage.selectItemNameLabel",
			"PopupDialog.OnClick1stButton", "wait 1",
			"show EquipPromotionPage.mainEquipHandler.itemSortList_.Count",	// the given-up key 5 has left the list
		}).ToArray());

		Assert.Equal(new[] { "0 / 1", "1 / 1", "Silver Blade", "2" }, run.Shown);
		Assert.Contains("<- C2S_ITEM_RANKUP item 7 materials 5", serverLog.ToString());
	}

	// The leader wears 2001 level 30 (key 7): its promotion from the hero's own slot keeps it on the hero, so it
	// takes no inventory slot (the equipment page's count loses the given-up material alone).
	[Fact]
	public void PromotingAWornWeaponKeepsItOnItsHero()
	{
		bool created;
		ServerAccount account = server.Game.Accounts.Get(170014, out created);
		OwnedHero hero = account.Heroes.Single(h => h.Leader);
		hero.WeaponKey = 7;
		StartRun.Result run = Run(170014, new[]
		{
			"LobbyPage.OnClickEquipmentButton EquipmentPage", "wait 1",
			"show InvenCounter._currentCountLabel",
			"ResourceMenu.OnClickHomeButton", "wait 2",
		}.Concat(ToEquipManager).Concat(new[]
		{
			"tap MainEquipmentSlot[0].itemButton", "wait 1",
			"EquipManagerPage.OnClickPromotionPage EquipPromotionPage", "wait 1",
			"tap MainEquipmentSlot[2].itemButton",	// key 5
			"EquipPromotionPage.OnClickPromotion", "wait 1",
			"EquipmentPromotionPopup.OnConfirm", "wait 2",
			"show EquipPromotionPage.selectItemNameLabel",
			"PopupDialog.OnClick1stButton", "wait 1",
			"show MainEquipmentSlot[0].info_.equipHeroUniqueKey",
			"ResourceMenu.OnClickHomeButton", "wait 2",
			"LobbyPage.OnClickEquipmentButton EquipmentPage", "wait 1",
			"show InvenCounter._currentCountLabel",
		}).ToArray());

		Assert.Equal(new[] { "6/50", "Silver Blade", hero.Key.ToString(), "5/50" }, run.Shown);
		Assert.Contains("<- C2S_ITEM_RANKUP item 7 materials 5", serverLog.ToString());
		Assert.Equal(7, hero.WeaponKey);
	}

	// The top-rank weapon 2005 at its level limit, 30, offers crafting in its popup; a second 2005 is the material.
	// Their keys lie above the 32-bit range (the low half of the first is 7, the key of 2001 level 30). The crafting
	// page's rows follow its two icons: the weapon itself (chosen first, the server refuses it), then the other 2005.
	[Fact]
	public void CraftingRaisesATopRankWeaponsLimit()
	{
		bool created;
		ServerAccount account = server.Game.Accounts.Get(170015, out created);
		account.Items.Add(new OwnedItem { Key = (1L << 32) + 7, TableId = 2005, Level = 30 });
		account.Items.Add(new OwnedItem { Key = (1L << 32) + 8, TableId = 2005 });
		StartRun.Result run = Run(170015, new[]
		{
			"LobbyPage.OnClickEquipmentButton EquipmentPage", "wait 1",
			"EquipmentPage.OnClickEquipCraftingButton EquipCraftingPage", "wait 1",	// no item chosen: the page stays shut
			"show EquipCraftingPage.gameObject.activeSelf",
			"ResourceMenu.OnClickHomeButton", "wait 2",
		}.Concat(ToEquipManager).Concat(new[]
		{
			"tap MainEquipmentSlot[4].itemButton", "wait 1",
			"show EquipManagerPage.invenEquipPopup_.craftBtn_.activeSelf",
			"EquipManagerPage.OnClickCraftingPage EquipCraftingPage", "wait 1",
			"show EquipCraftingPage.selectItemNameLabel",
			"tap MainEquipmentSlot[1].itemButton",
			"show EquipCraftingPage.costLabel",
			"EquipCraftingPage.OnClickCraft", "wait 1",
			"show EquipCraftingPopup.selectItemIcon.info_.uniqueID",
			"EquipCraftingPopup.OnClickConfirm", "wait 2",
			"show PopupDialog.defaultLayout.description",
			"PopupDialog.OnClick1stButton", "wait 1",
			"tap MainEquipmentSlot[3].itemButton",
			"EquipCraftingPage.OnClickCraft", "wait 1",
			"EquipCraftingPopup.OnClickConfirm", "wait 3",
			"show AccountDataManager.gold",
		}).ToArray());

		Assert.Equal(new[] { "False", "True", "Master Blade", "1000", "2005", "The material items are not valid.", "29000" }, run.Shown);
		Assert.Contains("<- C2S_ITEM_MAX_ENCHANT_LV_UP item 4294967303 material 4294967304", serverLog.ToString());
		Assert.Equal(1, account.FindItem((1L << 32) + 7).Crafting);
		Assert.Null(account.FindItem((1L << 32) + 8));
	}

	[Fact]
	public void SaleOfTwoWeaponsPaysTheirPrices()
	{
		StartRun.Result run = Run(170004,
			"LobbyPage.OnClickEquipmentButton EquipmentPage", "wait 1",
			"EquipmentPage.OnClickEquipSaleButton EquipSalePage", "wait 2",
			"EquipSalePage.OnClickSellButton",	// nothing chosen: no popup
			"show ItemSalePopup.gameObject.activeSelf",
			"tap MainEquipmentSlot[2].itemButton", "tap MainEquipmentSlot[3].itemButton",
			"EquipSalePage.OnClickSellButton", "wait 1",
			"show ItemSalePopup.goldLabel",
			"ItemSalePopup.ClickConfirm", "wait 2",
			"show EquipSalePage.mainHandler_.itemSortList_.Count",
			"show AccountDataManager.gold",
			"tap EquipSalePage.equipToggleBtn_", "wait 1",	// the armour tab: its list (2002 and 2004) in place of the weapons'
			"show EquipSalePage.mainHandler_.gameObject.activeSelf",
			"show EquipSalePage.equipHandler_.itemSortList_.Count");

		Assert.Equal(new[] { "False", "600", "2", "30600", "False", "2" }, run.Shown);
		Assert.Contains("<- C2S_ITEM_SELL items 6,4", serverLog.ToString());
	}

	[Fact]
	public void MaterialPageListsGrowthAndEquipmentMaterials()
	{
		StartRun.Result run = Run(170005,
			"LobbyPage.OnClickEquipmentButton EquipmentPage", "wait 1",
			"EquipmentPage.OnClickMaterialManagerButton MaterialManagerPage", "wait 2",
			"show MaterialManagerPage.growHandler_.itemSortList_.Count",
			"show MaterialManagerPage.mtlHandler_.itemSortList_.Count",
			"show MaterialSlot[2].info_.uniqueID",
			"tap MaterialSlot[2].itemButton",
			"show MaterialSlot[2].IsChecked",
			"show MaterialManagerPage.itemName_");

		// Growth materials are the types 1 to 3 (3001 to 3003), equipment materials type 4 (3004).
		bool created;
		ServerAccount account = server.Game.Accounts.Get(170005, out created);
		Assert.Equal(account.Materials.Keys.Count(id => id >= 3001 && id <= 3003).ToString(), run.Shown[0]);
		Assert.Equal("1", run.Shown[1]);
		Assert.Equal(new[] { "3002", "True", "Evolution Stone" }, run.Shown.Skip(2));
	}

	[Fact]
	public void MaterialSaleSellsTwoMaterials()
	{
		// The equipment material 3004 (sale price 200, 50 owned) is the first row, a growth material the third. The
		// slider dragged to 0.1 picks 5 of 50; two minus taps leave 3.
		StartRun.Result run = Run(170006,
			"LobbyPage.OnClickEquipmentButton EquipmentPage", "wait 1",
			"EquipmentPage.OnClickMaterialSaleButton MaterialSalePage", "wait 2",
			"MaterialSalePage.OnClickSellButton",	// nothing chosen: no popup
			"show MaterialSalePopup.gameObject.activeSelf",
			"show MaterialSlot[2].info_.uniqueID",
			"tap MaterialSlot[0].itemButton", "wait 1",
			"MaterialSliderPopup._countSlider = 0.1",
			"show MaterialSliderPopup._countLabel",
			"MaterialSliderPopup.OnMinus", "MaterialSliderPopup.OnMinus",
			"show MaterialSliderPopup._countLabel",
			"MaterialSliderPopup.OnConfirm",
			"tap MaterialSlot[2].itemButton", "wait 1",
			"MaterialSliderPopup.OnConfirm",
			"MaterialSalePage.OnClickSellButton", "wait 1",
			"show MaterialSalePopup.goldLabel",
			"MaterialSalePopup.ClickConfirm", "wait 2",
			"show AccountDataManager.gold");

		int second = int.Parse(run.Shown[1]), price = 3 * 200 + (second - 3000) * 50;	// Material.txt: sale 50 a step from 3001
		Assert.Equal(new[] { "False", "5", "3", string.Format("{0:n0}", price), (30000 + price).ToString() }, run.Shown.Where((x, i) => i != 1));
		Assert.Contains("<- C2S_MATERIAL_SELL 3004 x3, " + second + " x1", serverLog.ToString());
	}

	[Fact]
	public void ExpansionFromTheEquipmentCountBuysTenSlotsInTheStore()
	{
		StartRun.Result run = Run(170007,
			"LobbyPage.OnClickEquipmentButton EquipmentPage", "wait 1",
			"show InvenCounter._currentCountLabel",
			"InvenCounter.OnClickExtensionBtn", "wait 1",
			"PopupDialog.OnClick2ndButton", "wait 2",
			"StorePageManager.OnEtcTab False", "wait 2",
			"StoreItemController[1].OnClick", "wait 1",
			"show StoreExpansionPopupController.CostGarnetText",
			"StoreExpansionPopupController.OnClick_ConfirmButton", "wait 2",
			"ResourceMenu.OnClickBackButton", "wait 1",
			"show InvenCounter._currentCountLabel");

		Assert.Equal(new[] { "6/50", "100", "6/60" }, run.Shown);
		Assert.Contains("<- C2S_STORE_ITEM_BUY store item 8", serverLog.ToString());
	}

	[Fact]
	public void ProductionFromTheForgeReachesTheServer()
	{
		// The first-commit production list is empty (DisplayProductionList), so the request names no material
		// and the server's refusal comes back as the page's dialog.
		StartRun.Result run = Run(170008,
			"ForgePage.OnClickOpenPage", "wait 1",
			"show ProductionTabPage",
			"ProductionTabPage.OnMeltingTab",
			"ProductionTabPage.OnClickProduction", "wait 2",
			"show PopupDialog.defaultLayout.description");

		Assert.Equal(new[] { "Production (shown, 7 children) ProductionTabPage", "The request has an invalid value." }, run.Shown);
		Assert.Contains("<- CM_QRY_ADVENTURE_MELTING value 0 manufacture 0", serverLog.ToString());
	}

	[Fact]
	public void RemodelingFromTheForgeTabRerollsTheOptions()
	{
		// UIToggle[1] is the forge's second tab (the scene's first toggles are the forge's two). Its rows: the armour
		// 2006 (its key above the 32-bit range, rank HEROIC, three option slots), then 2004 (key 3, rank MYSTERY),
		// which has one option slot: a lock on it locks them all (Convert_Random_Option's row of one lock: 2 of 3004
		// and 2000 gold), which leaves the start button hidden and its ready state shown (a tap there sends nothing);
		// unlocked, it is shown. The result shows the new option at once.
		bool created;
		ServerAccount account = server.Game.Accounts.Get(170009, out created);
		OwnedItem item = account.FindItem(3);
		account.Items.Add(new OwnedItem { Key = (1L << 32) + 1000, TableId = 2006 });
		StartRun.Result run = Run(170009,
			"ForgePage.OnClickOpenPage", "wait 1",
			"tap UIToggle[1]", "wait 1",
			"show ForgeEquipRemodelingTabPage.itemList.Count",
			"tap EquipmentSlot[3].itemButton",
			"show ForgeEquipRemodelingTabPage.selectItemName",
			"show ForgeEquipRemodelingTabPage.costLabel",
			"show ForgeEquipRemodelingTabPage.materialCountLabel",
			"show ForgeEquipRemodelingTabPage.optionValueLabel.0",
			"ForgeEquipRemodelingTabPage.OnClickFirstOptionSlot",
			"show ForgeEquipRemodelingTabPage.materialCountLabel",
			"show ForgeEquipRemodelingTabPage.startStateButton.activeSelf",
			"tap ForgeEquipRemodelingTabPage[0].readyStateButton", "wait 2",
			"ForgeEquipRemodelingTabPage.OnClickFirstOptionSlot",
			"show ForgeEquipRemodelingTabPage.startStateButton.activeSelf",
			"tap ForgeEquipRemodelingTabPage[0].startStateButton", "wait 2",
			"show ForgeEquipRemodelingTabPage.optionValueLabel.0",
			"show ForgeEquipRemodelingTabPage.materialCountLabel",
			"show AccountDataManager.gold",
			"tap EquipmentSlot[2].itemButton",
			"ForgeEquipRemodelingTabPage.OnClickThirdOptionSlot",
			"tap EquipmentSlot[3].itemButton",
			"show ForgeEquipRemodelingTabPage.optionSlot.2.activeSelf",
			"show ForgeEquipRemodelingTabPage.startStateButton.activeSelf",
			"ResourceMenu.OnClickHomeButton", "wait 2",
			"LobbyPage.OnClickEquipmentButton EquipmentPage", "wait 1",
			"EquipmentPage.OnClickEquipSaleButton EquipSalePage", "wait 2",
			"tap EquipSalePage.equipToggleBtn_", "wait 1",
			"tap EquipmentSlot[1].itemButton", "tap EquipmentSlot[2].itemButton",	// the armour tab's 2004 (key 3) and 2006
			"EquipSalePage.OnClickSellButton", "wait 1",
			"ItemSalePopup.ClickConfirm", "wait 2",
			"ResourceMenu.OnClickHomeButton", "wait 2",
			"ForgePage.OnClickOpenPage", "wait 1",
			"tap UIToggle[1]", "wait 1",
			"show ForgeEquipRemodelingTabPage.itemList.Count",
			"show EquipmentSlot[2]",
			"tap EquipmentSlot[2].itemButton");

		Assert.Equal(new[] { "2", "Drake Scale Mail", "1000", "50/1", "0", "50/2", "False", "True" }, run.Shown.Take(8));
		// 2006's third slot locked, 2004 hides it and unlocks it: its one slot is open, so it can start. Sold, both
		// leave the list, and their rows with them (a tap there finds nothing).
		Assert.Equal(new[] { "49/1", "29000", "False", "True", "0", "no live EquipmentSlot[2]" }, run.Shown.Skip(9));
		Assert.Single(serverLog.ToString().Split('\n').Where(l => l.Contains("<- CM_QRY_ADVENTURE_REMODELING")));
		Assert.Contains("<- CM_QRY_ADVENTURE_REMODELING item 3 locks 0,0,0", serverLog.ToString());
		// The rank's one slot takes a new option, the other two stay empty.
		Assert.Equal(item.RandomValue[0].ToString(), run.Shown[8]);
		Assert.NotEqual(0, item.RandomType[0]);
		Assert.Equal(new byte[] { 0, 0 }, item.RandomType.Skip(1));
	}

	[Fact]
	public void CombineTakesAnItemAndAMaterialAndItsObtainPlaceLeadsToTheIngredientsRecipe()
	{
		// The recipe list: 2004 (row 0) and 2002 (row 1); then the result slot and the ingredient slots (2002 at 3).
		// A second 2002, enchanted to level 2, is the ingredient of a second combine, which asks first.
		bool created;
		ServerAccount account = server.Game.Accounts.Get(170010, out created);
		account.Items.Add(new OwnedItem { Key = 1000, TableId = 2002, Level = 2 });
		StartRun.Result run = Run(170010,
			"LobbyPage.OnClickEquipmentButton EquipmentPage", "wait 1",
			"EquipmentPage.OnClickItemCombineButton ItemCombineListPage", "wait 2",
			"tap EquipmentSlot[0].itemButton",
			"show ItemCombineListPage.combineCost_",
			"tap EquipmentSlot[3].itemButton", "wait 1",
			"tap ObtainPlaceListItem[0].eventButton", "wait 1",
			"show ItemCombineListPage.resultSlot_.info_.uniqueID",
			"tap EquipmentSlot[0].itemButton",
			"ItemCombineListPage.OnClikItemCombine", "wait 2",
			"show ItemCombineListPage.acquiredItemPopup_.popupMSG_",
			"EquipPopup.OnConfirm", "wait 1",
			"tap EquipmentSlot[0].itemButton",
			"ItemCombineListPage.OnClikItemCombine", "wait 1",
			"show PopupDialog.defaultLayout.description",
			"PopupDialog.OnClick2ndButton", "wait 2");

		Assert.Equal(new[] { "1,000", "2002", "Got Drake Scale Mail.", "An enchanted item is selected as a material. Combine anyway?" }, run.Shown);
		Assert.Contains("<- CM_QRY_ITEM_COMBINE result 2004 keys 2,0", serverLog.ToString());
		Assert.Contains("<- CM_QRY_ITEM_COMBINE result 2004 keys 1000,0", serverLog.ToString());
	}

	[Fact]
	public void AnIngredientsStageObtainPlaceOpensTheStageOnItsChapterMap()
	{
		// 2002 (2004's ingredient, slot 3) drops in stage 10102 (its Route2 1): its second obtain place, open as 10102
		// is cleared, leads to chapter 1's map with the stage's info popup.
		StartRun.Result run = Run(170013,
			"LobbyPage.OnClickEquipmentButton EquipmentPage", "wait 1",
			"EquipmentPage.OnClickItemCombineButton ItemCombineListPage", "wait 2",
			"tap EquipmentSlot[0].itemButton",
			"tap EquipmentSlot[3].itemButton", "wait 1",
			"show ObtainPlaceListItem[1].placeLabel",
			"show ObtainPlaceListItem[1].enteranceSprite",
			"tap ObtainPlaceListItem[1].eventButton", "wait 2",
			"show ChapterPage.gameObject.activeSelf",
			"show ChapterPage.mapName",
			"show StageInfoPopup.stageName");

		Assert.Equal(new[] { "Clear the monsters from the mossy path.", "Lobby_icon_go", "True", "ui/chaptermap/chaptermap_001.abd", "Mossy Path" }, run.Shown);
	}

	[Fact]
	public void UnmountKeepsTheWeaponAnAccessorySlotRefusesItAndReplacingGivesItUp()
	{
		// The first hero (101, the leader) wears the weapon 2001 (key 1); the hero's own slot is MainEquipmentSlot[0],
		// its accessory slots EquipmentSlot[1] to [6]. Once off, key 1 is row 2 of the weapon list, 2001 level 30 (key 7)
		// row 1. Its popup names it; the unmount costs its equip_return_crystal (1).
		StartRun.Result run = Run(170012, ToEquipManager.Concat(new[]
		{
			"show EquipManagerPage.attackPower_",
			"tap MainEquipmentSlot[0].itemButton", "wait 1",
			"show EquipManagerPage.heroEquipPopup_.defaultItemName_",
			"show EquipManagerPage.heroEquipPopup_.defaultItemDesc_",
			"EquipPopup.OnClickDisMounting EquipManagerPage", "wait 1",
			"PopupDialog.OnClick2ndButton", "wait 2",
			"show EquipManagerPage.attackPower_",
			"show AccountDataManager.crystal",
			"show MainEquipmentSlot[0].info_.uniqueKey",
			"show MainEquipmentSlot[2].info_.uniqueKey",
			"tap MainEquipmentSlot[2].itemButton", "wait 1",
			"EquipPopup.OnClickMounting EquipManagerPage", "wait 1",
			"tap EquipmentSlot[1].itemButton", "wait 1",	// an accessory slot: refused, nothing is sent
			"tap MainEquipmentSlot[0].itemButton", "wait 2",
			"show EquipManagerPage.attackPower_",
			"tap MainEquipmentSlot[1].itemButton", "wait 1",
			"EquipPopup.OnClickMounting EquipManagerPage", "wait 1",
			"tap MainEquipmentSlot[0].itemButton", "wait 1",
			"show PopupDialog.defaultLayout.description",
			"PopupDialog.OnClick2ndButton", "wait 2",
			"show MainEquipmentSlot[0].info_.uniqueKey",
			"show EquipManagerPage.mainHandler_.itemSortList_.Count",
		}).ToArray());

		Assert.Equal(new[] { "1,453", "Iron Sword", "A plain iron sword. Good for beginners.", "1,373", "99", "0", "1", "1,453", "A weapon is already equipped. Replace it?", "7", "3" }, run.Shown);
		bool created;
		ServerAccount account = server.Game.Accounts.Get(170012, out created);
		Assert.Equal(99, account.Crystal);
		OwnedHero hero = account.Heroes.Single(h => h.Leader);
		Assert.Equal(new[] { "UNEQUIP hero " + hero.Key + " item 1", "EQUIP hero " + hero.Key + " item 1 slot 0", "EQUIP hero " + hero.Key + " item 7 slot 0" },
			serverLog.ToString().Split('\n').Where(l => l.Contains("<- C2S_HERO_")).Select(l => l.Substring(l.IndexOf("C2S_HERO_") + 9).Trim()));
		Assert.Equal(7, hero.WeaponKey);
		Assert.Null(account.FindItem(1));	// the replaced weapon is given up
	}
}
