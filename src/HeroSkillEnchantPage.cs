/*
 * Lets the player pick a main hero and then one material hero from a scroll list, and pay gold to
 * raise the main hero's skills. Clicks in the list reach OnClickHeroSlot through the handler
 * callback and then OnClickHeroSlotOk. The first pick fills the main slot and narrows the list to
 * the same unit group, and the second pick fills the material slot and sets the cost. Confirming
 * in the popup calls SendHeroSkillEnchantReq, which plays the effect, and its end runs
 * HeroEnchantEnd to show the result and reload the same hero. The keys, isSelectSlot and stat are
 * shared across these steps, -1 marks an empty key, and Init clears them all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroSkillEnchantPage : RevertiblePage
{
	/// <summary>
	/// Four skill slot components, created on the first RefreshSkillSlots call and reused
	/// afterwards; null until then.
	/// </summary>
	private HeroSkillSlot[] skillSlots_ = null;
	
	// 메인 슬롯에 있는 영웅의 유니크키
	private int _heroUniqueID = -1;
	/// <summary>
	/// Key of the hero in the main slot; -1 means no main hero is chosen yet, and Init puts it back
	/// to -1.
	/// </summary>
	private long _heroUniqueKey = -1;

	/// <summary>
	/// Hero set by PreRegisteHero before the page is enabled, or the hero just enchanted; OnEnable
	/// and HeroEnchantEnd reselect it, and OnDisable clears it to -1.
	/// </summary>
	private int saveHeroID = -1;
	private long saveHeroUKEY = -1;
	private int selectedSlotIndex_;

	/// <summary>
	/// Key of the material hero; -1 means none, and SetCostLabel charges gold only when it is set.
	/// </summary>
	private long _heroMaterialUniqueKey = -1;

	/// <summary>
	/// Server stats of the main hero, fetched by RefreshContents and read by CheckSkillAllMax, the
	/// popup and the enchant request.
	/// </summary>
	private ServerStat stat = null;

	/// <summary>
	/// Gold cost shown on the label and checked against account gold; 0 while no material is
	/// chosen.
	/// </summary>
	private int needCost_;
	/// <summary>
	/// Index of the skill slot reported as changed, handed to the result popup in HeroEnchantEnd.
	/// </summary>
	private int changeSlotIndex = -1;
	
	// 강화 스크롤 핸들러..
	public HeroSettingPage settingPage_;
	public HeroScrollHandler handler_;
	public UITexture blurTexture_;
	public UIButton enchantButton_;

	// 스킬들..
	public UnityEngine.GameObject skillPrefab_;
	public UIGrid skillGrid_;
	public Transform[] SkillPos;
	public UILabel[] labelLevel;

	public GameObject heroPrefab_;
	public Transform mainSlotPos;
	public Transform materialSlotPos;
	/// <summary>
	/// Main and material slots are created once by RefreshSlot; selectHeroSlot holds the list entry
	/// last clicked.
	/// </summary>
	HeroSlot mainHeroSlot = null;
	HeroSlot materialHeroSlot = null;
	HeroSlot selectHeroSlot = null;

	/// <summary>
	/// False while the main hero is still to be picked; once true, the next picks go to the
	/// material slot.
	/// </summary>
	bool isSelectSlot = false;

	public UILabel materialCost;

	/// <summary>
	/// Cached CheckSkillAllMax result for the main hero; while true, materials can't be chosen and
	/// enchanting is refused.
	/// </summary>
	private bool isAllSkillMax = false;

	public GameObject mainSlotComment;
	public GameObject materialSlotComment;
	public GameObject maxMainSlotComment;

	// 강화 정보
	public HeroSkillEnchantPopup heroSillEnchantPopup;
	public HeroSkillEnchantResultPopup enchantResultPopup;

    public HeroListSort sortButton;

	public HelpPopupManager HelpManager;


	public UI_EnchantEffect enchantEffect;

	/// <summary>
	/// Refetches the stats for the current main key and redraws the main slot; a null stat hides
	/// the slot.
	/// </summary>
	void RefreshContents()
	{
		stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat( _heroUniqueKey);
		
		if(stat == null)
		{
			RefreshInfo(null);
		}
		else
		{
			RefreshInfo(stat);
		}
	}
	
	void RefreshInfo(ServerStat stat)
	{
		// Runs before the null check so the slot is reset or redrawn even when there are no stats.
		HeroSlotSetting();
		
		if(stat == null)
		{
			SetInfoEmpty();
			return;
		}
		
		DisplayHeroInfo();
	}
	
	void SetInfoEmpty()
	{
		if (mainHeroSlot)
		{
			mainHeroSlot.gameObject.SetActive( false);
		}
	}
	
	void HeroSlotSetting()
	{
		if( _heroUniqueKey == -1)
		{
			mainHeroSlot.Initialize();
		}
		else
		{
			mainHeroSlot.Display( _heroUniqueKey);
		}
	}
	
	void DisplayHeroInfo()
	{
		if (mainHeroSlot)
		{
			mainHeroSlot.gameObject.SetActive( true);
		}
	}
	
	/// <summary>
	/// On the first call it builds four slots under SkillPos, wires each click to
	/// OnClickHeroSkillSlot and repositions the grid. Later calls redisplay every slot for the
	/// current main hero and clear their checks. Labels read "level/max", e.g. "3/5", and are only
	/// rewritten when stat is non-null.
	/// </summary>
	void RefreshSkillSlots()
	{
		if(skillGrid_)
			skillGrid_.gameObject.SetActive(true);
		int loop = 0;

		if(skillSlots_ == null)
		{
			// The fixed count of four means SkillPos and labelLevel need at least four entries.
			skillSlots_ = new HeroSkillSlot[4];

			for(loop = 0; loop < 4; ++loop)
			{			
				GameObject slotObject = ClientGameDefine.CreateDynamicObject(skillPrefab_, SkillPos[loop]);
				skillSlots_[loop] = slotObject.gameObject.GetComponent< HeroSkillSlot>();
				skillSlots_[loop].ShowLevel(false);
				if(SkillPos.Length > loop)
					skillSlots_[loop].SetClickType(HeroSkillSlot.ClickType.OpenSimplePopup);


				EventDelegate enchantDelegate = new EventDelegate (this, "OnClickHeroSkillSlot");
				// The slot's own GameObject is passed as the click parameter so the handler gets
				// the clicked slot.
				enchantDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(skillSlots_[loop].gameObject, typeof(GameObject));
				EventDelegate.Add(skillSlots_[loop].button_.onClick, enchantDelegate);

				if(stat != null)
				{
					int level = stat.SkillLevelBySlotNumber(loop);
					int maxLevel = stat.SkillMaxLevelBySlotNumber(loop);
					labelLevel[loop].text = level+"/"+maxLevel;
				}

			}

			// 그리드
			skillGrid_.Reposition();
		}
		else
		{
			for(loop = 0; loop < 4; ++loop)
			{
				skillSlots_[loop].Display( _heroUniqueKey, loop, true);
				skillSlots_[loop].SetChecked(false, HeroSkillSlot.SkillCheckType.Default);
				if(SkillPos.Length > loop)
					skillSlots_[loop].SetClickType(HeroSkillSlot.ClickType.OpenSimplePopup);
				if(stat != null)
				{
					int level = stat.SkillLevelBySlotNumber(loop);
					int maxLevel = stat.SkillMaxLevelBySlotNumber(loop);
					labelLevel[loop].text = level+"/"+maxLevel;
				}
			}
		}
	}

	/// <summary>
	/// The cost comes from row 1 of the contents cost table only when a material is chosen, so with
	/// no material it is 0 and the enchant button is disabled. "{0:n0}" adds group separators, e.g.
	/// 12500 as "12,500" under an English culture.
	/// </summary>
	void SetCostLabel()
	{
		needCost_ = 0;
		if(_heroMaterialUniqueKey != -1)
		{
			needCost_ = ClientTableDataBaseDefine.Hero_Contents_Cost.GetintColumn(1, FieldHeroContentsCost.FIELD.COST);
		}

		if(materialCost)
			materialCost.text = string.Format("{0:n0}", needCost_);

		if(enchantButton_)
			enchantButton_.isEnabled = (needCost_ > 0);
	}
	
	/// <summary>
	/// Resets the page to its empty state and restores the unfiltered list.
	/// </summary>
	public override void RefreshAll()
	{
		base.RefreshAll();
		OnClickCancel();
	
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();

		// Creates the slots first; the Init that follows resets the selection keys again.
		OnOpenPage(null);

		Init();
        sortButton.OnSoringReSet(AcquiredUnitList.Condition.NONE_NOTEXP_NOTSKILL);

		// Same steps as picking a main hero in OnClickHeroSlotOk, applied to the preset hero.
		if (saveHeroUKEY != -1)
		{
			_heroUniqueKey = saveHeroUKEY;
			_heroUniqueID = saveHeroID;
            int UnitGroupID = ClientTableDataBaseDefine.Hero.GetintColumn(saveHeroID, FieldHero.FIELD.UNIT_GROUP_ID);
			// Narrows the list to heroes of the main hero's unit group, the material candidates.
			ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.SAMEGROUP_SKILL, UnitGroupID);
			handler_.UnRegisterAll();
			// Takes the main hero out of the list so it can't be picked as its own material.
			handler_.RemoveItem(saveHeroUKEY);
			RefreshContents();
			RefreshSkillSlots();
			isSelectSlot = true;
			isAllSkillMax = CheckSkillAllMax(stat);
			if (isAllSkillMax)
			{
				SetVisibleComment(true);
			}
			else
			{
				SetVisibleComment(false, false, true);
			}
		}
		else
		{

			handler_.Init();
		}
	}

	/// <summary>
	/// A later enable starts empty unless PreRegisteHero is called again.
	/// </summary>
	public void OnDisable()
	{
		saveHeroUKEY = -1;
		saveHeroID = -1;
	}
	
	void Start()
	{
		// The scroll handler reports list clicks to OnClickHeroSlot.
		handler_.SetCallFunc(OnClickHeroSlot);
	}
	
	public void OnClickCancel()
	{
		Init();
        SortListReSet();
	}

    void SortListReSet()
    {
        ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.NONE_NOTEXP_NOTSKILL);
        sortButton.OnSortingByCurrent();
    }

    /// <summary>
    /// Must be called before the page is enabled, because OnEnable is where the saved hero is read.
    /// </summary>
    public void PreRegisteHero(long heroUniqueKey, int heroUniqueID) 
	{
		saveHeroUKEY = heroUniqueKey;
		saveHeroID = heroUniqueID;
	}


	public override void OnClickOpenPage()
	{
		base.OnClickOpenPage();
	}
	
	public override void OnOpenPage(Texture blurTexture)
	{
		RefreshSlot();
		RefreshSkillSlots();
		
		if(_heroUniqueKey == -1)
		{
			_heroUniqueKey = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetFirstUnitUniqueKey();
			_heroUniqueID = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitUniqueID( _heroUniqueKey);			
		}

		// Opened behind its blur (OpenPageWithBlur) the page shows, as the other pages do; its own
		// OnEnable calls this again without a texture.
		if (blurTexture != null)
			blurTexture_.mainTexture = blurTexture;
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Clears the cached flags and keys, refreshes with key -1, hides both hero slots and the skill
	/// grid, and shows only the hint asking for a main hero.
	/// </summary>
	public void Init()
	{
		isAllSkillMax = false;
		_heroUniqueKey = -1;
		_heroMaterialUniqueKey = -1;

		changeSlotIndex = -1;

		handler_.UnRegisterAll();
		RefreshContents ();

		isSelectSlot = false;
		ClearAllSlot();

		SetCostLabel();

		mainHeroSlot.gameObject.SetActive(false);
		materialHeroSlot.gameObject.SetActive(false);

		if(skillGrid_)
			skillGrid_.gameObject.SetActive(false);
		SetVisibleComment(false, true, false);
		
	}

	/// <summary>
	/// Clicking a skill slot only clears the check marks on all slots.
	/// </summary>
	public void OnClickHeroSkillSlot(GameObject obj)
	{
		HeroSkillSlot slot = obj.GetComponent<HeroSkillSlot>();
		
		if(slot == null)
			return;

		for(int count = 0; count < skillSlots_.Length; count++)
		{
			skillSlots_[count].SetChecked(false, HeroSkillSlot.SkillCheckType.Default);
		}
	}

	/// <summary>
	/// The checks run in order: gold, then all skills at max, then a missing material. The gold
	/// check passes while the cost is 0, so a missing material is caught by the third check. Only
	/// when every check passes does the popup open, with SendHeroSkillEnchantReq as its confirm
	/// callback.
	/// </summary>
	public void OnClickSkillEnchantPopup()
	{
		if(AccountDataManager.gold < needCost_)
		{
			ClientGameDefine.MsgNotify("MSG_GOLD_SHORTAGE");
			return;
		}

		if(isAllSkillMax)
		{
			ClientGameDefine.MsgNotify(Localization.Get("msg_SkillEnchant_MAX"));
			return;
		}

		if(_heroMaterialUniqueKey == -1)
		{
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice" ), Localization.Get("msg_choosematerialhero" ));

            return;
		}

		if(heroSillEnchantPopup)
		{
			heroSillEnchantPopup.SetInfo(stat, needCost_,SendHeroSkillEnchantReq);
		}
	}

	
	/// <summary>
	/// Creates each hero slot once, wiring the main slot to OnClickMainCancel and the material slot
	/// to OnClickMaterialCancel.
	/// </summary>
	public void RefreshSlot()
	{
		if(mainHeroSlot == null)
		{
			GameObject TargetSlot = ClientGameDefine.CreateDynamicObject(heroPrefab_, mainSlotPos);
			AddClickEvent(TargetSlot, "OnClickMainCancel");
			TargetSlot.SetActive(true);
			mainHeroSlot = TargetSlot.GetComponent<HeroSlot>();
		}
		if(materialHeroSlot == null)
		{
			GameObject TargetSlot = ClientGameDefine.CreateDynamicObject(heroPrefab_, materialSlotPos);
			AddClickEvent(TargetSlot, "OnClickMaterialCancel");
			TargetSlot.SetActive(true);
			materialHeroSlot = TargetSlot.GetComponent<HeroSlot>();
		}
	}

	/// <summary>
	/// The object must carry both HeroSlot and UIButton; the object itself is passed to callFunc.
	/// </summary>
	public void AddClickEvent(GameObject obj, string callFunc)
	{
		HeroSlot slot = obj.GetComponent<HeroSlot>();
		
		EventDelegate enchantDelegate = new EventDelegate (this, callFunc);
		enchantDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(obj, typeof(GameObject));
		EventDelegate.Add(slot.GetComponent<UIButton>().onClick, enchantDelegate);
	}

	/// <summary>
	/// Clicking the main slot discards the whole selection and restores the unfiltered list.
	/// </summary>
	public void OnClickMainCancel(GameObject selectSlot)
	{
		Init();
        SortListReSet();
	}
	

	/// <summary>
	/// Unmarks that hero in the list, hides the material slot, resets the cost to 0 and shows the
	/// hint asking for a material.
	/// </summary>
	public void OnClickMaterialCancel(GameObject selectSlot)
	{
		HeroSlot slot = selectSlot.GetComponent<HeroSlot>();
		handler_.UnRegister(slot.uniqueKey);
		ClearAllSlot();
		_heroMaterialUniqueKey = -1;
		SetCostLabel();

		SetVisibleComment(false, false, true);
	}

	void ClearAllSlot()
	{
		if (materialHeroSlot != null) 
		{
			materialHeroSlot.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The leader-hero check applies only once a main hero is set, that is, when this pick would
	/// become the material.
	/// </summary>
	public void OnClickHeroSlot(GameObject obj, bool enable = false)
	{
		selectHeroSlot = obj.GetComponent<HeroSlot> ();
		if (selectHeroSlot == null)
			return;

		if (selectHeroSlot.uniqueKey == this._heroUniqueID)
			return;

		if (isSelectSlot)
		{
			if (selectHeroSlot.uniqueKey == AccountDataManager.RepresentHeroUniqueKey)
			{
				Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice" ), Localization.Get("msg_cant_use_material_leaderhero"));

				return;
			}
		}
		SelectHeroCheck();
	}

	void SelectHeroCheck()
	{
		OnClickHeroSlotOk();
	}

	/// <summary>
	/// Works in two phases keyed on isSelectSlot. For example, a first click on hero A makes A the
	/// main hero, a click on B makes B the material, and clicking B again removes it.
	/// </summary>
	public void OnClickHeroSlotOk()
	{
		if (selectHeroSlot == null)
			return;
		
		if (selectHeroSlot.uniqueKey == this._heroUniqueKey)
			return;

		if (isSelectSlot == false)
		{
			_heroUniqueKey = selectHeroSlot.uniqueKey;
			_heroUniqueID =  selectHeroSlot.uniqueID;
            int UnitGroupID = ClientTableDataBaseDefine.Hero.GetintColumn(_heroUniqueID, FieldHero.FIELD.UNIT_GROUP_ID);
			ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.SAMEGROUP_SKILL, UnitGroupID);
			handler_.UnRegisterAll();
			handler_.RemoveItem(selectHeroSlot.uniqueKey);
			RefreshContents();
			RefreshSkillSlots();
			isSelectSlot = true;

			isAllSkillMax = CheckSkillAllMax(stat);

			if (isAllSkillMax)
			{
				SetVisibleComment(true);
			}
			else
			{
				SetVisibleComment(false, false, true);
			}
		}
		else
		{
			// A checked entry is the current material, so clicking it again removes it.
			if (selectHeroSlot.IsChecked)
			{
				selectHeroSlot.SetChecked(false, HeroCheckType.Default);
				OnClickMaterialCancel(selectHeroSlot.gameObject);

				SetVisibleComment(false, false, true);

				return;
			}

			if (isAllSkillMax)
			{
				SetVisibleComment(true);
				return;
			}

			// Only one material is allowed; if the slot is already shown, the player is notified
			// instead.
			if(materialHeroSlot.gameObject.activeSelf)
			{
				Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice" ), Localization.Get("msg_NotSelectItem"));

				return;
			}

			handler_.UnRegisterAll();
			// UnRegisterAll first clears any earlier mark, so only this entry stays marked.
			handler_.RegisterSlot(selectHeroSlot.gameObject, -1);
			_heroMaterialUniqueKey = selectHeroSlot.uniqueKey;
			materialHeroSlot.gameObject.SetActive(true);
			materialHeroSlot.Display(_heroMaterialUniqueKey);

			SetVisibleComment(false);
			SetCostLabel();
		}

	}

	/// <summary>
	/// A skill counts as done when its level equals its max or is 0. For example, levels 5/5, 0/3,
	/// 2/4 and 1/1 give false, because slot 2 is not done.
	/// </summary>
	bool CheckSkillAllMax(ServerStat checkStat)
	{
		bool isAllMax = false;
		bool checkOne = false;
		bool checkTwo = false;
		bool checkThree = false;
		bool checkFour = false;


		if (checkStat.SkillLevelBySlotNumber(0) == checkStat.SkillMaxLevelBySlotNumber(0) || checkStat.SkillLevelBySlotNumber(0) == 0)
		{
			checkOne = true;
		}
		if (checkStat.SkillLevelBySlotNumber(1) == checkStat.SkillMaxLevelBySlotNumber(1) || checkStat.SkillLevelBySlotNumber(1) == 0)
		{
			checkTwo = true;
		}
		if (checkStat.SkillLevelBySlotNumber(2) == checkStat.SkillMaxLevelBySlotNumber(2) || checkStat.SkillLevelBySlotNumber(2) == 0)
		{
			checkThree = true;
		}
		if (checkStat.SkillLevelBySlotNumber(3) == checkStat.SkillMaxLevelBySlotNumber(3) || checkStat.SkillLevelBySlotNumber(3) == 0)
		{
			checkFour = true;
		}

		if (checkOne && checkTwo && checkThree && checkFour)
		{
			isAllMax = true;
			return isAllMax;
		}

		return isAllMax;
	}

	// 변경될 스킬의 슬롯인덱스..
	public void ShowEffect(ServerStat stat, int slotIndex)
	{
		changeSlotIndex = slotIndex;
		enchantEffect.EffectStart();
	}

	/// <summary>
	/// Shows the result for the saved hero and the changed slot, refreshes the resource bar, resets
	/// the page and reselects the same hero so the player can enchant again.
	/// </summary>
	public void HeroEnchantEnd()
	{
		if(enchantResultPopup)
		{
			enchantResultPopup.SetInfo(saveHeroUKEY, changeSlotIndex);
		}
		enchantEffect.gameObject.SetActive(false);
		ResourceMenu.Instance.OnDisplay();

        Init();
        if (saveHeroUKEY != -1)
        {
            _heroUniqueKey = saveHeroUKEY;
            _heroUniqueID = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitUniqueID(_heroUniqueKey);
            int UnitGroupID = ClientTableDataBaseDefine.Hero.GetintColumn(_heroUniqueID, FieldHero.FIELD.UNIT_GROUP_ID);
            ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.SAMEGROUP_SKILL, UnitGroupID);
            handler_.UnRegisterAll();
            handler_.RemoveItem(saveHeroUKEY);
            RefreshContents();
            RefreshSkillSlots();
            isSelectSlot = true;

            isAllSkillMax = CheckSkillAllMax(stat);

            if (isAllSkillMax)
            {
                SetVisibleComment(true);
            }
            else
            {
                SetVisibleComment(false, false, true);
            }
        }
	}

	/// <summary>
	/// Each flag shows one hint, and omitted flags hide theirs, so SetVisibleComment(false) hides
	/// all three.
	/// </summary>
	void SetVisibleComment(bool maxMainSlot = false, bool noMainSlot = false, bool noMaterialSlot = false)
	{
		if(maxMainSlotComment)
			maxMainSlotComment.SetActive(maxMainSlot);

		if(mainSlotComment)
			mainSlotComment.SetActive(noMainSlot);

		if(materialSlotComment)
			materialSlotComment.SetActive(noMaterialSlot);

	}

	public void SendHeroSkillEnchantReq()
	{
		// Saved first so HeroEnchantEnd can reselect this hero after Init clears the main key.
		saveHeroUKEY = _heroUniqueKey;
		List<long> materials = new List<long>();
		materials.Add(_heroMaterialUniqueKey);

		enchantEffect.SetData(saveHeroUKEY, materials, HeroEnchantEnd);

		Main.Instance.SetTouchBlock(true);

		// In client-only mode the result is simulated: the material is removed, skill 0 moves to
		// its next index, the stat is stored, the effect plays for slot 0 and the gold is deducted
		// locally.
		if (ClientGlobalDefine.clientOnly)
		{
			ISingletonDontDestroy<AcquiredUnitList>.Instance.RemoveHero(_heroMaterialUniqueKey);

			var attribute = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Hero.GetintColumn(_heroUniqueID,
				FieldHero.FIELD.ATTRIBUTE);
			// Looks up skill 0's previous index, then that index's next index, and writes the
			// result back into skill 0.
			var prevSkillIndex = ClientTableDataBaseDefine.Skill.GetIntColumn( stat.skillIndex[0], attribute, TypeSKILL.SKILL.PREVIOUS_SKILL_INDEX);
			var resultSkillIndex = ClientTableDataBaseDefine.Skill.GetIntColumn( (uint)prevSkillIndex, attribute, TypeSKILL.SKILL.NEXT_SKILL_INDEX);
			stat.skillIndex[0] = (ushort)resultSkillIndex;

			ISingletonDontDestroy<AcquiredUnitList>.Instance.SetHeroStat( stat.uniqueKey, stat);
			ShowEffect(stat, 0);
			
			ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.GOLD, AccountDataManager.gold - needCost_);
		}
		else
		{
			ISingletonDontDestroy<AcquiredUnitList>.Instance.SendHeroSkillEnchantReq(stat, _heroMaterialUniqueKey,
				ShowEffect);
		}
	}

	/// <summary>
	/// Opens the help popup on the skill strengthening description tab.
	/// </summary>
	public void OnTouchHelpButton()
	{
		HelpManager.InitDescTab(TypeHELP.HELP.SKILL_STRENGTHEN_DESCRIPTION);
	}
}
