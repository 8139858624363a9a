/*
 * A popup that shows one item for the item-combine list page: its slot, name, description and, for
 * equipment, stat values with the enchant bonus. It also lists where the item can be obtained,
 * built from three route columns in the item's table. OpenWindow stores the page and picks the
 * layout, and isResult hides the acquire and change buttons. When the player owns more of a
 * resource than the page's row uses, the change button is shown and handler_ lists alternatives; a
 * pick there is forwarded to the page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemCombineInfoPopup : LobbyPopup
{
	public GameObject itemInfoBtn_;

	public GameObject acquireLocationBtn_;

	public GameObject itemChangeBtn_;

	public Transform slotPosition_;

	public GameObject equipSlotPrefab_;

	public GameObject materialSlotPrefab_;

	public UILabel itemName_;

	public UILabel itemDesc_;

	public UIGrid optionTypes_;

	public UIGrid currentOptionValues_;

	public DynamicScrollViewList dynamicScrollList_;

	public ItemRegisterHandler handler_;

	private EquipmentSlot equipSlot_;

	private MaterialSlot materialSlot_;

	private ItemCombineListPage page_;

	/// <summary>
	/// Table ID of the displayed item, used to open its combine formula.
	/// </summary>
	private int itemUID_;

	/// <summary>
	/// Rebuilt from scratch on each DisplayObtainPlaceList call.
	/// </summary>
	private List<ObtainPlaceInfo> placeInfoList_ = new List<ObtainPlaceInfo>();

	private void Start()
	{
		this.handler_.SetCallFunc(new BaseScroll.CallBackFunc(this.OnClickChangeResourceSlot));
	}

	/// <summary>
	/// Ignores null objects, non-equipment slots and IDs missing from the Equipment table.
	/// Otherwise the clicked item becomes the only registered slot and the page handles the change.
	/// </summary>
	public void OnClickChangeResourceSlot(GameObject obj, bool register)
	{
		if (obj == null)
		{
			return;
		}
		EquipmentSlot component = obj.GetComponent<EquipmentSlot>();
		if (component == null)
		{
			return;
		}
		if (!ClientTableDataBaseDefine.Equipment.Check(component.info_.uniqueID))
		{
			return;
		}
		this.handler_.UnRegisterAll();
		this.handler_.RegisterSlot(component.info_.uniqueKey, "EquipmentSlot", -1, false);
		this.page_.OnClickChangeResource(obj);
	}

	/// <summary>
	/// page_ must be set before SetPopupType, which reads the page's resource rows.
	/// </summary>
	public void OpenWindow(ItemCombineListPage page, ItemDataManager.ItemInfo itemInfo, bool isResult)
	{
		this.page_ = page;
		this.itemUID_ = itemInfo.uniqueID;
		this.SetPopupType(itemInfo, isResult);
		base.gameObject.SetActive(true);
	}

	public void SetPopupType(ItemDataManager.ItemInfo itemInfo, bool isResult)
	{
		if (isResult)
		{
			this.acquireLocationBtn_.SetActive(false);
			this.itemChangeBtn_.SetActive(false);
			this.RefreshEquipSlot(itemInfo);
			return;
		}
		this.acquireLocationBtn_.SetActive(true);
		this.DisplayObtainPlaceList(itemInfo.uniqueID);
		this.itemChangeBtn_.SetActive(false);
		this.RefreshEquipSlot(itemInfo);
		// Finds the item's row in the page's resource list. The change button appears only when
		// the owned count exceeds the row's count; for example, owning 3 where the row uses 2
		// shows it. Only the first qualifying row configures handler_, after which the method
		// returns.
		for (int i = 0; i < this.page_.RowResUIDList.Count; i++)
		{
			if (itemInfo.uniqueID == this.page_.RowResUIDList[i])
			{
				int itemCount = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(itemInfo.uniqueID);
				if (itemCount > this.page_.RowResCountList[i])
				{
					this.itemChangeBtn_.SetActive(true);
					List<long> slotIndexList = null;
					this.page_.GetRegisteredResSlotIndexes(ref slotIndexList);
					this.handler_.SetTargetItemInfo(itemInfo, slotIndexList);
					return;
				}
			}
		}
	}

	/// <summary>
	/// The material overload lists obtain places but never shows the change button.
	/// </summary>
	public void SetPopupType(ItemDataMaterialManager.ItemMaterialInfo itemInfo, bool isResult)
	{
		if (isResult)
		{
			this.acquireLocationBtn_.SetActive(false);
			this.itemChangeBtn_.SetActive(false);
			this.RefreshMaterialSlot(itemInfo);
			return;
		}
		this.acquireLocationBtn_.SetActive(true);
		this.DisplayObtainPlaceList(itemInfo.uniqueID, true);
		this.itemChangeBtn_.SetActive(false);
		this.RefreshMaterialSlot(itemInfo);
	}

	/// <summary>
	/// Entries are added in route order: enhancement route, then Route1, then Route2.
	/// </summary>
	private void DisplayObtainPlaceList(int itemID, bool isMaterial = false)
	{
		this.placeInfoList_.Clear();
		// A material's routes are in the Material table, an equipment item's in the Equipment table.
		TypeACQUIRETYPE.ACQUIRE_TYPE intColumn = (TypeACQUIRETYPE.ACQUIRE_TYPE)(isMaterial ? ClientTableDataBaseDefine.Material.GetintColumn(itemID, FieldMaterial.FIELD.EnhancementRoute) : ClientTableDataBaseDefine.Equipment.GetintColumn(itemID, FieldEquipment.FIELD.EnhancementRoute));
		TypeACQUIRETYPE.ACQUIRE_TYPE intColumn2 = (TypeACQUIRETYPE.ACQUIRE_TYPE)(isMaterial ? ClientTableDataBaseDefine.Material.GetintColumn(itemID, FieldMaterial.FIELD.Route1) : ClientTableDataBaseDefine.Equipment.GetintColumn(itemID, FieldEquipment.FIELD.Route1));
		TypeACQUIRETYPE.ACQUIRE_TYPE intColumn3 = (TypeACQUIRETYPE.ACQUIRE_TYPE)(isMaterial ? ClientTableDataBaseDefine.Material.GetintColumn(itemID, FieldMaterial.FIELD.Route2) : ClientTableDataBaseDefine.Equipment.GetintColumn(itemID, FieldEquipment.FIELD.Route2));
		this.ParsePlaceInfo(intColumn, itemID);
		this.ParsePlaceInfo(intColumn2, itemID);
		this.ParsePlaceInfo(intColumn3, itemID);
		// The scroll list is built only when it has no items yet; later calls reuse the existing
		// items and hide any beyond the entry count.
		if (this.dynamicScrollList_.items.Count == 0)
		{
			this.dynamicScrollList_.InitScrollList(this.placeInfoList_.Count, 10);
		}
		int num = 0;
		for (int i = 0; i < this.dynamicScrollList_.items.Count; i++)
		{
			if (this.placeInfoList_.Count <= i)
			{
				this.dynamicScrollList_.items[i].SetActive(false);
			}
			else
			{
				this.dynamicScrollList_.items[i].SetActive(true);
				if (this.placeInfoList_[i] != null)
				{
					ObtainPlaceListItem component = this.dynamicScrollList_.items[num].GetComponent<ObtainPlaceListItem>();
					if (!(component == null))
					{
						component.Display(this.placeInfoList_[i]);
						if (component.IsEnterable())
						{
							EventDelegate eventDelegate = new EventDelegate(this, "OnClickObtainPlaceListItem");
							eventDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(component.gameObject, typeof(GameObject));
							EventDelegate.Add(component.eventButton.onClick, eventDelegate);
						}
						// An ACQUIRE_ITEM entry also gets a handler that opens the combine
						// formula, so one button can carry both handlers.
						if (component.GetAcquireType() == TypeACQUIRETYPE.ACQUIRE_TYPE.ACQUIRE_ITEM)
						{
							EventDelegate eventDelegate2 = new EventDelegate(this, "OnClickItemCombineFomulaItem");
							eventDelegate2.parameters[0] = ClientUtilityDefine.MakeParameter(component.gameObject, typeof(GameObject));
							EventDelegate.Add(component.eventButton.onClick, eventDelegate2);
						}
						num++;
					}
				}
			}
		}
		// Repositions the table after items were shown or hidden so the visible entries lay out
		// again.
		this.dynamicScrollList_.GetComponent<UITable>().Reposition();
	}

	/// <summary>
	/// ACQUIRE_NONE adds nothing. ACQUIRE_STAGE adds one entry per stage that drops the item, with
	/// the difficulty taken from the stage table, and ACQUIRE_ITEM adds a single entry with no
	/// stage. Any other type adds nothing.
	/// </summary>
	private void ParsePlaceInfo(TypeACQUIRETYPE.ACQUIRE_TYPE acquireType, int _itemID)
	{
		if (acquireType == TypeACQUIRETYPE.ACQUIRE_TYPE.ACQUIRE_NONE)
		{
			return;
		}
		if (acquireType == TypeACQUIRETYPE.ACQUIRE_TYPE.ACQUIRE_STAGE)
		{
			List<int> list = new List<int>();
			ClientTableDataBaseDefine.Stage.GetStagesOfDropItem(_itemID, ref list);
			for (int i = 0; i < list.Count; i++)
			{
				int num = list[i];
				ObtainPlaceInfo obtainPlaceInfo = new ObtainPlaceInfo();
				obtainPlaceInfo.type = acquireType;
				obtainPlaceInfo.stageID = num;
				obtainPlaceInfo.itemID = _itemID;
				obtainPlaceInfo.difficulty = (StageDifficult)ClientTableDataBaseDefine.Stage.GetIntColumn(num, FieldStageInfo.FIELD.Difficulty);
				this.placeInfoList_.Add(obtainPlaceInfo);
			}
		}
		else if (acquireType == TypeACQUIRETYPE.ACQUIRE_TYPE.ACQUIRE_ITEM)
		{
			ObtainPlaceInfo obtainPlaceInfo2 = new ObtainPlaceInfo();
			obtainPlaceInfo2.type = acquireType;
			obtainPlaceInfo2.itemID = _itemID;
			this.placeInfoList_.Add(obtainPlaceInfo2);
		}
	}

	/// <summary>
	/// Entering a place just closes the popup through OnConfirm.
	/// </summary>
	public void OnClickObtainPlaceListItem(GameObject obj)
	{
		this.OnConfirm();
	}

	/// <summary>
	/// Hands the stored item ID to the page's formula view and hides this popup.
	/// </summary>
	public void OnClickItemCombineFomulaItem(GameObject obj)
	{
		this.page_.ShowItemCombineFormula(this.itemUID_);
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Creates the equipment slot once, shows it in place of the material slot and shows the stat
	/// grids; the stat text reads the slot's info after Display.
	/// </summary>
	private void RefreshEquipSlot(ItemDataManager.ItemInfo itemInfo)
	{
		if (this.equipSlot_ == null)
		{
			GameObject gameObject = ClientGameDefine.CreateDynamicObject(this.equipSlotPrefab_, this.slotPosition_, SafeInstantiater.InstantiateType.None);
			this.equipSlot_ = gameObject.GetComponent<EquipmentSlot>();
		}
		this.equipSlot_.Display(itemInfo, false);
		this.equipSlot_.gameObject.SetActive(true);
		if (this.materialSlot_)
		{
			this.materialSlot_.gameObject.SetActive(false);
		}
		this.optionTypes_.gameObject.SetActive(true);
		this.currentOptionValues_.gameObject.SetActive(true);
		this.RefreshEquipItemEnchantInfo(this.equipSlot_.info_);
	}

	/// <summary>
	/// Mirrors RefreshEquipSlot for materials, hiding the stat grids because materials have no
	/// stats.
	/// </summary>
	private void RefreshMaterialSlot(ItemDataMaterialManager.ItemMaterialInfo itemInfo)
	{
		if (this.materialSlot_ == null)
		{
			GameObject gameObject = ClientGameDefine.CreateDynamicObject(this.materialSlotPrefab_, this.slotPosition_, SafeInstantiater.InstantiateType.None);
			this.materialSlot_ = gameObject.GetComponent<MaterialSlot>();
		}
		this.materialSlot_.Display(itemInfo, false);
		this.materialSlot_.gameObject.SetActive(true);
		if (this.equipSlot_)
		{
			this.equipSlot_.gameObject.SetActive(false);
		}
		this.itemName_.text = ClientTableDataBaseDefine.Material.GetStringColumn(itemInfo.uniqueID, FieldMaterial.FIELD.Name, true);
		this.itemDesc_.text = ClientTableDataBaseDefine.Material.GetStringColumn(itemInfo.uniqueID, FieldMaterial.FIELD.Info, true);
		this.optionTypes_.gameObject.SetActive(false);
		this.currentOptionValues_.gameObject.SetActive(false);
	}

	/// <summary>
	/// Name and description are set first, so they show even when the stat row is missing. Stat
	/// fields 0 to 21 are scanned and non-zero ones kept; more than 6 leaves the labels untouched.
	/// </summary>
	private void RefreshEquipItemEnchantInfo(ItemDataManager.ItemInfo itemInfo)
	{
		int index = 0;
		int value = 0;
		List<int> statColumns = new List<int>();
		List<int> statValues = new List<int>();
		this.itemName_.text = ClientTableDataBaseDefine.Equipment.GetStringColumn(itemInfo.uniqueID, FieldEquipment.FIELD.ItemName, true);
		this.itemDesc_.text = ClientTableDataBaseDefine.Equipment.GetStringColumn(itemInfo.uniqueID, FieldEquipment.FIELD.ItemInfo, true);
		int intColumn = ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.EquipStatusTable);
		if (!ClientTableDataBaseDefine.EquipmentStat.Check(intColumn))
		{
			return;
		}
		index = 0;
		while (index <= 21)
		{
			value = ClientTableDataBaseDefine.EquipmentStat.GetintColumn(intColumn, (FieldEquipmentStatus.FIELD)index);
			if (value != 0)
			{
				statColumns.Add(index);
				statValues.Add(value);
			}
			index++;
		}
		if (statColumns.Count > 6)
		{
			return;
		}
		index = 0;
		while (index < statColumns.Count)
		{
			// The enchant column for a stat is the stat field index minus 2, scaled by item level.
			// For example, base 100 at field 5 with an enchant value of 10 at field 3 and level 4
			// gives 140.
			value = ClientTableDataBaseDefine.EquipmentEnchantStat.GetintColumn(intColumn, (FieldEquipmentEnchantStatus.FIELD)(statColumns[index] - 2));
			statValues[index] += value * itemInfo.level;
			index++;
		}
		List<Transform> typeLabels = this.optionTypes_.GetChildList();
		List<Transform> valueLabels = this.currentOptionValues_.GetChildList();
		if (typeLabels == null || typeLabels.Count == 0)
		{
			return;
		}
		// Bails out when there are fewer labels than stats; spare labels beyond the stat count are
		// hidden in the loop.
		if (typeLabels.Count < statColumns.Count)
		{
			return;
		}
		for (int i = 0; i < typeLabels.Count; i++)
		{
			UILabel typeLabel = typeLabels[i].GetComponent<UILabel>();
			if (!(typeLabel == null))
			{
				UILabel valueLabel = valueLabels[i].GetComponent<UILabel>();
				if (!(valueLabel == null))
				{
					if (statColumns.Count > i)
					{
						typeLabel.gameObject.SetActive(true);
						valueLabel.gameObject.SetActive(true);
						// The label key is the stat field's enum name, localized.
						string text = ((FieldEquipmentStatus.FIELD)statColumns[i]).ToString();
						text = Localization.Get(text);
						typeLabel.text = text;
						valueLabel.text = statValues[i].ToString();
					}
					else
					{
						typeLabel.gameObject.SetActive(false);
						valueLabel.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// If the page's change popup is open, it is closed and all checks are cleared before this
	/// popup hides.
	/// </summary>
	public void OnConfirm()
	{
		if (this.page_.changePopup_.gameObject.activeSelf)
		{
			this.page_.changePopup_.gameObject.SetActive(false);
			this.page_.UnCheckedAll();
		}
		base.gameObject.SetActive(false);
	}
}
