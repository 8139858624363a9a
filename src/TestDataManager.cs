/*
 * Sets up a client-side test session from inspector data. Awake gives test heroes and test items
 * unique keys starting at 10000, marks the client as offline when not logged in, and parents
 * itself under the don't-destroy root. It then initializes tables through Main, starts atlas
 * loads, hides the lobby page and copies slotIndexUpdate into three slot managers.
 * LoadTestUnitData then feeds those keyed heroes, deck entries, items, materials and account
 * values into the game managers. Update turns the lobby page back on the first frame it finds it
 * inactive, then stops checking.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TestUnitData
{
	public int id;
	public ServerStat stat;
	public int uniqueKey;
}

[System.Serializable]
public class TestItemData
{
	public int uniqueKey;
	public ushort id;
}

[System.Serializable]
public class TestMaterialData
{
	public ushort id;
	public ushort count;
}

public class TestDataManager : ISingletonDontDestroy<TestDataManager>
{
	/// <summary>
	/// Static, so this list outlives any single instance and is shared across scenes.
	/// </summary>
	public static List<int> popupedMissionList = new List<int>();


	private int atlasLoadCount = 0;
	private int atlasLoadedCount = 0;

	private bool atlasLoaded = false;

	[Tooltip("테스트용 보유 유닛을 입력")]
	public ushort[] heroDeck = new ushort[4];

	public int slotIndexUpdate;

	/// <summary>
	/// Keys are assigned in Awake, so LoadTestUnitData relies on Awake having run first.
	/// </summary>
	public TestUnitData[] testPlayerHeroData;

	public TestItemData[] testPlayerItemData;
	public TestMaterialData[] testPlayerItemMaterialData;

	public TutorialType tutorial;

	private bool isLoaded;

	public TestDataManager() 
	{ }

	public void Awake()
	{
		// Index-based keys: the first hero gets 10000, the second 10001, and so on. Items use the
		// same numbering in their own manager.
		for (int j = 0; j < testPlayerHeroData.Length; j++)
			testPlayerHeroData[j].uniqueKey = 10000 + j;
		
		for (int j = 0; j < testPlayerItemData.Length; j++)
			testPlayerItemData[j].uniqueKey = 10000 + j;
		
		
		// Without a login the client runs in client-only mode.
		ClientGlobalDefine.clientOnly = !ClientGlobalDefine.isLogin;
		this.transform.parent = ClientGameDefine.GetRoot(ClientGameDefine.RootType.DontDestroySingleton);
		
		ISingletonDontDestroy<Main>.Instance.InitializeTDB();
		
		// 에틀라스 로딩
		LoadAtlas();
		
		// Hides the lobby page at start. Update shows it again on a later frame.
		GameObject acLobbyPage = UIPageManager.GetPage( "LobbyPage", "UI_Page" );
		if( acLobbyPage != null )
		{
			Main.SetCurrentScene(SceneType.Lobby);
			acLobbyPage.SetActive( false );
		}

		// The same slot counter seeds the item, material and hero managers so their keys stay in
		// step.
		ISingletonDontDestroy<ItemDataManager>.Instance.CurrentSlotCountID = slotIndexUpdate;
		ISingletonDontDestroy<ItemDataMaterialManager>.Instance.CurrentSlotCountID = slotIndexUpdate;
		ISingletonDontDestroy<AcquiredUnitList>.Instance.CurrentSlotCountID = slotIndexUpdate;
	}


	void LoadAtlas()
	{
		atlasLoadCount = 0;
		atlasLoadedCount = 0;

		atlasLoaded = false;

		atlasLoadCount++;
		// Replaces the incremented counter with the count LoadHeroAtlas returns. Every requested
		// atlas reports back through AtlasLoadCallBack.
		atlasLoadCount = ISingletonDontDestroy<AtlasManager>.Instance.LoadHeroAtlas(ABLoadingType.Lobby, AtlasLoadCallBack);

		atlasLoadCount++;
		ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(TypeATLAS.ATLAS.HERO_COMMON, ABLoadingType.Lobby, AtlasLoadCallBack);
		ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(TypeATLAS.ATLAS.ITEM_COMMON, ABLoadingType.Lobby, AtlasLoadCallBack);
	}

	public void LoadTestUnitData()
	{
		// Resets the deck manager before any hero or deck entry is added.
		ISingletonDontDestroy<UnitDeckManager>.Instance.Init();		// InitializeDeck

		UnitDeckManager.CurrentDeck = EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE;

		if (testPlayerHeroData == null)
			return;

		for (int i = 0; i < testPlayerHeroData.Length; i++)
		{
			// Every test hero is forced to 3 item slots before it is registered.
			testPlayerHeroData[i].stat.currentItemSlotCount = (byte)3;

			ISingletonDontDestroy<AcquiredUnitList>.Instance.AddHero(testPlayerHeroData[i].uniqueKey, testPlayerHeroData[i].id, testPlayerHeroData[i].stat);
		}

		// Only deck IDs that match an acquired hero are placed in the adventure deck. Other IDs
		// are silently skipped.
		for (int i = 0; i < heroDeck.Length; i++)
		{
			if (ISingletonDontDestroy<AcquiredUnitList>.Instance.IsAcquiredUnit(heroDeck[i]))
			{
				UnitDeckManager.AddUnit(heroDeck[i], EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE);
			}
		}


		// Returning here also skips the materials and account values below.
		if (testPlayerItemData == null)
			return;

		// One zero-filled pair of stat arrays is shared by every test item.
		byte[] statType = new byte[3];
		short[] statValue = new short[3];

		// Item 데이터 만들기
		for (int i = 0; i < testPlayerItemData.Length; i++)
		{
			ISingletonDontDestroy<ItemDataManager>.Instance.SetItem(testPlayerItemData[i].uniqueKey, testPlayerItemData[i].id, 5, 1, false, 5, statType, statValue);
		}

		// 재료 Item 데이터 만들기
		for (int i = 0; i < testPlayerItemMaterialData.Length; i++)
		{
			ISingletonDontDestroy<ItemDataMaterialManager>.Instance.SetItem(testPlayerItemMaterialData[i].id, testPlayerItemMaterialData[i].count, true);
		}


		// The gold value exceeds CommonDefine.maxGold (99999999), which caps the displayed amount.
		AccountDataManager.gold								=	999999999;
		AccountDataManager.crystal							=	999999999;
		AccountDataManager.level							=	1;
		// 10000 is the key Awake gives the first test hero, so that hero becomes the
		// representative one.
		AccountDataManager.RepresentHeroUniqueKey	=	10000;
	}

	/// <summary>
	/// Counts completed atlas loads and always returns true.
	/// </summary>
	public bool AtlasLoadCallBack(Object obj, int tdbUID)
	{
		atlasLoadedCount++;

		return true;
	}

	void Update()
	{
		if (atlasLoaded)
			return;

		GameObject acLobbyPage = UIPageManager.GetPage("LobbyPage", "UI_Page");
		// Waits until the page exists and is inactive. If the page is missing, the check repeats
		// every frame.
		if (acLobbyPage == null || acLobbyPage.activeSelf)
			return;
		acLobbyPage.SetActive(true);

		atlasLoaded = true;
	}

	protected override void OnDestroy() 
	{
	}
}
