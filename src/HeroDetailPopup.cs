/*
 * Shows a lobby popup with one owned hero's profile text, class, representative and per-stat
 * values, skill slots and equipped items. ShowPopUp is the entry point: it stores the hero key,
 * fetches the server stats, decides which action buttons are enabled, shows the popup and
 * refreshes each section. RefreshHeroInfo must run before RefreshStat because it creates
 * heroSlot_, whose level and star rank feed the total stats. Slot objects are created on the first
 * refresh and reused afterwards. Buttons pass the hero to the skill enchant or equipment pages and
 * hide or close this popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroDetailPopup : LobbyPopup
{
	/// <summary>
	/// Unique key of the shown hero, -1 until ShowPopUp sets it.
	/// </summary>
	public long heroUKEY = -1;
	/// <summary>
	/// Table ID of the hero, taken from the server stat in ShowPopUp and used for the table and
	/// localization lookups.
	/// </summary>
	public int heroUID = -1;

	/// <summary>
	/// Server stats fetched in ShowPopUp. RefreshStat reads the ID, key, level and star rank from
	/// it.
	/// </summary>
	private ServerStat stat;

	public UISprite heroClassTypeInInfo;
	public UISprite heroClassTypeBackInInfo;

	public UILabel heroNameInInfo_;
	public UILabel heroLevelInInfo_;
	public UILabel heroClassTypeInInfo_;
	public UILabel heroTitleInInfo_;
	public UILabel heroStoryInInfo_;

	public Transform heroSlotPos_;
	public GameObject heroSlotPrefab_;
	public UIToggle toggleButton_;
	private HeroSlot heroSlot_;


	public GameObject mainEquipPrefab_;
	public GameObject equipPrefab_;
	public Transform mainItemTransform;
	public Transform[] equipsItemTransform;
	private MainEquipmentSlot mainEquipSlot_;
	private EquipmentSlot[] equipSlots_;

	public GameObject skillPrefab_;
	public Transform[] skillPopupPos_ = new Transform[(int)(ServerStat._MAX.MAX_SKILL_SLOT)];
	public UIGrid heroSkillGrid_;
	private HeroSkillSlot[] skillSlots_;

	public UIScrollView statScrollView;	
	public UIScrollView scrollView;

	public UIGrid heroStatVal_;
	public UILabel heroAttackPower_;
	public UILabel heroMoveRange_;
	public UILabel heroInRange_;

    public UIButton buttonInventory;
    public UIButton buttonSkillEnchcnt;

	public void Initialize()
	{
	}

	void RefreshHeroInfo()
	{
        // The hero slot is instantiated once and reused, and later calls only redisplay it for the
        // current heroUKEY.
        if (heroSlot_ == null) {            
            GameObject obj = ClientGameDefine.CreateDynamicObject(heroSlotPrefab_, heroSlotPos_, SafeInstantiater.InstantiateType.None);
            heroSlot_ = obj.GetComponent<HeroSlot>();
        }
        heroSlot_.Display(heroUKEY, true);
			
		string nameKey = ClientTableDataBaseDefine.Hero.GetStringColumn(heroUID,FieldHero.FIELD.NAME);
        heroNameInInfo_.text = Localization.Get(nameKey);

		// The class label and class sprite are only filled when the class sprite reference is
		// assigned.
		if(heroClassTypeInInfo)
		{
			heroClassTypeInInfo_.text = ClientGameDefine.GetHeroClassString(heroUID);
			ClientGameDefine.GetUnitClassSprite(heroUID, heroClassTypeInInfo, heroClassTypeBackInInfo);
		}

		string storyString = ClientTableDataBaseDefine.Hero.GetStringColumn(heroUID,FieldHero.FIELD.INTRODUCE);
		heroStoryInInfo_.text = Localization.Get(storyString);
		
		ClientGameDefine.GetUnitTitle(heroUID, nameKey,heroTitleInInfo_);
	}

	public void ReSetStatScrollView()
	{
		if(statScrollView)
			statScrollView.ResetPosition();
	}

	public void ReSetStoryScrollView()
	{
		if(scrollView)
			scrollView.ResetPosition();
	}

    void RefreshStat()
	{
		int attackVal = 0;
		int moveVal = 0;
		int inRangeVal = 0;
		ClientGameDefine.GetHeroRepresentStat(heroUKEY, ref attackVal, ref moveVal, ref inRangeVal);

		if (heroAttackPower_)
		{
			heroAttackPower_.text = attackVal.ToString();
		}
		if (heroMoveRange_)
		{
			heroMoveRange_.text = moveVal.ToString();
		}
		if (heroInRange_)
		{
			heroInRange_.text = inRangeVal.ToString();
		}


		// Each child of the stat grid is one stat row carrying a UILabel and a HeroStatEnumType
		// that picks the stat index. With no rows the method returns here, so the scroll view is
		// not reset.
		List<Transform> childs = heroStatVal_.GetChildList();
		if (childs == null || childs.Count == 0) return;
		    
        float fVal = 0;
        LoadDBHeroStatInfo BaseStatInfo = new LoadDBHeroStatInfo();
        BaseStatInfo.fStat = new float[(int)HeroController._HERO_STAT._MAX];
        LoadDBHeroStatInfo UpStatInfo = new LoadDBHeroStatInfo();
        UpStatInfo.fStat = new float[(int)HeroController._HERO_STAT._MAX];
        
        // Base stats come from the server level and star rank, and totals come from heroSlot_'s
        // level and star rank. heroSlot_ must already exist, which RefreshHeroInfo ensures when it
        // is called first.
        HeroController.SetStat(stat.uniqueID, ref BaseStatInfo.fStat, stat.level, stat.starRank);
        HeroController.SetTotalStat(stat.uniqueKey, stat.uniqueID, heroSlot_.GetLevel(), heroSlot_.GetStarRank(), ref UpStatInfo.fStat);

		for (int i = 0; i < childs.Count; ++i)
		{
			Transform child = childs[i];
			if (child == null) continue;

			UILabel valText = child.gameObject.GetComponent<UILabel>();
			HeroStatEnumType type = child.gameObject.GetComponent<HeroStatEnumType>();

            // Both values are truncated to int before subtracting, and only a positive bonus is
            // appended in green. Base 120.7 and total 150.9 give 120 and 150, shown as "120 +
            // [00FF00FF]30". A total at or below the base shows the base alone.
            fVal = (int)BaseStatInfo.fStat[(int)type.type_];
			valText.text = fVal.ToString();

            fVal = (int)UpStatInfo.fStat[(int)type.type_] - fVal;
            if (fVal > 0)
            {
                valText.text = valText.text + " + [00FF00FF]" + ((int)fVal).ToString();
            }
		}
		
		ReSetStatScrollView();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

    public void ShowPopUp(long uniqueKey)
    {
        heroUKEY = uniqueKey;
        stat = AcquiredUnitList.Instance.GetHeroServerStat(heroUKEY);
		heroUID = stat.uniqueID;

        buttonInventory.isEnabled = true;
        buttonSkillEnchcnt.isEnabled = true;
        // Values 3 and 4 in this table column disable both the inventory and skill enchant
        // buttons. Both buttons are re-enabled first, so a previous hero's state does not carry
        // over.
        int DisableFuncTaget = ClientTableDataBaseDefine.Hero.GetintColumn(stat.uniqueID, FieldHero.FIELD.DISABLE_FUNCTARGET);        
        if (DisableFuncTaget == 3 || DisableFuncTaget == 4)
        {
            buttonInventory.isEnabled = false;
            buttonSkillEnchcnt.isEnabled = false;
        }

			#region Arena 도감에서 진입할 경우 강화,장비 비활성화.
			// This check runs after the table rule and can only turn buttons off, never back on.
			if(UIPageManager.currentPage.name == "ArenaHeroSelectPage")
			{
				buttonInventory.isEnabled = false;
				buttonSkillEnchcnt.isEnabled = false;			
			}
			#endregion

        // Show runs before the refreshes, and RefreshHeroInfo must precede RefreshStat because
        // RefreshStat uses heroSlot_.
        Show();

        RefreshHeroInfo();
        RefreshStat();
        RefreshSkillContents();
        RefreshItemContents();
    }

	protected override void OnDisable()
	{
		base.OnDisable();
		// The toggle is set back on each time the popup is disabled, so the next opening starts
		// with it checked.
		toggleButton_.Set(true);
	}

	public void OnClickSkillPlusButton(GameObject obj)
	{
		// obj must carry a HeroSkillEnchantPage, otherwise the click does nothing. This popup is
		// hidden and the hero is registered with the page before the page opens.
		HeroSkillEnchantPage HeroSkillEnchantPageClass = obj.GetComponent<HeroSkillEnchantPage>();
		if (HeroSkillEnchantPageClass != null)
		{
			Hide();
            HeroSkillEnchantPageClass.PreRegisteHero(heroUKEY, heroUID);
			HeroSkillEnchantPageClass.OnClickOpenPage();
		}
	}

	public void OnClickMainEquipAttributeIcon(GameObject obj)
	{
	}

	void RefreshSkillContents()
	{
		int i = 0;
		
		// Skill slots are created once, one per MAX_SKILL_SLOT position, and the grid is
		// repositioned only then. Later calls redisplay the existing slots for the current hero.
		if (skillSlots_ == null)
		{
			skillSlots_ = new HeroSkillSlot[(int)(ServerStat._MAX.MAX_SKILL_SLOT)];
			for(i = 0 ; i < (int)(ServerStat._MAX.MAX_SKILL_SLOT) ; ++i)
			{
				GameObject obj = ClientGameDefine.CreateDynamicObject(skillPrefab_, skillPopupPos_[i], SafeInstantiater.InstantiateType.None);
				skillSlots_[i] = obj.gameObject.GetComponent<HeroSkillSlot>();
				skillSlots_[i].Display(heroUKEY, i, true , true);

				if (skillPopupPos_.Length > i)
				{
					skillSlots_[i].SetClickType(HeroSkillSlot.ClickType.OpenSimplePopup, null);
				}
			}
			heroSkillGrid_.Reposition();
		}
		else
		{
			for(i = 0 ; i < (int)(ServerStat._MAX.MAX_SKILL_SLOT) ; ++i)
			{
				skillSlots_[i].Display(heroUKEY, i,true ,true );
				if (skillPopupPos_.Length > i)
				{
					skillSlots_[i].SetClickType(HeroSkillSlot.ClickType.OpenSimplePopup, null);
				}
			}
		}
	}

	public void RefreshItemContents()
	{
		 // Stats are fetched again here rather than read from the field, so this method reflects
		 // the current server stats even when called on its own.
		 ServerStat stat = AcquiredUnitList.Instance.GetHeroServerStat(heroUKEY);
		
		uint i = 0;
		GameObject obj;
		// One ItemInfo is reused for every slot: each found item is copied into it before display.
		// A missing item is replaced by a cleared ItemInfo, so the slot shows as empty.
		ItemDataManager.ItemInfo itemInfo = new ItemDataManager.ItemInfo();
	
		if (mainEquipSlot_ == null)
		{
			// The main equipment key is stored right after the regular equipment keys, at index
			// MAX_EQUIPMENT_SLOT, since i is still 0 here.
			ItemDataManager.ItemInfo findItem = ItemDataManager.Instance.GetItemInfo(stat.equipmentUniqueKey[((int)ServerStat._MAX.MAX_EQUIPMENT_SLOT) + i]);
			if (findItem == null)
			{
				findItem = new ItemDataManager.ItemInfo();
				findItem.Clear();
			}
			itemInfo.Copy(findItem);
			obj = ClientGameDefine.CreateDynamicObject(mainEquipPrefab_, mainItemTransform, SafeInstantiater.InstantiateType.None);
			mainEquipSlot_ = obj.gameObject.GetComponent<MainEquipmentSlot>();
			mainEquipSlot_.Display(itemInfo , false);

			// Click delegates are attached only when a slot is created, so repeated refreshes add
			// no duplicate handlers. The slot's own GameObject is passed to
			// OnClickHeroEquipedItem.
			EventDelegate tagetDelegate = new EventDelegate(this, "OnClickHeroEquipedItem"); 
			tagetDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(((Component)mainEquipSlot_).gameObject, typeof(GameObject));
			EventDelegate.Add(mainEquipSlot_.itemButton.onClick, tagetDelegate);
		}
		else
		{
			ItemDataManager.ItemInfo findItem = ItemDataManager.Instance.GetItemInfo(stat.equipmentUniqueKey[((int)ServerStat._MAX.MAX_EQUIPMENT_SLOT) + i]);
			if (findItem == null)
			{
				findItem = new ItemDataManager.ItemInfo();
				findItem.Clear();
			}
			itemInfo.Copy(findItem);
			mainEquipSlot_.Display(itemInfo , false);
		}

		if (equipSlots_ == null)
		{
			equipSlots_ = new EquipmentSlot[(int)ServerStat._MAX.MAX_EQUIPMENT_SLOT];
			for ( i = 0; i < (int)ServerStat._MAX.MAX_EQUIPMENT_SLOT; ++i)
			{
				ItemDataManager.ItemInfo findItem = ItemDataManager.Instance.GetItemInfo(stat.equipmentUniqueKey[i]);
				if (findItem == null)
				{
					findItem = new ItemDataManager.ItemInfo();
					findItem.Clear();
				}
				itemInfo.Copy(findItem);
				obj = ClientGameDefine.CreateDynamicObject(equipPrefab_, equipsItemTransform[i], SafeInstantiater.InstantiateType.None);
				obj.SetActive(true);
				equipSlots_[i] = obj.gameObject.GetComponent<EquipmentSlot>();
				equipSlots_[i].Display(itemInfo , false);

				EventDelegate tagetDelegate = new EventDelegate(this, "OnClickHeroEquipedItem"); 
				tagetDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(((Component)equipSlots_[i]).gameObject, typeof(GameObject));
				EventDelegate.Add(equipSlots_[i].itemButton.onClick, tagetDelegate);
			}
		}
		else
		{
			for ( i = 0; i < equipSlots_.Length; ++i)
			{
				ItemDataManager.ItemInfo findItem = ItemDataManager.Instance.GetItemInfo(stat.equipmentUniqueKey[i]);
				if (findItem == null)
				{
					findItem = new ItemDataManager.ItemInfo();
					findItem.Clear();
				}
				itemInfo.Copy(findItem);

				equipSlots_[i].Display(itemInfo , false);
			}
		}


		LockImageInit(stat.currentItemSlotCount);
	}

	/// <summary>
	/// The first slotCount slots are unlocked and the rest are locked. With four slots and
	/// slotCount 2, slots 0 and 1 unlock and slots 2 and 3 lock. slotCount must not exceed the
	/// number of slots.
	/// </summary>
	void LockImageInit(int slotCount)
	{
		
		for(int i = 0; i < slotCount; ++i)
		{
			equipSlots_[i].UnLockDisplay();
		}
		for(int i = slotCount; i < equipSlots_.Length; ++i)
		{
			equipSlots_[i].LockDisplay();
		}
	}

	public void OnClickItemPlusButton(GameObject obj)
	{
		EquipManagerPage EquipManagerPageClass = obj.GetComponent<EquipManagerPage>();
		if (EquipManagerPageClass != null)
		{
            // The hero is registered before the page refreshes or opens, so both use this hero. An
            // already active page is redrawn for this hero before OnClickOpenPage runs, and this
            // popup is closed last.
            EquipManagerPageClass.PreRegisteHero(heroUKEY);
            if (EquipManagerPageClass.gameObject.activeSelf)
                EquipManagerPageClass.RefreshPage();
			EquipManagerPageClass.OnClickOpenPage();
            CloseButton();
		}
	}

    public void OnClickHeroEquipedItem(GameObject obj)
    {   
        // A main equipment slot is checked first, then a regular one. If the item lookup by the
        // slot's unique key fails, no description popup is shown.
        MainEquipmentSlot MainItemInfo = obj.GetComponent<MainEquipmentSlot>();
        if(MainItemInfo != null) {
            ItemDataManager.ItemInfo Item = new ItemDataManager.ItemInfo();
            bool isSuccess = ItemDataManager.Instance.GetItemInfo(MainItemInfo.uniqueKey, ref Item);
            if (!isSuccess)
                return;

            LobbyPage.Instance.ShowEquipDesPopup(Item);
            return;
        }

        EquipmentSlot ItemInfo = obj.GetComponent<EquipmentSlot>();
        if (ItemInfo != null)
        {
            ItemDataManager.ItemInfo Item = new ItemDataManager.ItemInfo();
            bool isSuccess = ItemDataManager.Instance.GetItemInfo(ItemInfo.uniqueKey, ref Item);
            if (!isSuccess)
                return;

            LobbyPage.Instance.ShowEquipDesPopup(Item);
            return;
        }      
    }

    public void CloseButton()
    {
        // Deactivating the object also runs OnDisable, which resets the toggle.
        gameObject.SetActive(false);
    }
}
