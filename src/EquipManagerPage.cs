/*
 * Shows one acquired hero with its equipment slots and combat power, and sends the requests that
 * equip and unequip items on that hero. OnEnable, RefreshPage and OnClickHero pick a hero key,
 * then CreateHeroInfo, RefreshItemContents and RefreshHeroStatus rebuild the hero display, the
 * slot grids and the power label from the hero's ServerStat. Clicking an inventory item stores
 * _selectedUniqueKey and opens invenEquipPopup_. MountingItem then enters selection mode, where
 * clicking a hero slot sends a sticking request that DoMountingItem completes. Outside selection
 * mode, clicking an equipped slot opens heroEquipPopup_, and DisMountingItem leads through a
 * crystal check to a strip request that DoDisMountingItem completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipManagerPage : RevertiblePage
{
	/// <summary>
	/// Copy of the equipped item last clicked outside selection mode. It is created on the first
	/// such click and read by DisMountingItem, its coroutine and the page-opening handlers.
	/// </summary>
	private ItemDataManager.ItemInfo selectedEquipedSlot_;
	/// <summary>
	/// Holds the 20 stat values filled by HeroController.SetTotalStat and is allocated lazily by
	/// RefreshHeroStatus; heroStatusPG_ holds each stat multiplied by its power-grade weight.
	/// </summary>
	private float[] heroStatus_;
	private float[] heroStatusPG_;

	/// <summary>
	/// Unique key of the inventory item picked for mounting, selling or the other item pages; it
	/// stays -1 until one is picked.
	/// </summary>
	private long _selectedUniqueKey = -1;

	protected LoadDBHeroStatInfo totalStat_ = new LoadDBHeroStatInfo();

	private bool quit_ = false;

	/// <summary>
	/// Reads heroSlot_, which exists only after CreateHeroInfo has run once.
	/// </summary>
	public long HeroUniqueKey
	{
		get { return heroSlot_.uniqueKey; }
	}

	#region variable
	public UITexture	blurTexture_;
	public GameObject	heroPrefab_;
	public Transform	heroSlotPos_;
	public GameObject	mainEquipPrefab_;
	public GameObject	equipPrefab_;

	public UILabel		heroName_;
	public UILabel	heroTitle_;

	public UIGrid		equipItemGrids_;
	public UIGrid		mainItemGrids_;

	public EquipPopup	heroEquipPopup_;
	public EquipPopup	invenEquipPopup_;

	/// <summary>
	/// Built once by RefreshItemContents. mainEquipSlot_ has one entry for equipment key index 6,
	/// and equipSlots_ has six entries for indices 0 to 5.
	/// </summary>
	private HeroSlot				heroSlot_;
	private MainEquipmentSlot[]		mainEquipSlot_;
	private EquipmentSlot[]			equipSlots_;
	
	public HeroScrollHandler	heroHandler_;
	public EquipManagerPageHandler	mainHandler_;
	public EquipManagerPageHandler equipHandler_;

	// 캐릭터 정보
	public UILabel attackPower_;

	// 이퀘 온리 온/오프
	public GameObject showEquipOnlyOn_;
	public GameObject showEquipOnlyOff_;

	public HeroListSort		_sortList;
	
	#endregion

	#region Callerbacks
	/// <summary>
	/// A value of -1 makes OnHeroEnableCallBack fall back to the first sorted unit. heroUID_ is the
	/// table ID handed to mainHandler_.SetEquipHero.
	/// </summary>
	private long heroUKEY_ = -1;
	private int  heroUID_ = 1;

	/// <summary>
	/// Instantiates the hero slot prefab under heroSlotPos_ only on the first call and re-displays
	/// it on every call. The name label is the localized name_id of the hero's table row.
	/// </summary>
	public void CreateHeroInfo(long hereUniqueKey)
	{
		{
			if (heroSlot_ == null)
			{
				GameObject obj = ClientGameDefine.CreateDynamicObject(heroPrefab_, heroSlotPos_, SafeInstantiater.InstantiateType.None);
				heroSlot_ = obj.gameObject.GetComponent<HeroSlot>();
			}

			heroSlot_.Display(hereUniqueKey);

			string heroName = ClientTableDataBaseDefine.Hero.GetStringColumn(heroSlot_.uniqueID, FieldHero.FIELD.name_id, false);
			heroName_.text = Localization.Get(heroName);
			
			ClientGameDefine.GetUnitTitle(heroSlot_.uniqueID, heroName, heroTitle_);
		}

	}
	
	/// <summary>
	/// Pending replacement slot and item key. They are stored when the target slot is already
	/// occupied and are sent by OnConfirmMountItem once the dialog is confirmed.
	/// </summary>
	private byte _unMountItemSlot = 0;
	private long _unMountItemUniqueKey = 0;	

	/// <summary>
	/// Computes the stats on first use, which also writes attackPower_; later calls return the
	/// cached array until RefreshHeroStatus runs again.
	/// </summary>
	public float[] GetHeroStatus()
	{
		if(heroStatus_ == null)
		{
			RefreshHeroStatus();
		}

		return heroStatus_;
	}

	private void RefreshHeroStatus()
	{
		int i = 0;

		if(heroStatus_ == null)
		{
			heroStatus_ = new float[20];
			heroStatusPG_ = new float[20];
		}
		else
		{
			// The reset and both loops below cover indices 1 to 19 only, so index 0 is never
			// cleared here or counted in the power sum.
			for (i = 1 ; i < 20 ; ++i)
			{
				heroStatus_[i] = 0;
				heroStatusPG_[i] = 0;
			}
		}

		// Fills heroStatus_ by ref from the hero's key, table ID, level and star rank.
		HeroController.SetTotalStat(heroSlot_.uniqueKey, heroSlot_.uniqueID, heroSlot_.GetLevel(), heroSlot_.GetStarRank(), ref heroStatus_);
		
		float fTemp = 0;

		for (i = 1 ; i < 20 ; ++i)
		{
			// Row i of the power-grade table gives the weight for stat i.
			fTemp = ClientTableDataBaseDefine.HeroPowerGrade.GetFloatColumn(i, FieldHeroPowerGrade.FIELD.power_grade);
			heroStatusPG_[i] = heroStatus_[i] * fTemp; 
		}


		//전투력 계산법에 다른 계산식은 나오지 않았으니, 일단 유닛 수치 모두 합해서 전투력으로?
		fTemp = 0;
		// Power is the sum of the weighted stats plus 50 per skill level. For example, a weighted
		// sum of 1200.7 with skill levels 3, 2, 1 and 0 gives 1200.7 + 300 = 1500.7.
		for (i = 1 ; i < 20 ; ++i)
		{
			fTemp += heroStatusPG_[i];
		}

		ServerStat stat = AcquiredUnitList.Instance.GetHeroServerStat(heroSlot_.uniqueKey);
		int skillOption = 0;
		// Adds the skill levels of slot numbers 0 to 3.
		for(i = 0 ; i < 4 ; ++i)
		{
			skillOption += stat.SkillLevelBySlotNumber(i);
		}
		fTemp += skillOption*50;   // skill buff

		// The cast truncates, so 1500.7 becomes 1500, which is shown with current-culture group
		// separators, such as 1,500.
		int powerint = (int)fTemp;
			
		attackPower_.text = string.Format("{0:n0}", powerint);
		
	}

	
	/// <summary>
	/// On the first call it instantiates one main slot and six sub slots and wires their clicks. On
	/// later calls it reuses the existing grid children in order and redraws them from the hero's
	/// current equipment keys.
	/// </summary>
	public void RefreshItemContents()
	{
		ServerStat heroStat = AcquiredUnitList.Instance.GetHeroServerStat(heroSlot_.uniqueKey);
		uint i = 0;
		// The same resultInfo is overwritten by Copy before each slot's Display.
		ItemDataManager.ItemInfo resultInfo = new ItemDataManager.ItemInfo();
		
		if(mainEquipSlot_ == null)
		{
			mainEquipSlot_ = new MainEquipmentSlot[1];
			
			for (i = 0 ; i < 1 ; ++i)
			{
				// The main slot reads key index 6. An unknown item is replaced by a cleared info,
				// so the slot shows empty.
				ItemDataManager.ItemInfo info = ItemDataManager.Instance.GetItemInfo(heroStat.equipmentUniqueKey[6 + i]);
				if (info == null)
				{
					info = new ItemDataManager.ItemInfo();
					info.Clear();
				}

				resultInfo.Copy(info);// info 주소만 넘겨주는거라 disapear되면서 고장나버림.

				GameObject obj = ClientGameDefine.CreateDynamicObject(mainEquipPrefab_, mainItemGrids_.transform, SafeInstantiater.InstantiateType.None);
				mainEquipSlot_[i] = obj.gameObject.GetComponent<MainEquipmentSlot>(); 
				// The slot's index is stored as its name; OnClickHeroEquipedItem parses sub-slot
				// names back into slot numbers.
				obj.name = i.ToString();

				mainEquipSlot_[i].Display(resultInfo, false);

				// Parameter 0 passes the slot GameObject. Parameter 1 is bound to the slot's info_
				// field, so the handler receives whatever info the slot holds when the click
				// fires.
				EventDelegate.Parameter slotParam = new EventDelegate.Parameter();
				slotParam.obj = mainEquipSlot_[i].gameObject;

				EventDelegate.Parameter infoParam = new EventDelegate.Parameter();
				infoParam.obj = mainEquipSlot_[i];
				infoParam.field = "info_";

				EventDelegate eventDeivdeEquipment = new EventDelegate(base.gameObject.GetComponent<EquipManagerPage>(), "OnClickHeroEquipedItem");
				eventDeivdeEquipment.parameters[0] = slotParam;
				eventDeivdeEquipment.parameters[1] = infoParam;		
				EventDelegate.Add(mainEquipSlot_[i].itemButton.onClick, eventDeivdeEquipment);
			}
		}
		else
		{
			List<Transform> list = mainItemGrids_.GetChildList();

			for (i = 0 ; i < 1 ; ++i)
			{
				// Assumes the first child of mainItemGrids_ is the main slot. A child without
				// MainEquipmentSlot ends the whole refresh, sub slots included.
				Transform trans = list[(int)i];
				if (trans == null)
				{
					continue;
				}
				MainEquipmentSlot sl = trans.gameObject.GetComponent<MainEquipmentSlot>();
				if (sl == null)
				{
					return;
				}

				ItemDataManager.ItemInfo info = ItemDataManager.Instance.GetItemInfo(heroStat.equipmentUniqueKey[6 + i]);
				if (info == null)
				{
					info = new ItemDataManager.ItemInfo();
					info.Clear();
				}

				resultInfo.Copy(info); // info 주소만 넘겨주는거라 disapear되면서 고장나버림.
				sl.Display(resultInfo, false);
			}
		}

		if(equipSlots_ == null)
		{
			equipSlots_ = new EquipmentSlot[6];
			
			for (i = 0 ; i < 6 ; ++i)
			{
				GameObject obj = ClientGameDefine.CreateDynamicObject(equipPrefab_, equipItemGrids_.transform, SafeInstantiater.InstantiateType.None);
				obj.name = i.ToString();
				obj.SetActive(true);
				equipSlots_[i] = obj.gameObject.GetComponent<EquipmentSlot>();
				
				// For example, with currentItemSlotCount 4, slots 0 to 3 are unlocked and
				// clickable, while slots 4 and 5 are locked and get no click handler.
				if(heroStat.currentItemSlotCount <= i)
				{
					equipSlots_[i].LockDisplay();
				}
				else
				{
					equipSlots_[i].UnLockDisplay();
					ItemDataManager.ItemInfo info = ItemDataManager.Instance.GetItemInfo(heroStat.equipmentUniqueKey[i]);
					if (info == null)
					{
						info = new ItemDataManager.ItemInfo();
						info.Clear();
					}

					resultInfo.Copy(info); // info 주소만 넘겨주는거라 disapear되면서 고장나버림.
					equipSlots_[i].Display(resultInfo, false);

					EventDelegate.Parameter slotParam = new EventDelegate.Parameter();
					slotParam.obj = equipSlots_[i].gameObject;

					EventDelegate.Parameter infoParam = new EventDelegate.Parameter();
					infoParam.obj = equipSlots_[i];
					infoParam.field = "info_";

					EventDelegate eventDeivdeEquipment = new EventDelegate(base.gameObject.GetComponent<EquipManagerPage>(), "OnClickHeroEquipedItem");
					eventDeivdeEquipment.parameters[0] = slotParam;
					eventDeivdeEquipment.parameters[1] = infoParam;		
					EventDelegate.Add(equipSlots_[i].itemButton.onClick, eventDeivdeEquipment);
				}
			}
			
			equipItemGrids_.Reposition();
		}
		else
		{
			List<Transform> list = equipItemGrids_.GetChildList();
			
			// The update path needs exactly six children in slot order; otherwise no sub slot is
			// redrawn.
			if(list == null  ||  list.Count != 6)
			{
				return;
			}

			for (i = 0 ; i < (uint)list.Count ; ++i)
			{
				Transform trans = list[(int)i];
				if(trans == null)
				{
					continue;
				}
				EquipmentSlot sl = trans.gameObject.GetComponent<EquipmentSlot>();
				if(sl == null)
				{
					return;
				}
				
				if(heroStat.currentItemSlotCount <= i)
				{
					sl.LockDisplay();
					// Clearing onClick stops a slot that has become locked from reaching
					// OnClickHeroEquipedItem.
					sl.itemButton.onClick.Clear();
				}
				else
				{
					equipSlots_[i].UnLockDisplay();

					ItemDataManager.ItemInfo info = ItemDataManager.Instance.GetItemInfo(heroStat.equipmentUniqueKey[i]);
					if (info == null)
					{
						info = new ItemDataManager.ItemInfo();
						info.Clear();
					}

					resultInfo.Copy(info); // info 주소만 넘겨주는거라 disapear되면서 고장나버림.
					sl.Display(resultInfo, false);

					EventDelegate.Parameter slotParam = new EventDelegate.Parameter();
					slotParam.obj = sl.gameObject;

					EventDelegate.Parameter infoParam = new EventDelegate.Parameter();
					infoParam.obj = equipSlots_[i];
					infoParam.field = "info_";

					// The click handler is registered again on each refresh of an unlocked slot.
					EventDelegate eventDeivdeEquipment = new EventDelegate(base.gameObject.GetComponent<EquipManagerPage>(), "OnClickHeroEquipedItem");
					eventDeivdeEquipment.parameters[0] = slotParam;
					eventDeivdeEquipment.parameters[1] = infoParam;		
					EventDelegate.Add(sl.itemButton.onClick, eventDeivdeEquipment);
				}
			}
		}

		// Each grid may carry an IconScaleModifier, which is updated after the slots are redrawn.
		IconScaleModifier scaleMod = mainItemGrids_.gameObject.GetComponent<IconScaleModifier>();
		if(scaleMod)
		{
			scaleMod.UpdateScale();
		}

		scaleMod = equipItemGrids_.gameObject.GetComponent<IconScaleModifier>();
		if(scaleMod)
		{
			scaleMod.UpdateScale();
		}
	}
	
	/// <summary>
	/// In mounting mode it records the slot's item key as the selection used by MountingItem and
	/// the item pages. It returns early if obj has no InventoryItemSlot or the item is not in the
	/// equipment table.
	/// </summary>
	public void OpenEquipPopup(bool mounting, GameObject obj)
	{

		InventoryItemSlot slot = obj.GetComponent<InventoryItemSlot>();
		
		if(slot == null)
		{
			return;
		}
		
		if (!ClientTableDataBaseDefine.Equipment.Check(slot.info_.uniqueID))
		{
			return;			
		}

		if(mounting)
		{
			_selectedUniqueKey = slot.info_.uniqueKey;
		}
		else
		{			
			List<Transform> list = equipItemGrids_.GetChildList();
			for(int i = 0 ; i < list.Count ; ++i)
			{
				if(list[i].gameObject != obj)
				{
					continue;
				}

				if (!ClientTableDataBaseDefine.Equipment.Check(slot.uniqueID))
				{
					return;			
				}	
				return;
			}
		}
	}

	
	/// <summary>
	/// Leaves selection mode and removes every slot highlight. Both slot arrays must already have
	/// been built by RefreshItemContents.
	/// </summary>
	public void ClearEquipmentSelect()
	{
		_isEquipmentActive = false;

		for (int i = 0 ; i < equipSlots_.Length ; ++i)
		{
			equipSlots_[i].SelectDisplay(false);
		}

		for (int i = 0 ; i < mainEquipSlot_.Length ; ++i)
		{
			mainEquipSlot_[i].SelectDisplay(false);
		}
	}

	private bool _isEquipmentActive = false;
	/// <summary>
	/// Acts as a toggle: a second call while in selection mode only clears it. Otherwise it closes
	/// the hero popup, shows the inventory popup and highlights the slots the selected item may go
	/// into.
	/// </summary>
	public void MountingItem()
	{
		if(_isEquipmentActive)
		{
			ClearEquipmentSelect();
			return;
		}

		heroEquipPopup_.OnConfirm();
		invenEquipPopup_.gameObject.SetActive(true);
		// Selection mode is on from this point even if the item lookup below fails and nothing
		// gets highlighted.
		_isEquipmentActive = true;

		// 인벤 프리셋
		int isEquipFlag = 0;
		if (!ItemDataManager.Instance.GetItemID(_selectedUniqueKey, ref isEquipFlag))
		{
			return;
		}

		// The item's table ID gives its type column. MAIN highlights the single main slot, SUB
		// highlights the unlocked sub slots, and any other type highlights nothing.
		TypeEQUIPTYPE.EQUIP_TYPE equipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(isEquipFlag, FieldEquipment.FIELD.type);
		
		switch(equipType)
		{
		case TypeEQUIPTYPE.EQUIP_TYPE.MAIN:
			mainEquipSlot_[0].SelectDisplay(true);
			break;
		case TypeEQUIPTYPE.EQUIP_TYPE.SUB:
			ServerStat stat = AcquiredUnitList.Instance.GetHeroServerStat(heroSlot_.uniqueKey);
		
			for(int i = 0 ; i < 6 ; ++i)
			{
				if(stat.currentItemSlotCount <= i)
				{
					equipSlots_[i].SelectDisplay(false);
				}
				else
				{
					equipSlots_[i].SelectDisplay(true);
				}
			}	
			break;
		}

		RefreshHeroStatus();
	}

	/// <summary>
	/// Shows a two-button dialog with the crystal cost read from equip_return_crystal of the
	/// selected equipped item; its confirm button starts OnConfirmUnMountItem.
	/// </summary>
	public void DisMountingItem()
	{
		//고정값으로 있는 테이블들~

		int crystar = ClientTableDataBaseDefine.Equipment.GetintColumn(selectedEquipedSlot_.uniqueID, FieldEquipment.FIELD.equip_return_crystal);

		Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, 
										Localization.Get("Notice"), 
										string.Format(Localization.Get("msg_notenough_crystar"), crystar), 
										null, 
										Localization.Get("Cancel"), 
										OnConfirmUnMountItemOK, 
										Localization.Get("DisMounting"), 
										ClientGameDefine.IconType.None);
	}

	private void OnConfirmUnMountItemOK()
	{
		StartCoroutine(OnConfirmUnMountItem());
	}

	/// <summary>
	/// Waits one frame, then checks the cost against AccountDataManager.crystal. For example, a
	/// cost of 30 against a balance of 20 shows a notice, while a balance of 30 sends the strip
	/// request with DoDisMountingItem as its callback.
	/// </summary>
	private IEnumerator OnConfirmUnMountItem()
	{
		yield return null;

		int crystar = ClientTableDataBaseDefine.Equipment.GetintColumn(selectedEquipedSlot_.uniqueID, FieldEquipment.FIELD.equip_return_crystal);
		
		if(crystar > AccountDataManager.crystal)
		{
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, 
				Localization.Get("Notice"), 
				Localization.Get("msg_NotEnoughCrystal"));
		}
		else
		{
			ItemDataManager.Instance.SendHeroEquipmentStripReq(heroSlot_.uniqueKey, selectedEquipedSlot_.uniqueKey, DoDisMountingItem);
		}
	}

	/// <summary>
	/// Completes a sticking request and ignores any response for a hero other than the one now
	/// shown.
	/// </summary>
	public void DoMountingItem(long heroUniqueKey, long itemUniqueKey, byte heroSlotNumber, long unloadUniqueKey)
	{
		if(heroUniqueKey != heroSlot_.uniqueKey)
		{
			return;
		}
		
		ServerStat heroStat = AcquiredUnitList.Instance.GetHeroServerStat(heroSlot_.uniqueKey);
		ItemDataManager.ItemInfo info = ItemDataManager.Instance.GetItemInfo(itemUniqueKey);
		List<Transform> list;
		InventoryItemSlot sl;

		ItemDataManager.ItemInfo resultInfo = new ItemDataManager.ItemInfo();
		// The copied item type decides the target: MAIN writes key index 6 and the main grid,
		// while SUB writes heroSlotNumber.
		resultInfo.Copy(info); // info 주소만 넘겨주는거라 disapear되면서 고장나버림.
		resultInfo.changed = false;

		switch(resultInfo.type)
		{
		case TypeEQUIPTYPE.EQUIP_TYPE.MAIN: 
			heroStat.equipmentUniqueKey[6] = itemUniqueKey;
			list = mainItemGrids_.GetChildList();
			sl = list[0].GetComponent<MainEquipmentSlot>();
			sl.Display(resultInfo, false);
			break;

		case TypeEQUIPTYPE.EQUIP_TYPE.SUB:
			// heroSlotNumber indexes both the key array and the grid's child list, so the grid
			// order must match the slot names.
			heroStat.equipmentUniqueKey[heroSlotNumber] = itemUniqueKey;
			list = equipItemGrids_.GetChildList();
			sl = list[heroSlotNumber].GetComponent<EquipmentSlot>();
			sl.Display(resultInfo, false);
			break;
		}

		// Writes the changed stat back and marks the item as mounted. A nonzero unload key, which
		// is the replaced item, is removed from the item data.
		AcquiredUnitList.Instance.SetHeroStat(heroUniqueKey, heroStat);
		ItemDataManager.Instance.MountItem(itemUniqueKey, heroUniqueKey);
		if(unloadUniqueKey != 0)
		{
			ItemDataManager.Instance.RemoveItem(unloadUniqueKey);
		}
		RefreshHeroStatus();
		
		// Only handlers that are active get re-sorted, after which the inventory popup is hidden.
		if(mainHandler_.gameObject.activeInHierarchy)
			mainHandler_.DoSortingWithCurrentSetting();
		if(equipHandler_.gameObject.activeInHierarchy)
			equipHandler_.DoSortingWithCurrentSetting();

		invenEquipPopup_.gameObject.SetActive(false);
	}

	public void DoDisMountingItem(long heroUniqueKey, long itemUniqueKey)
	{
		if(heroUniqueKey != heroSlot_.uniqueKey)
		{
			return;
		}

		ServerStat heroStat = AcquiredUnitList.Instance.GetHeroServerStat(heroSlot_.uniqueKey);
		
		// Zeroes every slot holding the item key, then rebuilds all slots instead of patching one.
		for(int i = 0 ; i < heroStat.equipmentUniqueKey.Length ; ++i)
		{
			if(heroStat.equipmentUniqueKey[i] == itemUniqueKey)
			{
				heroStat.equipmentUniqueKey[i] = 0;
			}
		}

		AcquiredUnitList.Instance.SetHeroStat(heroUniqueKey, heroStat);
		ItemDataManager.Instance.UnMountItem(itemUniqueKey);

		RefreshItemContents();
		RefreshHeroStatus();

		if(mainHandler_.gameObject.activeInHierarchy)
			mainHandler_.DoSortingWithCurrentSetting();
		if(equipHandler_.gameObject.activeInHierarchy)
			equipHandler_.DoSortingWithCurrentSetting();

		heroEquipPopup_.gameObject.SetActive(false);
	}

	#endregion

	#region base function
	
	/// <summary>
	/// Routes the three scroll handlers' clicks to this page's hero, sub-item and main-item
	/// handlers.
	/// </summary>
	protected override void Awake()
	{
		heroHandler_.SetCallFunc(OnClickHero);
		equipHandler_.SetCallFunc(OnClickInvenEquipItem);
		mainHandler_.SetCallFunc(OnClickInvenMainItem);
	}


	/// <summary>
	/// Each time the page is shown, it resets sorting and registrations and then re-displays the
	/// current or fallback hero.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		//--------------------
		// 이전 컨디션 초기화
		//--------------------
		if (_sortList != null)
		{
			// heroHandler_.Init runs only when a sort list is assigned.
			_sortList.OnSoringReSet(AcquiredUnitList.Condition.NONE_NOTEXP_NOTSKILL, false);
			// 버튼 정리좀 해주고...
			_sortList.InitSortButton();

			heroHandler_.Init();
		}

		if(heroHandler_)
		{
			heroHandler_.UnRegisterAll();
		}

		if(equipHandler_)
		{
			equipHandler_.UnRegisterAll();
			equipHandler_.InitSortButton();
		}

		if(mainHandler_)
		{
			mainHandler_.UnRegisterAll();
			mainHandler_.InitSortButton();
		}
		
		OnHeroEnableCallBack();
	}

	public void RefreshPage()
	{
		OnHeroEnableCallBack();
	}

	/// <summary>
	/// Falls back to the first sorted unit when no hero is chosen or the chosen one is no longer
	/// acquired, then rebuilds the hero display, slots and power.
	/// </summary>
	private void OnHeroEnableCallBack()
	{
		if (heroUKEY_ == -1 ||
			!AcquiredUnitList.Instance.IsAcquiredUnit(heroUKEY_))
		{
			// heroUKEY_ takes the fallback key even when PreRegisteHero rejects it.
			heroUKEY_ = AcquiredUnitList.Instance.GetSortedFirstUnitUniqueKey();		
			PreRegisteHero(heroUKEY_);
		}
		
		CreateHeroInfo(heroUKEY_);	

		mainHandler_.SetEquipHero(heroUID_);
		heroHandler_.UnRegisterAll();
		heroHandler_.Register(heroUKEY_,HeroCheckType.Default);
		
		RefreshItemContents();
		RefreshHeroStatus();	
	}

	public bool PreRegisteHero(long heroUniqueKey)
	{		
		// Accepts only keys whose unit ID is positive; otherwise both fields stay unchanged and it
		// returns false.
		if (0 < AcquiredUnitList.Instance.GetUnitUniqueID(heroUniqueKey))
		{
			//pregiste을 하고 heroHandler_.UnRegisterAll(); Register 를 해줘야함
			heroUKEY_ = heroUniqueKey;
			heroUID_ = AcquiredUnitList.Instance.GetUnitUniqueID(heroUniqueKey);
			return true;
		}		
		return false;
	}

	public override void OnOpenPage(Texture blurTexture)
	{
	}

	/// <summary>
	/// Swaps which of the two objects is active, based on folded's current state.
	/// </summary>
	public void OnClickMenuListButton(GameObject folded, GameObject unfolded)
	{
		if(folded.activeSelf)
		{
			folded.SetActive(false);
			unfolded.SetActive(true);    
		}
		else
		{
			folded.SetActive(true);
			unfolded.SetActive(false);
		}
	}

	/// <summary>
	/// Clearing selection mode here means the page reopens outside it.
	/// </summary>
	void OnDisable()
	{
		ClearEquipmentSelect();

		if(quit_)
			return;
	}

	void OnApplicationQuit()
	{
		quit_ = true;
	}

	#endregion

	#region Clickcallbacks

	/// <summary>
	/// Ignores items missing from the equipment table. When the hero popup is also open, the two
	/// popups compare option values.
	/// </summary>
	public void OnClickInvenEquipItem(GameObject obj, bool enable)
	{
		EquipmentSlot slot = obj.GetComponent<EquipmentSlot>();		
		
		if (!ClientTableDataBaseDefine.Equipment.Check(slot.info_.uniqueID))
		{
			return;			
		}				
		
		_selectedUniqueKey = slot.info_.uniqueKey;

		if(heroEquipPopup_.gameObject.activeSelf)
		{
			invenEquipPopup_.OpenWindow(EquipPopup.EquipPopupType.Mounting, slot.info_, this, heroUKEY_);
			invenEquipPopup_.CompareOptionValues(heroEquipPopup_);
		}
		else
		{
			invenEquipPopup_.OpenWindow(EquipPopup.EquipPopupType.Mounting, slot.info_, this, heroUKEY_);	
		}
	}

	/// <summary>
	/// The result of PreRegisteHero is not checked, so a rejected key leaves the previous hero
	/// displayed.
	/// </summary>
	public void OnClickHero(GameObject obj, bool enable)
	{
		HeroSlot slot = obj.GetComponent<HeroSlot>();				
		PreRegisteHero(slot.uniqueKey);
		
		CreateHeroInfo(heroUKEY_);		
		mainHandler_.SetEquipHero(heroUID_);		
		heroHandler_.UnRegisterAll();
		heroHandler_.Register(heroUKEY_,HeroCheckType.Default);
		RefreshItemContents();
		RefreshHeroStatus();
	}
		
	public void OnClickInvenMainItem(GameObject obj, bool enable)
	{
		MainEquipmentSlot slot = obj.GetComponent<MainEquipmentSlot>();
		
		if (!ClientTableDataBaseDefine.Equipment.Check(slot.info_.uniqueID))
		{
			return;	
		}
		
		_selectedUniqueKey = slot.info_.uniqueKey;
		
		if(heroEquipPopup_.gameObject.activeSelf)
		{
			invenEquipPopup_.OpenWindow(EquipPopup.EquipPopupType.Mounting, slot.info_, this, heroUKEY_);
			invenEquipPopup_.CompareOptionValues(heroEquipPopup_);
		}
		else
		{
			invenEquipPopup_.OpenWindow(EquipPopup.EquipPopupType.Mounting, slot.info_, this, heroUKEY_);	
		}
	}

	/// <summary>
	/// In selection mode, a click on a hero slot sends the mount request for _selectedUniqueKey.
	/// Otherwise it copies the clicked slot's info and opens the dismount popup.
	/// </summary>
	public void OnClickHeroEquipedItem(GameObject obj, ItemDataManager.ItemInfo itemInfo)
	{
		if(_isEquipmentActive)
		{
			ServerStat stat = AcquiredUnitList.Instance.GetHeroServerStat(heroSlot_.uniqueKey);

			// 선택한 아이템 검사.
			int isEquipFlag = 0;
			ItemDataManager.Instance.GetItemID(_selectedUniqueKey, ref isEquipFlag);
			TypeEQUIPTYPE.EQUIP_TYPE equipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(isEquipFlag, FieldEquipment.FIELD.type);

			switch(equipType)
			{
			case TypeEQUIPTYPE.EQUIP_TYPE.MAIN:
				bool ok = false;
				// A MAIN item is accepted only when the clicked object is the main slot.
				for(int i = 0 ; i < mainEquipSlot_.Length ; ++i)
				{
					if(mainEquipSlot_[i].gameObject == obj)
					{
						ok = true;
					}
				}
				if(!ok)
				{
					return;
				}
				
				// An occupied slot stores the pending replacement and asks for confirmation. An
				// empty slot sends at once with slot 0 and no unload key.
				if(stat.equipmentUniqueKey[6] != 0)
				{
					_unMountItemSlot = 0;
					_unMountItemUniqueKey = stat.equipmentUniqueKey[6];

					//현재 다른 장비가 착용되어있으므로 더 착용될 것이다,라는 meg송출
					Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, 
						Localization.Get("Notice"), 
						Localization.Get("msg_weapon_equip_confirm"), 
						null, 
						Localization.Get("Cancel"), 
						OnConfirmMountItem, 
						Localization.Get("Confirm"), 
						ClientGameDefine.IconType.None);
				}
				else
				{
					ItemDataManager.Instance.SendHeroEquipmentStickingReq(heroSlot_.uniqueKey, _selectedUniqueKey, 0, 0, DoMountingItem);
				}
				
				break;
				
				
			case TypeEQUIPTYPE.EQUIP_TYPE.SUB:
				bool ok2 = false;

				for(int i = 0 ; i < equipSlots_.Length ; ++i)
				{
					if(equipSlots_[i].gameObject == obj)
					{
						ok2 = true;
					}
				}
				if(!ok2)
				{
					return;
				}

				// The slot number comes from the name set in RefreshItemContents; for example, "2"
				// maps to key index 2.
				byte heroSlotNumber = Convert.ToByte(obj.name);

				// Only slot numbers greater than currentItemSlotCount are rejected here.
				if(stat.currentItemSlotCount < heroSlotNumber)
				{
					return;
				}

				if(stat.equipmentUniqueKey[heroSlotNumber] != 0)
				{
					_unMountItemSlot = heroSlotNumber;
					_unMountItemUniqueKey = stat.equipmentUniqueKey[heroSlotNumber];
					//현재 다른 장비가 착용되어있으므로 더 착용될 것이다,라는 meg송출
					Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, 
						Localization.Get("Notice"), 
						Localization.Get("msg_acc_equip_confirm"), 
						null, 
						Localization.Get("Cancel"), 
						OnConfirmMountItem, 
						Localization.Get("Confirm"), 
						ClientGameDefine.IconType.None);
				}
				else
				{
					ItemDataManager.Instance.SendHeroEquipmentStickingReq(heroSlot_.uniqueKey, _selectedUniqueKey, heroSlotNumber, 0, DoMountingItem);
				}
				
				break;
				
			default:
				break;
			}

			
		}
		else
		{
			// Items missing from the equipment table open no popup, and the previous
			// selectedEquipedSlot_ contents are kept.
			if(selectedEquipedSlot_ == null)
			{
				selectedEquipedSlot_ = new ItemDataManager.ItemInfo();
			}

			if(!ClientTableDataBaseDefine.Equipment.Check(itemInfo.uniqueID))
			{
				return;
			}	

			selectedEquipedSlot_.Copy(itemInfo);
					
			if(invenEquipPopup_.gameObject.activeSelf)
			{
				heroEquipPopup_.OpenWindow(EquipPopup.EquipPopupType.DisMounting, itemInfo, this, heroSlot_.uniqueKey);
				invenEquipPopup_.CompareOptionValues(heroEquipPopup_);
			}
			else
			{
				heroEquipPopup_.OpenWindow(EquipPopup.EquipPopupType.DisMounting, itemInfo, this, heroSlot_.uniqueKey);
			}
		}
	}

	/// <summary>
	/// Sends the pending slot and replaced key captured before the confirmation dialog.
	/// </summary>
	private void OnConfirmMountItem() // 밖으로 뺐다,, 내장함수 이벤트 사용하기 위해.
	{
		ItemDataManager.Instance.SendHeroEquipmentStickingReq(heroSlot_.uniqueKey, _selectedUniqueKey, _unMountItemSlot, _unMountItemUniqueKey, DoMountingItem);
	}

	/// <summary>
	/// Uses the equipped item when the hero popup is open and the inventory item when only the
	/// inventory popup is open. With neither open, the page is not opened. Both popups are closed
	/// afterwards in every case except a missing page component.
	/// </summary>
	public void OnClickEnchantPage(GameObject obj)
	{
		EquipmentEnchantPage page = obj.GetComponent<EquipmentEnchantPage>();
		
		if(page == null)
		{
			return;
		}

		if(heroEquipPopup_.gameObject.activeSelf)
		{
			page.OnOpenPageWithEquipedItem(blurTexture_.mainTexture, heroSlot_.uniqueKey, selectedEquipedSlot_.uniqueKey);	
		}
		else if(invenEquipPopup_.gameObject.activeSelf)
		{
			page.OnOpenPageWithInvenItem(blurTexture_.mainTexture, _selectedUniqueKey);
		}

		heroEquipPopup_.OnConfirm();
		invenEquipPopup_.OnConfirm();
	}

	public void OnClickPromotionPage(GameObject obj)
	{
		EquipPromotionPage page = obj.GetComponent<EquipPromotionPage>();
		
		if(page == null)
		{
			return;
		}
		
		if(heroEquipPopup_.gameObject.activeSelf)
		{
			page.OnOpenPageWithEquipedItem(blurTexture_.mainTexture, heroSlot_.uniqueKey, selectedEquipedSlot_.uniqueKey);	
		}
		else if(invenEquipPopup_.gameObject.activeSelf)
		{
			page.OnOpenPageWithInvenItem(blurTexture_.mainTexture, _selectedUniqueKey);
		}
		
		heroEquipPopup_.OnConfirm();
		invenEquipPopup_.OnConfirm();
	}

	public void OnClickCraftingPage(GameObject obj)
	{
		EquipCraftingPage page = obj.GetComponent<EquipCraftingPage>();
		
		if(page == null)
		{
			return;
		}
		
		if(heroEquipPopup_.gameObject.activeSelf)
		{
			page.OnOpenPageWithEquipedItem(blurTexture_.mainTexture, heroSlot_.uniqueKey, selectedEquipedSlot_.uniqueKey);	
		}
		else if(invenEquipPopup_.gameObject.activeSelf)
		{
			page.OnOpenPageWithInvenItem(blurTexture_.mainTexture, _selectedUniqueKey);
		}		

		heroEquipPopup_.OnConfirm();
		invenEquipPopup_.OnConfirm();	
	}

	// Sale target is only Inventory Item
	public void OnClickSellPage(GameObject obj)
	{
		EquipSalePage page = obj.GetComponent<EquipSalePage>();

		if (page == null)
		{
			return;
		}

		// Always uses _selectedUniqueKey, then hides this page.
		page.OnOpenPageWithItem(blurTexture_.mainTexture, _selectedUniqueKey);		

		heroEquipPopup_.OnConfirm();
		invenEquipPopup_.OnConfirm();

		gameObject.SetActive(false);
	}
	/// <summary>
	/// Flips the equipable-only filter based on mainHandler_'s current state and swaps the on and
	/// off indicator objects to match.
	/// </summary>
	public void OnClickMountingPossibe()
	{
		if(mainHandler_.CheckEquipableOnly)
		{
			showEquipOnlyOn_.SetActive(false);
			showEquipOnlyOff_.SetActive(true);
			mainHandler_.ShowEquipableOnly(false);
		}
		else
		{
			showEquipOnlyOn_.SetActive(true);
			showEquipOnlyOff_.SetActive(false);
			mainHandler_.ShowEquipableOnly(true);
		}
	}

	#endregion

	//임시
	public void DoInventoryExpantion(int slotCount)
	{
	}

	public HelpPopupManager HelpManager;
	public void OnTouchHelpButton()
	{
		HelpManager.InitDescTab(TypeHELP.HELP.INVEN);
	}

}
