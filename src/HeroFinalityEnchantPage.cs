/*
 * Runs a page where the player picks a target hero and then one other hero as material, shows the
 * target's six equipment slots as locked or unlocked, prices the step from a cost table, and sends
 * it to a local simulation or to the server. List clicks go from OnClickHeroSlot to
 * OnClickHeroSlotOk: the first pick sets heroUKEY and isSelectSlot, and later picks set or clear
 * materialUniqueKey. The fields heroUKEY, materialUniqueKey, stat and needCost_ hold the shared
 * state. RefreshContents reloads stat from AcquiredUnitList, and SetCostLabel recomputes needCost_
 * and the button state. Init and OnClickCancel return everything to the no-hero state, and the
 * same reset ends each finished enchant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroFinalityEnchantPage : RevertiblePage
{
	/// <summary>
	/// Unique key of the chosen target hero. -1 means none; RefreshHeroSlot and Init both test for
	/// that value.
	/// </summary>
	private long heroUKEY = -1L;

	/// <summary>
	/// Copy of heroUKEY taken in SendHeroFinalityEnchant and handed to the effect.
	/// </summary>
	private long saveHeroUKEY = -1L;

	private HeroSlot heroSelectSlot_;

	/// <summary>
	/// Unique key of the chosen material hero, or -1 when there is none. While it is -1,
	/// SetCostLabel prices nothing and ClickFinalityEnchantButton stops at a notice.
	/// </summary>
	private long materialUniqueKey = -1L;

	/// <summary>
	/// Gold price of the current step. It is 0 when no material is chosen, and it also enables or
	/// disables the level-up button.
	/// </summary>
	private int needCost_;

	/// <summary>
	/// Server stat of the target hero, reloaded by RefreshContents. It is null when heroUKEY
	/// matches no acquired hero.
	/// </summary>
	private ServerStat stat;

	/// <summary>
	/// Slot clicked last in the hero list, read by SelectHeroCheck and OnClickHeroSlotOk.
	/// </summary>
	private HeroSlot _selectHeroSlot;

	public HeroScrollHandler handler_;

	public UITexture blurTexture_;

	public GameObject heroPrefab_;

	public Transform heroSelectSlotPos_;

	public Transform materialSlotPos_;

	/// <summary>
	/// Icon built from heroPrefab_ by CreateSellSlot under materialSlotPos_. It is active only
	/// while a material is shown, and OnClickHeroSlotOk tests that to refuse a second material.
	/// </summary>
	private Transform materialSlot_;

	private Transform emptySlot_;

	public UILabel heroNameLabel;

	public UILabel heroClassNameLabel;

	public UILabel heroTranscendLabel;

	public UILabel materialCost;

	public UIButton buttonLevelUp;

	/// <summary>
	/// False until a target is chosen. After that, list clicks pick or release the material instead
	/// of the target.
	/// </summary>
	private bool isSelectSlot;

	public GameObject enchantSlotComment;

	public GameObject materialSlotComment;

	public GameObject maxFinalityEnchantComment;

	public GameObject equipPrefab_;

	/// <summary>
	/// RefreshItemContents reads entries 0 through 5 of this array, one parent per equipment icon.
	/// </summary>
	public Transform[] equipsItemTransform;

	/// <summary>
	/// Built with six entries on the first RefreshItemContents call and reused on later calls.
	/// </summary>
	private EquipmentSlot[] equipSlots_;
    
	public HeroReinfocePopup _heroFinalityEnchantPopup;

	public HeroFinalityEnchantResult_Popup enchantResultPopup;

	public UI_FinalityEnchant enchantEffect;

	public HeroListSort sortButton;

	public HelpPopupManager HelpManager;

	/// <summary>
	/// Reloads stat for heroUKEY. With no stat the view is cleared; with fewer than six unlocked
	/// item slots it is filled; at six or more the view is left as it was. The cost label is
	/// recomputed in every case.
	/// </summary>
	private void RefreshContents()
	{
		this.stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(this.heroUKEY);
		if (this.stat == null)
		{
			this.RefreshInfo(null);
		}
		else if (this.stat.currentItemSlotCount < 6)
		{
			this.RefreshInfo(this.stat);
		}
		else
		{
		}
		this.SetCostLabel();
	}

	private void RefreshHeroSlot()
	{
		// The target icon is built only once, and it stays hidden until DisplayHeroInfo activates
		// it.
		if (this.heroSelectSlot_ == null)
		{
			GameObject heroIcon = ClientGameDefine.CreateDynamicObject(this.heroPrefab_, this.heroSelectSlotPos_, SafeInstantiater.InstantiateType.None);
			this.heroSelectSlot_ = heroIcon.gameObject.GetComponent<HeroSlot>();
			IconScaleModifier scaleModifier = this.heroSelectSlotPos_.GetComponent<IconScaleModifier>();
			scaleModifier.CopyComponentToChild();
			this.heroSelectSlot_.gameObject.SetActive(false);
		}
		if (this.heroUKEY == -1L)
		{
			this.heroSelectSlot_.Initialize();
		}
		else
		{
			this.heroSelectSlot_.Display(this.heroUKEY, true);
		}

		// Clicking the target icon routes to OnClickCancel, which resets the whole page.
		UIButton selectSlotButton = this.heroSelectSlot_.GetComponent<UIButton>();
		if (selectSlotButton)
		{
			EventDelegate value = new EventDelegate(this, "OnClickCancel");
			EventDelegate.Add(selectSlotButton.onClick, value);
		}
	}

	private void RefreshInfo(ServerStat stat)
	{
		// The icon and the equipment slots are refreshed before the null test, so a missing stat
		// still leaves them drawn empty before the labels are blanked.
		this.RefreshHeroSlot();
		this.RefreshItemContents();
		if (stat == null)
		{
			this.SetInfoEmpty();
			return;
		}
		this.DisplayHeroInfo();
	}

	private void DisplayHeroInfo()
	{
		// The codename column is both the localization key for the name label and the input for
		// the title label.
		string stringColumn = ClientTableDataBaseDefine.Hero.GetStringColumn(this.stat.uniqueID, FieldHero.FIELD.codename, false);
		if (this.heroClassNameLabel)
		{
			ClientGameDefine.GetUnitTitle(this.stat.uniqueID, stringColumn, this.heroClassNameLabel);
		}
		if (this.heroNameLabel)
		{
			this.heroNameLabel.text = Localization.Get(stringColumn);
		}
		if (this.heroSelectSlot_)
		{
			this.heroSelectSlot_.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Fills the equipment icons from stat.equipmentUniqueKey. The first call instantiates six
	/// icons; later calls only redraw the existing ones. Afterwards, slots at or past
	/// currentItemSlotCount are drawn locked, and all of them are locked when stat is null.
	/// </summary>
	public void RefreshItemContents()
	{
		uint slot = 0u;
		ItemDataManager.ItemInfo displayInfo = new ItemDataManager.ItemInfo();
		if (this.equipSlots_ == null)
		{
			this.equipSlots_ = new EquipmentSlot[6];
			slot = 0u;
			while (slot < 6u)
			{
				ItemDataManager.ItemInfo itemInfo = null;
				if (this.stat != null)
				{
					itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(this.stat.equipmentUniqueKey[(int)slot]);
				}
				if (itemInfo == null)
				{
					itemInfo = new ItemDataManager.ItemInfo();
					itemInfo.Clear();
				}
				// Each slot is shown from the shared displayInfo copy, and an empty cleared item
				// stands in when there is no stat or no item for that key.
				displayInfo.Copy(itemInfo);
				GameObject equipIcon = ClientGameDefine.CreateDynamicObject(this.equipPrefab_, this.equipsItemTransform[(int)slot], SafeInstantiater.InstantiateType.None);
				this.equipSlots_[(int)slot] = equipIcon.gameObject.GetComponent<EquipmentSlot>();
				this.equipSlots_[(int)slot].Display(displayInfo, false);
				// The scale modifier lives on the parent of the first slot transform, and it is
				// updated after each new icon is created.
				IconScaleModifier component = this.equipsItemTransform[0].parent.gameObject.GetComponent<IconScaleModifier>();
				if (component)
				{
					component.UpdateScale();
				}
				slot += 1u;
			}
		}
		else
		{
			slot = 0u;
			// Redraw path: the icons already exist, so only their contents change.
			while (slot < this.equipSlots_.Length)
			{
				ItemDataManager.ItemInfo itemInfo = null;
				if (this.stat != null)
				{
					itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(this.stat.equipmentUniqueKey[(int)slot]);
				}
				if (itemInfo == null)
				{
					itemInfo = new ItemDataManager.ItemInfo();
					itemInfo.Clear();
				}
				displayInfo.Copy(itemInfo);
				this.equipSlots_[(int)slot].Display(displayInfo, false);
				slot += 1u;
			}
		}
		// Example: a currentItemSlotCount of 4 unlocks slots 0 to 3 and locks slots 4 and 5.
		if (this.stat == null)
		{
			this.LockImageInit(0);
		}
		else
		{
			this.LockImageInit((int)this.stat.currentItemSlotCount);
		}
	}

	private void SetInfoEmpty()
	{
		if (this.heroNameLabel)
		{
			this.heroNameLabel.text = string.Empty;
		}
		if (this.heroClassNameLabel)
		{
			this.heroClassNameLabel.text = string.Empty;
		}
		if (this.heroSelectSlot_)
		{
			this.heroSelectSlot_.gameObject.SetActive(false);
		}
	}

	private void SetCostLabel()
	{
		// The cost resets to 0 first, so with no material the label shows 0 and the button is
		// disabled.
		this.needCost_ = 0;
		if (this.materialUniqueKey != -1L)
		{
			// The cost row is chosen by currentItemSlotCount minus 2. For example, a hero with 4
			// unlocked slots looks up cnt 2.
			this.needCost_ = ClientTableDataBaseDefine.Hero_Contents_Cost.GetintTwoField(2, FieldHeroContentsCost.FIELD.cnt, (int)(this.stat.currentItemSlotCount - 2), FieldHeroContentsCost.FIELD.Type, FieldHeroContentsCost.FIELD.Value);
		}
		if (this.materialCost)
		{
			// The {0:n0} format adds group separators and no decimals, so 12000 shows as 12,000
			// under an English culture.
			this.materialCost.text = string.Format("{0:n0}", this.needCost_);
		}
		if (this.buttonLevelUp)
		{
			this.buttonLevelUp.isEnabled = (this.needCost_ > 0);
		}
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
		// After the base refresh, the page drops any selection and re-sorts the list.
		this.OnClickCancel();
	}

	private void Start()
	{
		// List clicks are routed to OnClickHeroSlot. The material icon is created here once, and
		// ClearAllSlot resets it afterwards.
		this.handler_.SetCallFunc(new BaseScroll.CallBackFunc(this.OnClickHeroSlot));
		this.CreateSellSlot();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Each enable clears the selection first, then sorts the list by MAXSTAR_NOMAXSLOT before
		// the scroll handler rebuilds it.
		this.Init();
		this.sortButton.OnSoringReSet(AcquiredUnitList.Condition.MAXSTAR_NOMAXSLOT, false);
		this.handler_.Init();
	}

	public void Init()
	{
		// Both keys are cleared before RefreshContents, so stat becomes null and the view empties.
		// After that, only enchantSlotComment stays visible.
		this.heroUKEY = -1L;
		this.materialUniqueKey = -1L;
		this.handler_.UnRegisterAll();
		this.RefreshContents();
		this.isSelectSlot = false;
		this.ClearAllSlot();
		this.CommentVisible(true, false, false);
	}

	public void OnClickCancel()
	{
		this.Init();
		// Resets the selection state and also reapplies the list sort.
		this.SortListReSet();
	}

	private void SortListReSet()
	{
		ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.MAXSTAR_NOMAXSLOT, 0, -1);
		this.sortButton.OnSortingByCurrent();
	}

	public void OnDisable()
	{
	}

	public void CreateSellSlot()
	{
		// The material icon reuses the hero icon prefab. It is hidden until a material is picked.
		GameObject gameObject = ClientGameDefine.CreateDynamicObject(this.heroPrefab_, this.materialSlotPos_.transform, SafeInstantiater.InstantiateType.None);
		this.AddClickEvent(gameObject, "OnClickMaterialCancel");
		this.materialSlot_ = gameObject.transform;
		IconScaleModifier component = this.materialSlotPos_.gameObject.GetComponent<IconScaleModifier>();
		if (component)
		{
			component.UpdateScale();
		}
		gameObject.SetActive(false);
	}

	public void AddClickEvent(GameObject obj, string callFunc)
	{
		HeroSlot component = obj.GetComponent<HeroSlot>();
		EventDelegate value = new EventDelegate(this, callFunc);
		// The clicked GameObject is bound as the delegate's first parameter, which is how
		// OnClickMaterialCancel receives its slot.
		value.parameters[0] = ClientUtilityDefine.MakeParameter(obj, typeof(GameObject));
		EventDelegate.Add(component.GetComponent<UIButton>().onClick, value);
	}

	public void OnClickMaterialCancel(GameObject selectSlot)
	{
		// Removes the slot's key from the list's checked set, clears the material, and shows the
		// material prompt again.
		HeroSlot component = selectSlot.GetComponent<HeroSlot>();
		this.handler_.UnRegister(component.uniqueKey);
        this.ClearAllSlot();

        this.CommentVisible(false, true, false);
	}

	public override void OnOpenPage(Texture blurTexture)
	{
		this.blurTexture_.mainTexture = blurTexture;
		// Contents are refreshed before the page becomes active, so the first visible frame shows
		// current data.
		this.RefreshContents();
		base.gameObject.SetActive(true);
	}

	public void OnClickHeroSlot(GameObject obj, bool enable = false)
	{
		this._selectHeroSlot = obj.GetComponent<HeroSlot>();
		if (this._selectHeroSlot == null)
		{
			return;
		}
		// Once a target is set, the next pick would become material, so the account's
		// representative hero is refused with a notice.
		if (this.isSelectSlot && this._selectHeroSlot.uniqueKey == AccountDataManager.RepresentHeroUniqueKey)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_cant_use_material_leaderhero"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
			return;
		}
		this.SelectHeroCheck();
	}

	private void SelectHeroCheck()
	{
		this.OnClickHeroSlotOk(this._selectHeroSlot);
	}

	public void OnClickHeroSlotOk(HeroSlot obj)
	{
		if (this._selectHeroSlot == null)
		{
			return;
		}
		// Clicking the current target again does nothing.
		if (this._selectHeroSlot.uniqueKey == this.heroUKEY)
		{
			return;
		}
		if (!this.isSelectSlot)
		{
            // 타겟을 선택
			this.heroUKEY = this._selectHeroSlot.uniqueKey;
			// The target is removed from the list so that it can't also be chosen as material.
			this.handler_.UnRegisterAll();
			this.handler_.RemoveItem(this._selectHeroSlot.uniqueKey);
			this.isSelectSlot = true;
			this.RefreshContents();
			// More than six unlocked slots shows the max notice; six or fewer shows the material
			// prompt.
			if (this.stat.currentItemSlotCount > 6)
			{
				this.CommentVisible(false, false, true);
			}
			else
			{
				this.CommentVisible(false, true, false);
			}
		}
		else
		{
            // A checked list slot is the current material, so clicking it again releases it.
            if (this._selectHeroSlot.IsChecked)
			{
				this._selectHeroSlot.SetChecked(false, HeroCheckType.Default);
				this.OnClickMaterialCancel(this._selectHeroSlot.gameObject);
				this.CommentVisible(false, true, false);
			}
			else
			{
				// Only one material can be held at a time. An active material icon means one is
				// already chosen.
				if (this.materialSlot_.gameObject.activeSelf)
				{
					ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NotSelectItem"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
					return;
				}
				// Marks the list slot as checked, so a later click on it takes the release branch
				// above.
				this.handler_.RegisterSlot(this._selectHeroSlot.gameObject, -1, HeroCheckType.Default);
				this.materialUniqueKey = this._selectHeroSlot.uniqueKey;
				HeroSlot component = this.materialSlot_.gameObject.GetComponent<HeroSlot>();
				this.materialSlot_.gameObject.SetActive(true);
				component.Display(this._selectHeroSlot.uniqueKey);
				this.SetCostLabel();
				this.CommentVisible(false, false, false);
			}
		}
	}

	private void ClearAllSlot()
	{
		// The material key is cleared before SetCostLabel runs, so the cost drops to 0 and the
		// button disables.
		this.materialUniqueKey = -1L;
		this.SetCostLabel();
		if (this.materialSlot_)
		{
			this.materialSlot_.gameObject.SetActive(false);
			this.materialSlot_.GetComponent<HeroSlot>().Initialize();
		}
	}

	private void LockImageInit(int slotCount)
	{
		// Does nothing until RefreshItemContents has created the icons.
		if (this.equipSlots_ == null)
		{
			return;
		}
		for (int i = 0; i < slotCount; i++)
		{
			this.equipSlots_[i].UnLockDisplay();
		}
		for (int j = slotCount; j < this.equipSlots_.Length; j++)
		{
			this.equipSlots_[j].LockDisplay();
		}
	}

	public void ClickFinalityEnchantButton()
	{
		// Gold is checked before the material. With no material, needCost_ is 0, so the gold check
		// passes and the material notice shows instead.
		if (AccountDataManager.gold < this.needCost_)
		{
			ClientGameDefine.MsgNotify("MSG_GOLD_SHORTAGE", false);
			return;
		}
		if (this.materialUniqueKey == -1L)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NeedSelectItem"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
			return;
		}
		if (this._heroFinalityEnchantPopup)
		{
			List<long> list = new List<long>();
			list.Add(this.materialUniqueKey);
			// The popup is handed SendHeroFinalityEnchant as the action to run on confirm.
			this._heroFinalityEnchantPopup.SetInfo(this.heroUKEY, list, this.needCost_, new Action(this.SendHeroFinalityEnchant));
		}
	}

	public void ShowEffect(ServerStat resultStat)
	{
		// Starts the effect. The effect later calls ShowPopupFinalityEnchantResult, the callback
		// passed to it in SendHeroFinalityEnchant.
		this.enchantEffect.EffectStart();
	}

	public void ShowPopupFinalityEnchantResult()
	{
		// Last step after the effect: hides it, refreshes the resource display, opens the result
		// popup and resets the page.
		this.enchantEffect.gameObject.SetActive(false);
		ResourceMenu.Instance.OnDisplay();
		this.enchantResultPopup.SetInfo(null);
		this.HeroFinalityEnchantEnd();
	}

	public void HeroFinalityEnchantEnd()
	{
		this.OnClickCancel();
		this.ClearAllSlot();
		this.handler_.UnRegisterAll();
	}

	public void SendHeroFinalityEnchant()
	{
		this.saveHeroUKEY = this.heroUKEY;
		// Touch input is blocked before the effect data is set and the request goes out.
		ISingletonDontDestroy<Main>.Instance.SetTouchBlock(true);
		if (this.enchantEffect)
		{
			this.enchantEffect.SetData(this.saveHeroUKEY, this.materialUniqueKey, (int)this.stat.currentItemSlotCount, new Action(this.ShowPopupFinalityEnchantResult));
		}
		// Client-only mode simulates the result locally: the material is removed, the slot count
		// rises by one, the stat is stored and gold is reduced before the effect plays. Otherwise,
		// the server request calls ShowEffect when it completes.
		if (ClientGlobalDefine.clientOnly)
		{
			ISingletonDontDestroy<AcquiredUnitList>.Instance.RemoveHero(this.materialUniqueKey);
			ServerStat serverStat = this.stat;
			// serverStat refers to the same object as stat, so this increment changes stat itself.
			serverStat.currentItemSlotCount += 1;
			ISingletonDontDestroy<AcquiredUnitList>.Instance.SetHeroStat(this.heroUKEY, this.stat);
			this.ShowEffect(this.stat);
			ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.GOLD, AccountDataManager.gold - this.needCost_);
		}
		else
		{
			ISingletonDontDestroy<AcquiredUnitList>.Instance.SendHeroFinalityEnchant(this.stat, this.materialUniqueKey, new AcquiredUnitList.HeroFinalityEnchanReq(this.ShowEffect));
        }
	}

    /// <summary>
    /// Sets the three prompts together. main is enchantSlotComment, sub is materialSlotComment, and
    /// max is maxFinalityEnchantComment; each is skipped if unassigned.
    /// </summary>
    private void CommentVisible(bool main, bool sub, bool max = false)
    {
        if(enchantSlotComment)
            enchantSlotComment.gameObject.SetActive(main);
        if(materialSlotComment)
            materialSlotComment.gameObject.SetActive(sub);
        if(maxFinalityEnchantComment)
            maxFinalityEnchantComment.gameObject.SetActive(max);
    }

    // 도움말 관련 함수
    public void OnTouchHelpButton()
    {
        HelpManager.InitDescTab(TypeHELP.HELP.Finality);
    }
}
