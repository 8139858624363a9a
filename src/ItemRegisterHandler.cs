/*
 * Lists only the inventory entries that share one target item's uniqueID, so they can be ticked
 * for registration. SetTargetItemInfo stores the target, drops earlier registrations and
 * exceptions, pre-registers the target's own key when its uniqueID is an Equipment table row, and
 * adds every other given key to the exception list. DoSorting rebuilds itemSortList_ from
 * ItemDataManager's display elements. It drops entries by uniqueID, category, hero weapon fit and
 * exception list, then sorts and hands the list to Refresh. Refresh pads the row count up to a
 * multiple of four for the infinite list. OnClickItem reports the opposite of the slot's ticked
 * state to the callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemRegisterHandler : EquipManagerPageHandler
{
	[HideInInspector]
	public int selectedItomIndex_ = 0;

	/// <summary>
	/// Filled by SetTargetItemInfo through Copy; DoSorting keeps only display elements whose
	/// uniqueID equals this one's.
	/// </summary>
	ItemDataManager.ItemInfo targetInfo_ = new ItemDataManager.ItemInfo();

	public void SetTargetItemInfo (ItemDataManager.ItemInfo info, List<long> exceptionList)
	{
		targetInfo_.Copy(info);

		// Both resets run before the new target is applied, so keys from a previous target do not
		// carry over.
		UnRegisterAll();
		ClearExceptionSlotList();

		// 대상 장비는 기본으로 등록.
		if(ClientTableDataBaseDefine.Equipment.Check(info.uniqueID))
			registeredItemSlotIndexes_[info.uniqueKey] = 1;

		for(int i = 0; i < exceptionList.Count; i++)
		{
			// The target's own key is skipped so it is never hidden as an exception and stays
			// listed as registered.
			if(exceptionList[i] == info.uniqueKey)
				continue;

			AddExceptionSlot(exceptionList[i]);
		}
	}

	protected override void OnEnable ()
	{
		// Set before base.OnEnable so that anything the base does on enable sees Level as the
		// current sorting type.
		currentSortingType_ = SortingType.Level;

		base.OnEnable ();
	}

	protected override void Refresh (bool bRepositionList)
	{
		if(itemSortList_ == null)
			return;
		
		if(infiniteList_.draggablePanel.panel == null)
			return;
		
		// 아이템 정렬로 itemSortList_에 값이 설정된 상태.
		int count = itemSortList_.Count % 4;
		// Pads to a full row of four, e.g. 10 items: 10 % 4 = 2, 4 - 2 = 2, so 12 cells; 8 items
		// give 0 and stay 8.
		if(count > 0)
			count = 4 - count;

		infiniteList_.InitTableView2(
			itemSortList_.Count + count, 0, itemSortList_.Count + count,
			new InfiniteListPopulator.PopulateListItemWithIndex(PopulateListItemWithIndex), 
			false, bRepositionList);
	}

	protected override void DoSorting(TypeEQUIPTYPE.EQUIP_TYPE[] category, SortingType sortingType)
	{
		int i = 0;
		
		itemSortList_.Clear();

		if(currentFilterType_ != ItemDataManager.FilterType.FilterType_None)
		{
			ISingletonDontDestroy<ItemDataManager>.Instance.UpdateFilterDisplayElement(currentFilterType_, currentFilterMainItem);
		}
		else
		{
			ISingletonDontDestroy<ItemDataManager>.Instance.UpdateDisplayElement();
		}

		for (i = 0; i < ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_.Count; i++)
		{		
			// Keeps only copies of the target item: same uniqueID, each with its own uniqueKey.
			if(targetInfo_.uniqueID != ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_[i].uniqueID)
				continue;
			
			SortingItemEle insertEle = new SortingItemEle();

			insertEle.uniqueKey = ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_[i].uniqueKey;
			insertEle.uniqueID = ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_[i].uniqueID;
			insertEle.type = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(insertEle.uniqueID, FieldEquipment.FIELD.ordinal);
			insertEle.grade = (byte)ClientTableDataBaseDefine.Equipment.GetintColumn(insertEle.uniqueID, FieldEquipment.FIELD.grade);
			insertEle.level = ISingletonDontDestroy<ItemDataManager>.Instance.displayEles_[i].level;

			if(!CheckCategory(category, insertEle.type))
				continue;
			
			// Each element is created fresh just above, so this normally takes the first branch.
			if(insertEle.classifications == null)
				insertEle.classifications = new List<int>();
			else
				insertEle.classifications.Clear();

			// The first classification value depends on the sort type, and uniqueID is always
			// appended after it; a sort type not in the switch leaves uniqueID as the only value.
			switch(sortingType)
			{
			case SortingType.kind:
				insertEle.classifications.Add((int)insertEle.type);
				break;

			case SortingType.Grade:
				insertEle.classifications.Add((int)insertEle.grade);
				break;

			case SortingType.Level:
				insertEle.classifications.Add(insertEle.level);
				break;
			}
			insertEle.classifications.Add(insertEle.uniqueID);

			// 장착 가능한 것만 표시하는 경우 영웅이 장착할 수 없는 무기는 표시하지 않는다.
			if(CheckCategory(category, TypeEQUIPTYPE.EQUIP_TYPE.WEAPON) && checkEquipableOnly_ &&
				!ClientGameDefine.CheckEquipableMainItem(ClientTableDataBaseDefine.Hero.GetintColumn(equipHeroUID_, FieldHero.FIELD.main_weapon), insertEle.uniqueID))
				continue;
			
			// 제외 목록에 있는 장비는 표시하지 않는다.
			if(IsExcepted(insertEle.uniqueKey))
				continue;
			
			itemSortList_.Add(insertEle);
		}

		// Refresh(true) runs before currentSortingType_ is updated, so during Refresh the field
		// still holds the previous type.
		itemSortList_.Sort(CompareClassification);

		Refresh(true);

		currentSortingType_ = sortingType;
	}

	protected override void OnClickItem (GameObject obj)
	{
		bool check = false;
		
		InventoryItemSlot slot = obj.GetComponent<InventoryItemSlot>();
		
		if(slot == null)
			return;
		
		// 등록판이기 때문에 먼저 등록이 되었는지를 체크하고 등록 충돌을 체크 해 볼 의미가 없다.
		if(slot.IsChecked)
		{
			check =false;
		}
		else
		{		
			check = true;
		}
		
		if(callFunc_ != null)
			callFunc_(obj, check);	// 같이 처리한다.

		// callWithSelfFunc를 지원해 준다.
		if(callWithSelfFunc_ != null)
			callWithSelfFunc_(obj, gameObject, check);	// 같이 처리한다.
	}
}
