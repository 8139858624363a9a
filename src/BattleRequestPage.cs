/*
 * Shows the selected adventure quest before battle: its icons, the party from the adventure deck,
 * and reward slots reset to their initial state. The party button switches to BattleReadyPage. The
 * start button sets the battle type, scene ID and current deck, checks that BattleReadyPage allows
 * entry, and sends a stage start for the selected quest ID.
 */
using UnityEngine;

public class BattleRequestPage : RevertiblePage
{
	public UILabel nameLabel;
	public UILabel stageDescLabel;
	public UISprite difficultySprite;
	public UISprite typeSprite;
	public UISprite repeatSprite;

	public UIGrid appearMonsterGrid;
	public UnitSlot[] joinHero;

	public UILabel licenceExpLabel;
	public UILabel professionLabel;
	public UILabel professionExpLabel;
	public UILabel coinRewardLabel;
	public UILabel enteranceCoinLabel; // 입장비

	public RewardItemSlot[] rewardItem;

	private int questID;

	protected override void OnEnable()
	{
		base.OnEnable();
		// The quest ID is read again on every enable, so the page shows the latest SelectQuestID.
		questID = AdventurerAssociationManager.Instance.SelectQuestID;
		RefreshAll();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
		DisplayQuestInfo();
		DisplayJoinHero();
		DisplayRewardInfo();
	}

	void DisplayQuestInfo()
	{
		// Spawn enemy info is cleared before the quest icons are set.
		UnitDeckManager.ClearSpawnEnemyInfo();
		ClientGameDefine.SetAdventureIcon(questID, difficultySprite, typeSprite, repeatSprite);

		int[] sceneID = new int[5];
		int[] spawnID = new int[5];
	}

	void DisplayJoinHero()
	{
		System.Collections.Generic.List<long> currentDeck = UnitDeckManager.GetUnitList(EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE);
		if(currentDeck == null)
		{
			return;
		}

		// Slot i shows deck entry i, so the deck needs at least as many entries as the slots that
		// have a HeroSlot.
		for (int i = 0; i < joinHero.Length; i++)
		{
			if (joinHero[i] == null)
			{
				continue;
			}

			HeroSlot hero = joinHero[i].gameObject.GetComponent<HeroSlot>();
			if (hero == null)
			{
				continue;
			}

			hero.Display(currentDeck[i]);

			ServerStat stat = AcquiredUnitList.Instance.GetHeroServerStat(currentDeck[i]);
			// The level is set only when a server stat exists for the hero.
			if (stat != null)
			{
				hero.SetLevel(stat.level, stat.maxLevel, true);
			}
		}
	}

	void DisplayRewardInfo()
	{
		for (int i = 0; i < rewardItem.Length; i++)
		{
			rewardItem[i].Initialize();
		}
	}

	public void OnClickPartyArrangementButton()
	{
		StageManager.SetBattleType(ClientGameDefine.BattleType.Adventure);
		gameObject.SetActive(false);
		UIPageManager.SetPage("BattleReadyPage");
	}

	public void OnClickRequestStartButton()
	{
		StageManager.SetBattleType(ClientGameDefine.BattleType.Adventure);
		// The scene ID is looked up from the StageUniqueID column before the entry check.
		StageManager.SceneID = ClientTableDataBaseDefine.Stage.GetIntColumn(StageManager.StageUniqueID, FieldStageInfo.FIELD.SCENE_ID);

		UnitDeckManager.CurrentDeck = EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE;
		GameObject pageObj = UIPageManager.GetPage("BattleReadyPage", "UI_Page");

		// Any missing page, component or failed entry check returns without sending the stage
		// start.
		if (pageObj == null)
		{
			return;
		}

		BattleReadyPage readyPage = pageObj.GetComponent<BattleReadyPage>();

		if (readyPage == null)
		{
			return;
		}

		if (readyPage.CheckAbleToEnter() == false)
		{
			return;
		}

		// The start request uses SelectQuestID read at click time, not the questID field.
		int stageID = AdventurerAssociationManager.Instance.SelectQuestID;

		AdventurerAssociationManager.Instance.SendQuestStageStart(stageID);
	}
	
	public void OnClickCloseButton()
	{
		gameObject.SetActive(false);
	}
}
