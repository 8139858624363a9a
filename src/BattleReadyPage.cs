/*
 * Runs the pre-battle team setup screen. Each time the page is enabled it picks the deck and the
 * back page from StageManager.BattleType, resets the hero list, and redraws the join slots, scroll
 * checks and team power. Clicking heroes in the scroll or in the join slots adds, removes or swaps
 * deck entries. When ClientGlobalDefine.clientOnly is set these edits are applied locally and
 * redrawn at once; otherwise they are only sent with UnitDeckManager.SendDeckUpdate. Starting a
 * battle first checks that the deck is not empty, that there are enough mandolins, and that hero,
 * equipment and material slots are free; if all pass, the friend accompany popup is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using EN_SERVER_COMMON;

public class BattleReadyPage : RevertiblePage
{
	public UILabel unitCount;
	public UILabel keyCount;
	public UIToggle changeButton;
	public GameObject tabButtons;
	public GameObject deckTypeLabel;

	public GameObject scenarioModeButton;
	public GameObject questModeButton;
	public GameObject abyssRuinsModeButton;
	public GameObject dailyDungeonModeButton;

	public List<Transform> customHeroOrder;
	public GameObject heroIconPrefab;
	
	public UILabel teamBattlePower;
	public GameObject selectSlotEffect;
	public GameObject changeTouchMark;
	public GameObject cancelCollider;
	public GameObject cancelCollider2; // Pool 쪽 Cancel Collider

	public HeroScrollHandler heroScrollhandler;
	/// <summary>
	/// Key of the hero picked first in change mode. Zero means no hero has been picked yet, which
	/// ChangeJoinSlot relies on.
	/// </summary>
	private long changeOrgHeroKey;
	public HeroListSort sortButton;

	public HeroSalePage _heroSalePage;
	public EquipSalePage _equipSalePage;
	public MaterialSalePage _materialSalePage;

	public FriendAccompanyPopup friendAccompanyPopup;

	/// <summary>
	/// Popups registered through AddPrePagePopupWindow. They are shown or hidden together and the
	/// list is emptied on close.
	/// </summary>
	private List<GameObject> popupPrePage = new List<GameObject>();

	protected override void Awake( )
	{
		base.Awake( );
		Initialize( );
	}

	/// <summary>
	/// Without a UIWidget on cancelCollider, no join-slot icons are created. Each icon is placed on
	/// top of its customHeroOrder anchor and drawn one depth above the cancel collider.
	/// </summary>
	void Initialize()
	{
		goBackEvent = new ClientGlobalDefine.OnEvent(ResetScroll);
		heroScrollhandler.SetCallFunc(new BaseScroll.CallBackFunc(OnClickHeroSlot));//for header icons
		UIWidget uiWidget = this.cancelCollider.GetComponent<UIWidget>();
		if (uiWidget == null)
		{
			return;
		}

		for (int i = 0; i < customHeroOrder.Count; ++i)
		{
			GameObject heroObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(heroIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
			heroObject.name = "JoinHero_" + i.ToString();
			heroObject.transform.parent = customHeroOrder[i].transform;
			heroObject.transform.localPosition = Vector3.zero;
			heroObject.transform.localScale = Vector3.one;
			
			UIWidget heroObjectWidget = heroObject.GetComponent<UIWidget>();
			if (heroObjectWidget != null)
			{
				heroObjectWidget.depth = uiWidget.depth + 1;
			}
		}
	}

	/// <summary>
	/// Reset must run before base.OnEnable so that the deck and prevPage are already chosen.
	/// RefreshAll then draws the page using them.
	/// </summary>
	protected override void OnEnable()
	{
		if (this.friendAccompanyPopup != null)
		{
			this.friendAccompanyPopup.gameObject.SetActive(false);
		}

		Reset();
		base.OnEnable();

		RefreshAll();
	}

	public void OnDisable()
	{
		LobbyPage.Instance.ClosePrePagePopupWindow();
    }

	void Reset()
	{
		ISingletonDontDestroy<AcquiredUnitList>.Instance.unitListCategory = UnitListCategory.AllShowTab;
        sortButton.OnSoringReSet(AcquiredUnitList.Condition.NONE_NOTEXP_NOTSKILL , true);
        heroScrollhandler.Init();
        
		DeckSetting();
		changeButton.Set(false);
		tabButtons.SetActive(false);
		deckTypeLabel.SetActive(false);

		// The button, the labels and prevPage depend on the battle type. The abyss types show tabs
		// but leave prevPage unchanged, and other types change nothing here.
		if (StageManager.BattleType == ClientGameDefine.BattleType.Scenario)
		{
			scenarioModeButton.SetActive(true);
			prevPage = UIPageManager.GetPage("SongOfBardPage", "UI_Page");
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.Adventure)
		{
			deckTypeLabel.SetActive(true);
			prevPage = UIPageManager.GetPage("ChapterPage", "UI_Page");
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.DailyDungeon)
		{
			tabButtons.SetActive(true);
			prevPage = UIPageManager.GetPage("DailyDungeonPage", "UI_Page");
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.AbyssRuins || StageManager.BattleType == ClientGameDefine.BattleType.AbyssRuinsGold)
		{
			tabButtons.SetActive(true);
		}
		
		if (ResourceMenu.Instance != null)
		{
			ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Default);
		}
	}
    

    public override void RefreshAll()
	{
		base.RefreshAll();
		RefreshJoinHeroList();
        DisplayHeroCount();
        sortButton.OnSortingByCurrent();
	}

	public void DisplayHeroCount()
	{
		int allCount = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUsedSlotCount();
	}

	/// <summary>
	/// Opens the friend accompany popup only after CheckAbleToEnter passes; any failed check has
	/// already shown its own dialog.
	/// </summary>
	public void OnBattleStart()
	{
		if (CheckAbleToEnter() == false)
		{
			return;
		}

		StartBattleScene();
	}

	/// <summary>
	/// Checks run in order and stop at the first failure: first an empty deck, then the resources
	/// and slots checked by CheckResource.
	/// </summary>
	public bool CheckAbleToEnter()
	{
		//덱 설정 없이 진입한 경우
		if (0 == UnitDeckManager.GetCurrentUnitCount())
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_UnderUnitEmpty"));
			return false;
		}

		//자원 체크
		if (CheckResource() == false)
		{
			return false;
		}

		return true;
	}

	public void StartBattleScene()
	{
		if (this.friendAccompanyPopup != null)
		{
			this.friendAccompanyPopup.gameObject.SetActive(true);
		}
	}

	//자원 체크
	bool CheckResource()
	{
		// Every listed battle type needs the stage's NEED_MANDOLIN value. For example, with 3
		// needed and 2 owned, the key warning is shown and the method returns false.
		if (
			StageManager.BattleType == ClientGameDefine.BattleType.Scenario
			|| StageManager.BattleType == ClientGameDefine.BattleType.Adventure
			|| StageManager.BattleType == ClientGameDefine.BattleType.DailyDungeon
			|| StageManager.BattleType == ClientGameDefine.BattleType.AbyssRuins
			|| StageManager.BattleType == ClientGameDefine.BattleType.AbyssRuinsGold
			)
		{
			//필요한 돌림대 갯수
			int reqMandolin = ClientTableDataBaseDefine.Stage.GetIntColumn(StageManager.StageUniqueID, FieldStageInfo.FIELD.NEED_MANDOLIN);

			if (AccountDataManager.mandolin < reqMandolin)
			{
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Warning"), Localization.Get("msg_NotEnoughKey"));
				return false;
			}
		}

		//인벤 체크
		//정령
		string strSell = Localization.Get("DoSell");
		string g = Localization.Get("move_shop");

		// A full hero, equipment or material inventory opens a two-button dialog. One button goes
		// to that category's sale page and the other goes to the gacha store tab.
		if (false == ISingletonDontDestroy<AcquiredUnitList>.Instance.IsAddSlotCount())
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Warning"), Localization.Get("msg_NotEnough_Heroslot_And_Buy_Sell")
																	, new ClientGlobalDefine.OnEvent(OnConfirmSellHero), strSell
																	, new ClientGlobalDefine.OnEvent(OnConfirmGoToShop), g
																	);
			return false;
		}

		//장비
		if (false == ISingletonDontDestroy<ItemDataManager>.Instance.IsAddSlotCount())
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Warning"), Localization.Get("msg_NotEnough_Equipmentslot_And_Buy_Sell")
																	, new ClientGlobalDefine.OnEvent(OnConfirmSellEquip), strSell
																	, new ClientGlobalDefine.OnEvent(OnConfirmGoToShop), g
																	);
			return false;
		}
		//재료
		if (false == ISingletonDontDestroy<ItemDataMaterialManager>.Instance.IsAddSlotCount())
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Warning"), Localization.Get("msg_NotEnough_Materialslot_And_Buy_Sell")
																	, new ClientGlobalDefine.OnEvent(OnConfirmSellMaterial), strSell
																	, new ClientGlobalDefine.OnEvent(OnConfirmGoToShop), g
																	);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Skips CheckAbleToEnter and goes straight to the accompany popup.
	/// </summary>
	public void OnConfirmDialog()
	{
		StartBattleScene();
	}

	
	//인벤토리가 부족합니다 영웅판매
	public void OnConfirmSellHero()
	{
		_heroSalePage.OpenPage(this.gameObject);
	}
	//인벤토리가 부족합니다 장비판매
	public void OnConfirmSellEquip()
	{
		_equipSalePage.OpenPage(this.gameObject);
	}
	//인벤토리가 부족합니다 ,재료판매
	public void OnConfirmSellMaterial()
	{
		_materialSalePage.OpenPage(this.gameObject);
	}
	//인벤토리가 부족합니다 상점으로 이동
	public void OnConfirmGoToShop()
	{
		StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.eTAB_GACHA);
	}
    
    /// <summary>
    /// Only Scenario, Adventure and DailyDungeon pick a deck. The abyss types keep whatever
    /// CurrentDeck was set before.
    /// </summary>
    void DeckSetting()
	{
		if (StageManager.BattleType == ClientGameDefine.BattleType.Scenario)
		{
			UnitDeckManager.CurrentDeck = EN_SERVER_COMMON.__DECK__.DECK_SCENARIO;
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.Adventure)
		{
			UnitDeckManager.CurrentDeck = EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE;
		}
		else if (StageManager.BattleType == ClientGameDefine.BattleType.DailyDungeon)
		{
			UnitDeckManager.CurrentDeck = EN_SERVER_COMMON.__DECK__.DECK_WEEKDAY_DUNGEON;
		}
	}

	/// <summary>
	/// Turning change mode off also clears the picked hero key, so the next change starts from the
	/// first pick.
	/// </summary>
	void SetChangeState(bool _change)
	{
		if (_change)
		{
			cancelCollider.SetActive(true);
			cancelCollider2.SetActive(true);
		}
		else
		{
			cancelCollider.SetActive(false);
			cancelCollider2.SetActive(false);
			changeOrgHeroKey = 0;
		}

		ActiveSelectEffect();
	}

	/// <summary>
	/// Entering change mode clears any check marks left on the join slots.
	/// </summary>
	void ActiveSelectEffect()
	{
		if (!changeButton.isChecked)
		{
			changeTouchMark.SetActive(false);
		}
		else
		{
			changeTouchMark.SetActive(true);
			UnCheckJoinHero();
		}
	}

	void UnCheckJoinHero()
	{
		for (int i = 0; i < customHeroOrder.Count; ++i)
		{
			if (customHeroOrder[i] == null)
			{
				continue;
			}

			HeroSlot heroSlot = customHeroOrder[i].gameObject.GetComponentInChildren<HeroSlot>();
			if (heroSlot != null)
			{
				heroSlot.SetChecked(false, HeroCheckType.Default);
			}
		}
	}

    /// <summary>
    /// Scroll clicks are ignored in change mode. A checked hero is removed from the deck. An
    /// unchecked hero is added only if no hero with the same attribute is in the deck and fewer
    /// than 4 units are in it.
    /// </summary>
    public void OnClickHeroSlot(GameObject obj , bool enable)
    {


        if (changeButton.isChecked)
        {
            return;
        }

        HeroSlot heroSlot = obj.GetComponent<HeroSlot>();
        if (heroSlot == null)
        {
            return;
        }

        if (heroSlot.IsChecked)
        {
            // Removes the deck hero that matches this hero's ID, which may differ from the hero
            // clicked.
            long key = ClientGameDefine.GetSelectedSameAttributeHeroKey(heroSlot.uniqueID, UnitDeckManager.CurrentDeck);

            if (ClientGlobalDefine.clientOnly)
            {
                UnitDeckManager.RemoveUnit(key, UnitDeckManager.CurrentDeck);
                heroScrollhandler.UnRegister(key);
                RefreshJoinHeroList();
            }
            else
            {
                int slotIndex = UnitDeckManager.GetUnitSlotIndex(UnitDeckManager.CurrentDeck, key);

                // Sending key 0 for a slot index clears that slot on the server. The view is not
                // redrawn here.
                UnitDeckManager.SendDeckUpdate(UnitDeckManager.CurrentDeck, 0, slotIndex);
            }
        }
        else
        {
            if (ClientGameDefine.GetSelectedSameAttributeHeroKey(heroSlot.uniqueID, UnitDeckManager.CurrentDeck) != 0)
            {
                ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_JoinSameHero"));
            }
            else if (UnitDeckManager.GetUnitCount(UnitDeckManager.CurrentDeck) >= 4)
            {
                // The join limit is 4, so a deck with 4 units shows this notice and nothing is
                // added.
                ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_MaxJoinHeroSlot"));
            }
            else
            {
                if (ClientGlobalDefine.clientOnly)
                {
                    UnitDeckManager.AddUnit(heroSlot.uniqueKey, UnitDeckManager.CurrentDeck);
                    heroScrollhandler.RegisterSlot(obj, -1);
                    RefreshJoinHeroList();
                }
                else
                {
                    // Server mode places the hero in the first empty slot of the deck.
                    int slotIndex = UnitDeckManager.GetFirstEmptySlot(UnitDeckManager.CurrentDeck);
                    UnitDeckManager.SendDeckUpdate(UnitDeckManager.CurrentDeck, heroSlot.uniqueKey, slotIndex);
                }
            }
        }
    }

	/// <summary>
	/// In change mode the first click picks a filled slot and the second click on a different slot
	/// moves the picked hero there; clicking the same slot again only cancels the pick. Outside
	/// change mode, clicking a filled slot removes its hero.
	/// </summary>
	public void ChangeJoinSlot(GameObject _goSelectHeroIcon)
	{
		HeroSlot heroSlot = _goSelectHeroIcon.GetComponent<HeroSlot>();
		if (heroSlot == null)
		{
			return;
		}

		if (changeButton.isChecked)
		{
			if (changeOrgHeroKey == 0)
			{
				if (heroSlot.uniqueKey == 0)
				{
					return;
				}
				changeOrgHeroKey = heroSlot.uniqueKey;
				heroSlot.SetChecked(true, HeroCheckType.Effect);
			}
			else
			{
				if (changeOrgHeroKey != heroSlot.uniqueKey)
				{
					// The slot index comes from the object name after the "HeroSlot_" prefix, so
					// "HeroSlot_2" gives 2. A name without a number in that place makes int.Parse
					// throw.
					int slotIndex = int.Parse(_goSelectHeroIcon.name.Remove(0, "HeroSlot_".Length));
                    if (ClientGlobalDefine.clientOnly)
                    {
                        UnitDeckManager.SwapUnitByHeroID(UnitDeckManager.CurrentDeck, changeOrgHeroKey, slotIndex);
                        RefreshJoinHeroList();
                    }
                    else
                    {
                        UnitDeckManager.SendDeckUpdate(UnitDeckManager.CurrentDeck, changeOrgHeroKey, slotIndex);
                    }
				}

				// The pick is cleared and the check marks are removed after every second click,
				// whether or not a swap happened.
				changeOrgHeroKey = 0;
				UnCheckJoinHero();
			}
		}
		else
		{
			if (heroSlot.uniqueKey == 0)
			{
				return;
			}

            if (ClientGlobalDefine.clientOnly)
            {
                UnitDeckManager.RemoveUnit(heroSlot.uniqueKey, UnitDeckManager.CurrentDeck);
                heroScrollhandler.UnRegister(heroSlot.uniqueKey);
                RefreshJoinHeroList();
            }
            else
            {
                int slotIndex = UnitDeckManager.GetUnitSlotIndex(UnitDeckManager.CurrentDeck, heroSlot.uniqueKey);

                UnitDeckManager.SendDeckUpdate(UnitDeckManager.CurrentDeck, 0, slotIndex);
            }
		}
	}

	/// <summary>
	/// Join slot i shows deck entry i, so the deck list needs at least as many entries as
	/// customHeroOrder. An entry of 0 resets the slot to empty.
	/// </summary>
	public void RefreshJoinHeroList()
	{
		List<long> joinHeroList = UnitDeckManager.GetUnitList(UnitDeckManager.CurrentDeck);
		if (joinHeroList == null)
		{
			return;
		}

		for (int i = 0; i < customHeroOrder.Count; ++i)
		{
			if (customHeroOrder[i] == null)
			{
				continue;
			}
			
			HeroSlot heroSlot = customHeroOrder[i].gameObject.GetComponentInChildren<HeroSlot>();
			if (heroSlot == null )
			{
				continue;
			}
			
			if (joinHeroList[i] == 0)
			{
				heroSlot.Initialize();
			}
			else
			{
				heroSlot.Display(joinHeroList[i]);
			}
			
			ServerStat serverStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(joinHeroList[i]);
			if (serverStat != null)
			{
				heroSlot.SetLevel(serverStat.level, serverStat.maxLevel);
			}

			// Each refresh adds a ChangeJoinSlot click handler that passes the slot's own
			// GameObject.
			EventDelegate onClickEvent = new EventDelegate(this, "ChangeJoinSlot");
			onClickEvent.parameters[0] = ClientUtilityDefine.MakeParameter(heroSlot.gameObject, typeof(GameObject));
			EventDelegate.Add(heroSlot.eventButton.onClick, onClickEvent);
		}
		
		SetCheckInUnitTableList();
		DisplayTeamBattlePower();
	}

	void DisplayTeamBattlePower()
	{
		if (teamBattlePower != null)
		{
			// The n0 format adds group separators and no decimals; for example, 12345 shows as
			// "12,345" under an English culture.
			teamBattlePower.text = string.Format("{0:n0}", ClientGameDefine.CalculateTeamBattlePower());
		}
	}

	private void SetCheckInUnitTableList()
	{
		List<long> joinHeroList = UnitDeckManager.GetUnitList(UnitDeckManager.CurrentDeck);
		if (joinHeroList == null)
		{
			return;
		}
		// All scroll checks are cleared first, so heroes that have left the deck lose their mark
		// before the current deck keys are registered again.
		heroScrollhandler.UnRegisterAll();

		//여러 마리씩 꽂힌 hero종류를 찾아낸다.
		List<int> exceptIDs = new List<int>();
		for (int i = 0; i < joinHeroList.Count; ++i)
		{
			HeroSlot slot = heroScrollhandler.GetHeroSlot(joinHeroList[i]);
			if (slot == null)
			{
				continue;
			}
			int heroID = slot.uniqueID;
			if (!exceptIDs.Contains(heroID))
			{
				exceptIDs.Add(heroID);
			}
		}

		//체크 
		for (int i = 0; i < joinHeroList.Count; ++i)
		{
			heroScrollhandler.Register(joinHeroList[i]);
		}
	}

	/// <summary>
	/// Slot indices are parsed from the object names in the same way as in ChangeJoinSlot. The two
	/// entries are swapped locally, with no server update, and then redrawn.
	/// </summary>
	public void SwapSlotIcon(GameObject _slotIcon1, GameObject _slotIcon2)
	{
		int index1 = int.Parse(_slotIcon1.name.Remove(0, "HeroSlot_".Length));		// 0번째 문자열 부터 HeroSlot_ 문자열에 해당하는 문자 수 만큼 삭제한다.
		int index2 = int.Parse(_slotIcon2.name.Remove(0, "HeroSlot_".Length));

		UnitDeckManager.SwapUnit(UnitDeckManager.CurrentDeck, index1, index2);

		RefreshJoinHeroList();
	}

	public void OnClickChangeButton()
	{
		SetChangeState(changeButton.isChecked);
	}

	public void OnClickCancelCollider()
	{
		changeButton.Set(false);
		SetChangeState(false);
		UnCheckJoinHero();
	}

	public void OnHeroListTab()
	{
		ISingletonDontDestroy<AcquiredUnitList>.Instance.unitListCategory = UnitListCategory.AllShowTab;
	}

	public void OnFriendHeroTab()
	{
		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_UnderConstruction"));
	}

	/// <summary>
	/// Set as goBackEvent in Initialize. It resets the scroll position and then clicks the shared
	/// back button if one exists.
	/// </summary>
	void ResetScroll()
	{
		UIScrollView s = this.GetComponentInChildren<UIScrollView>();
		if (s != null)
		{
			s.ResetPosition();
		}

		if (GoBackButton.Instance != null)
		{
			GoBackButton.Instance.DoClick();
		}
	}

	//Pool연출은 닫기
	public void ClosePrePagePopupWindow()
	{
		VisiblePrePagePopupWindow( false );
		popupPrePage.Clear( );
	}
	//연출 팝업 추가
	public void AddPrePagePopupWindow( GameObject popup )
	{
		popupPrePage.Add( popup );
	}
	//팝업 카운트
	public int GetCountPrePagePopupWindow()
	{
		// Counts only the registered popups whose GameObject is active.
		int Count = 0;
		for(int i =0; i < popupPrePage.Count; ++i)
		{
			if( popupPrePage[i].gameObject.activeSelf == true )
			{
				Count += 1;
			}
		}
		return Count;
	}
	//팝업 켜기/끄기
	public void VisiblePrePagePopupWindow( bool show )
	{
		for(int i =0 ; i < popupPrePage.Count; ++i)
		{
			popupPrePage[i].gameObject.SetActive( show );
		}
	}

}
