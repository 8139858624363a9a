/*
 * A popup version of the battle request. Awake builds five monster icons once, each with a click
 * delegate that passes the icon itself. Enabling the popup reads the selected quest, sets the
 * scene ID and toggles the ready or complete state depending on whether the quest is cleared. The
 * popup sits at (-240,0,0) and moves to the origin while the monster info sub-popup is shown.
 * Enabling, disabling or hiding the sub-popup puts the popup back at (-240,0,0).
 */
using UnityEngine;

public class BattleRequestPopup : LobbyPopup
{
	private const int monsterSlotCount = 5;

	public UILabel nameLabel;
	public UILabel stageDescLabel;
	public UISprite difficultySprite;
	public UISprite typeSprite;
	public UISprite repeatSprite;

	public UILabel licenceExpLabel;
	public UILabel professionLabel;
	public UILabel professionExpLabel;
	public UILabel coinRewardLabel;

	public UIGrid appearMonsterGrid;
	public GameObject monsterIconPrefab;

	public RewardItemSlot[] rewardItem;

	public GameObject readyState;
	public GameObject completeState;

	private int questID;

	public MonsterInfoPopup monsterInfoPopup;
	private Vector3 orgPosition = new Vector3(-240.0f, 0.0f, 0.0f);

	private void Awake()
	{
		Initialize();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		questID = AdventurerAssociationManager.Instance.SelectQuestID;
		StageManager.SceneID = ClientTableDataBaseDefine.Stage.GetIntColumn(StageManager.StageUniqueID, FieldStageInfo.FIELD.SCENE_ID);

		SetState(questID);
		RefreshAll();
		HideSubPopup();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		HideSubPopup();
	}

	void Initialize()
	{
		// Creates monsterSlotCount icons named MonsterIcon_0 through MonsterIcon_4 under the grid.
		for (int i = 0; i < monsterSlotCount; i++)
		{
			GameObject monsterIcon = SafeInstantiater.Instance.SafeInstantiate(monsterIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
			monsterIcon.name = "MonsterIcon_" + i;
			monsterIcon.transform.parent = appearMonsterGrid.transform;
			monsterIcon.transform.localPosition = Vector3.zero;
			monsterIcon.transform.localScale = Vector3.one;

			MonsterSlot ms = monsterIcon.GetComponent<MonsterSlot>();
			// An icon without a MonsterSlot stays in the grid but gets no click handler and no
			// layer change.
			if (ms == null)
			{
				continue;
			}

			EventDelegate eventDelegate = new EventDelegate(this, "OnClickMonsterIcon");
			// Parameter 0 is the icon object itself, so OnClickMonsterIcon can tell which slot was
			// clicked.
			eventDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(monsterIcon.gameObject, typeof(GameObject));
			EventDelegate.Add(ms.eventButton.onClick, eventDelegate);
			ClientUtilityDefine.SetLayerRecursive(monsterIcon.transform, LayerMask.NameToLayer("UI_Popup"));
		}

		// The grid is repositioned once, after all icons have been added.
		appearMonsterGrid.Reposition();
	}

	public void HideSubPopup()
	{
		if(monsterInfoPopup != null)
		{
			monsterInfoPopup.gameObject.SetActive(false);
		}

		// The position is reset every time the sub-popup is hidden.
		transform.localPosition = orgPosition;
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
		DisplayQuestInfo();
		DisplayRewardInfo();
	}

	void SetState(int _questID)
	{
		if(AdventurerAssociationManager.Instance.IsClearedQuest(_questID))
		{
			readyState.SetActive(false);
			completeState.SetActive(true);
		}
		else
		{
			readyState.SetActive(true);
			completeState.SetActive(false);
		}
	}

	void DisplayQuestInfo()
	{
		UnitDeckManager.ClearSpawnEnemyInfo();
	}

	void DisplayRewardInfo()
	{
	}

	public void DisplayMonsterInfo(int _monsterID, int _level)
	{
		// Hiding first resets the position to orgPosition before the popup moves to the origin
		// below.
		HideSubPopup();

		if (monsterInfoPopup != null)
		{
			monsterInfoPopup.Display(_monsterID, _level);
		}

		transform.localPosition = Vector3.zero;
	}

	public void OnClickReadyButton()
	{
		StageManager.SetBattleType(ClientGameDefine.BattleType.Adventure);
		// The popup hides itself before BattleReadyPage is shown.
		Hide();
		UIPageManager.SetPage("BattleReadyPage");
	}

	public void OnClickMonsterIcon(GameObject _monsterIcon)
	{
		if (_monsterIcon == null)
		{
			return;
		}

		MonsterSlot monsterSlot = _monsterIcon.GetComponent<MonsterSlot>();
		// A uniqueKey of 0 marks an empty slot, and clicks on it are ignored.
		if (monsterSlot == null || monsterSlot.uniqueKey == 0)
		{
			return;
		}

		DisplayMonsterInfo(monsterSlot.uniqueID, monsterSlot.GetLevel());
	}
}
