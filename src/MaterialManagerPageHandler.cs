/*
 * Drives a scrolling list of material slots. Enabling it clears the sort list and re-sorts.
 * DoSorting collects display items from ItemDataMaterialManager that match currentCategory_ and
 * are not excepted, sorts them and has the infinite list repopulate through
 * PopulateListItemWithIndex. Clicks go through OnClickItem to the registered callbacks with the
 * toggled check state, and the Register/UnRegister methods find pooled slots by displayIndex to
 * set their check marks. Disabling confirms items and unchecks every slot, except while the
 * application is quitting.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialManagerPageHandler : BaseMaterialScroll
{
	public TypeMATERIALTYPE.MATERIAL_TYPE[] currentCategory_;
	public UILabel[] currentOrder_ = new UILabel[2];

	/// <summary>
	/// Set by OnApplicationQuit so that OnDisable returns early during shutdown.
	/// </summary>
	protected bool quit_;
	/// <summary>
	/// Display indexes that DoSorting leaves out of the list. AddExceptionSlot keeps entries
	/// unique, and changes only show after the next sort.
	/// </summary>
	protected List<int> exceptionSlots_ = new List<int>();

	
	protected virtual void OnEnable()
	{
		// The infinite list needs a panel before it can be laid out, and Refresh returns early
		// without one.
		if (infiniteList_.draggablePanel.panel == null)
		{
			infiniteList_.SetSelfPanel();
		}
		
		itemSortList_.Clear();
		
		OnOrderingByDefault();
		
		if (_enableCallback != null) 
			_enableCallback();
	}


	protected virtual void OnDisable()
	{
		if (quit_)
			return;
		
		ItemDataMaterialManager.Instance.ConfimationItems();

		UnCheckedAllSlot("MaterialSlot");
	}

	
	protected virtual void OnApplicationQuit()
	{
		quit_ = true;
	}

	
	public void AddExceptionSlot(int slotIndex)
	{
		// A linear scan keeps duplicates out, so adding an index that is already present does
		// nothing.
		for (int i = 0; i < exceptionSlots_.Count; ++i)
		{
			if (exceptionSlots_[i] == slotIndex)
				return;
		}

		exceptionSlots_.Add(slotIndex);
	}

	
	public void RemoveExceptionSlot(int slotIndex)
	{
		for (int i = 0; i < exceptionSlots_.Count; ++i)
		{
			if (exceptionSlots_[i] == slotIndex)
				exceptionSlots_.RemoveAt(i);
		}
	}

	
	public void ClearExceptionSlotList()
	{
		exceptionSlots_.Clear();
	}

	
	protected bool IsExcepted(int slotIndex)
	{
		for (int i = 0; i < exceptionSlots_.Count; ++i)
		{
			if (exceptionSlots_[i] == slotIndex)
				return true;
		}

		return false;
	}
	
	
	protected override void Refresh(bool bRepositionList)
	{
		if (System.Object.ReferenceEquals(itemSortList_, null))
			return;
		
		if (infiniteList_.draggablePanel.panel == null)
		{
			return;
		}

		// Lays out itemSortList_.Count rows starting at 0 using the table's viewCount of pooled
		// views, and fills each pooled row through PopulateListItemWithIndex.
		infiniteList_.InitTableView2(itemSortList_.Count, 0, infiniteList_.table.viewCount, 
			new InfiniteListPopulator.PopulateListItemWithIndex(PopulateListItemWithIndex), false, bRepositionList);
	}


	public override void PopulateListItemWithIndex(Transform item, int index)
	{

		InventoryMaterialSlot slot = null as InventoryMaterialSlot;

		// The component is fetched as MaterialSlot and then cast down; pooled rows without it are
		// left untouched.
		slot = item.gameObject.GetComponent<MaterialSlot>() as InventoryMaterialSlot;
		
		if (slot == null)
			return;

		// Pooled rows past the end of the sort list are cleared and shown empty. For example, with
		// 3 sorted items, rows at index 3 and above are blanked.
		if (itemSortList_.Count - 1 < index)
		{
			slot.info_.Clear();
			slot.Initialize();

			return;
		}

		ItemDataMaterialManager.ItemMaterialInfo info = new ItemDataMaterialManager.ItemMaterialInfo();

		// The row's stored displayIndex, not its position in the list, picks which item is
		// fetched, so sorting only reorders these references.
		ItemDataMaterialManager.Instance.GetItemDisplayInfo(itemSortList_[index].displayIndex, ref info);

		if (ClientTableDataBaseDefine.Material.Check(info.uniqueID) == false)
		{
			slot.info_.Clear();
			slot.Initialize();

			return;
		}
		
		slot.Display(info);


		if (slot.IsChecked)
		{
		}
		
		
		// Hooks the row's button to this handler's OnClickItem and passes the slot's GameObject as
		// its single parameter.
		EventDelegate d = new EventDelegate(gameObject.GetComponent<MaterialManagerPageHandler>(), "OnClickItem");
		d.parameters[0] = ClientUtilityDefine.MakeParameter(slot.gameObject, typeof(GameObject));
		EventDelegate.Add(slot.itemButton.onClick, d);


	}

	
	protected override void OnClickItem(GameObject obj)
	{

		bool isChecked = false;

		InventoryMaterialSlot slot = obj.GetComponent<InventoryMaterialSlot>();

		if (slot == null)
			return;

		// The reported state is the one the slot would have after the click, so an unchecked slot
		// reports true. The slot itself is not changed here; the callbacks act on it.
		if (slot.IsChecked)
			isChecked = false;
		else
			isChecked = true;
		
		if (callFunc_ != null)
			callFunc_(obj, isChecked);
		
		if (callWithSelfFunc_ != null)
			callWithSelfFunc_(obj, this.gameObject, isChecked);
	}

	
	public void OnClickItemForce(int uniqueID)
	{
		// Only items currently bound to a pooled row can match. The first match is clicked and the
		// search stops.
		int count = infiniteList_.ItemPool.Count;

		InventoryMaterialSlot slot;
		for (int i = 0; i < count; ++i)
		{
			
			slot = (infiniteList_.ItemPool[i].gameObject.GetComponent<InventoryMaterialSlot>()) as InventoryMaterialSlot;

			if (slot == null)
				continue;


			if (uniqueID == slot.info_.uniqueID)
			{
				OnClickItem(slot.gameObject);
				return;
			}
		}
	}
	
	
	public void UnRegisterAll()
	{
		int count = infiniteList_.ItemPool.Count;
		
		InventoryMaterialSlot slot;
		for (int i = 0; i < count; ++i)
		{
			slot = (infiniteList_.ItemPool[i].gameObject.GetComponent<InventoryMaterialSlot>()) as InventoryMaterialSlot;

			if (slot == null)
				continue;


			slot.SetChecked(false, 0);

		}

	}

	
	/// <summary>
	/// Counts the checked slots among pooled rows whose component with the given type name is an
	/// InventoryMaterialSlot.
	/// </summary>
	protected int GetCheckedSlotCount(string className)
	{
		int retCount = 0;
		InventoryMaterialSlot slot;	
		for (int i = 0; i < infiniteList_.ItemPool.Count; ++i)
		{
			slot = infiniteList_.ItemPool[i].gameObject.GetComponent(className) as InventoryMaterialSlot;

			if (slot == null)
				continue;

			if (slot.IsChecked)
				++retCount;
		}
		
		return retCount;
	}


	protected void UnCheckedAllSlot(string className)
	{
		InventoryMaterialSlot slot;	
		for (int i = 0; i < infiniteList_.ItemPool.Count; ++i)
		{
			slot = infiniteList_.ItemPool[i].gameObject.GetComponent(className) as InventoryMaterialSlot;
			
			if (slot == null)
				continue;
			
			slot.SetChecked(false, 0);
		}
	}


	protected string GetCategoryName()
	{
		return "MaterialSlot";
	}

	
	protected void RegisterSlot(int invenSlotIndex)
    {
		// Calls RegisterSlotData once for each entry in currentCategory_, with the same arguments
		// every time.
		for (int i = 0; i < currentCategory_.Length; ++i)
		{
			RegisterSlotData(invenSlotIndex, -1);
		}
	}
	
	
	public void RegisterSlotData(int slotIndex, int orderNumber = -1, bool forceCheck = false)
	{	
		InventoryMaterialSlot slot;
		int curOrderNumber = 0;
		for (int i = 0; i < infiniteList_.ItemPool.Count; ++i)
		{
			slot = infiniteList_.ItemPool[i].gameObject.GetComponent("MaterialSlot") as InventoryMaterialSlot;

			if (slot == null)
				continue;

			// Only the first pooled slot with this displayIndex is checked. If no pooled row holds
			// it, nothing changes.
			if (slot.info_.displayIndex != slotIndex)
				continue;
			
			slot.SetChecked(true, curOrderNumber);

			return;
		}
	}


	public void RegisterSlotUniqueIDData(int slotIndex, int uniqueID)
	{	
		InventoryMaterialSlot slot;
		int curOrderNumber = 0;
		for (int i = 0; i < infiniteList_.ItemPool.Count; ++i)
		{
			slot = infiniteList_.ItemPool[i].gameObject.GetComponent("MaterialSlot") as InventoryMaterialSlot;
			
			if (slot == null)
				continue;
			
			if (slot.info_.displayIndex != slotIndex)
				continue;
			
			// The slot is checked only when both its displayIndex and its uniqueID match.
			if (slot.info_.uniqueID != uniqueID)
				continue;
			
			slot.SetChecked(true, curOrderNumber);
			
			return;
		}
	}

	/// <summary>
	/// Unchecks the first pooled slot with this displayIndex and returns 0 whether or not one was
	/// found.
	/// </summary>
	public int UnRegisterSlot(int slotIndex)
	{	
		InventoryMaterialSlot slot;
		int curOrderNumber = 0;
		for (int i = 0; i < infiniteList_.ItemPool.Count; ++i)
		{
			slot = infiniteList_.ItemPool[i].gameObject.GetComponent("MaterialSlot") as InventoryMaterialSlot;
			if (slot.info_.displayIndex != slotIndex)
				continue;

			slot.SetChecked(false, 0);
			
			return curOrderNumber;


		}

		return curOrderNumber;
	}

	
	public void OnOrderingByDefault()
	{
		// Items are confirmed in the manager first. The list is re-sorted only while this object
		// is active in the hierarchy, but the order labels are updated either way.
		ItemDataMaterialManager.Instance.ConfimationItems();

		if (gameObject.activeInHierarchy)
			DoSorting(currentCategory_);

		for (int i = 0; i < currentOrder_.Length; ++i)
		{
			// Every order label gets the same localized text, so each entry of currentOrder_ must
			// be assigned.
			currentOrder_[i].text = Localization.Get("GradeOder");
		}
	}


	public void OnOrderingByLevel()
	{
		ItemDataMaterialManager.Instance.ConfimationItems();
		
		if (gameObject.activeInHierarchy)
			DoSorting(currentCategory_);

		for (int i = 0; i < currentOrder_.Length; ++i)
		{
			currentOrder_[i].text = Localization.Get("Level");
		}
	}


	public void DoSortingWithCurrentSetting()
	{
		DoSorting(currentCategory_);
	}
	
	protected virtual void DoSorting(TypeMATERIALTYPE.MATERIAL_TYPE[] category)
	{
		int nIndex = 0;
		
		itemSortList_.Clear();
		
		// Called before _lstDisplayItems is read, so the loop walks the manager's updated display
		// list.
		ItemDataMaterialManager.Instance.UpdateDisplayElement();

		for (nIndex = 0;
		     nIndex < ItemDataMaterialManager.Instance._lstDisplayItems.Count;
		     ++nIndex)
		{
			SortingMaterialEle e = new SortingMaterialEle();
			
			e.uniqueID = ItemDataMaterialManager.Instance._lstDisplayItems[nIndex].uniqueID;
			e.type = (TypeMATERIALTYPE.MATERIAL_TYPE)ClientTableDataBaseDefine.Material.GetintColumn(e.uniqueID, FieldMaterial.FIELD.materialType_);
			e.displayIndex = ItemDataMaterialManager.Instance._lstDisplayItems[nIndex].displayIndex;
			
			// Note : category와 다를 경우 skip
			if (!CheckCategory(category, e.type))
				continue;
			
			// Each element carries [uniqueID, displayIndex] in classifications before
			// CompareClassification sorts the list. For example, uniqueID 1201 at displayIndex 4
			// gives [1201, 4].
			if (System.Object.ReferenceEquals(null, e.classifications))
			{
				e.classifications = new List<int>();
			}
			else
			{
				e.classifications.Clear();
			}
			
			e.classifications.Add(e.uniqueID); 
			e.classifications.Add(e.displayIndex);
 			
			// Excepted entries are dropped after their element is built, so they never reach
			// itemSortList_.
			if (IsExcepted(e.displayIndex))
				continue;
			
			itemSortList_.Add(e);
		}
		
		itemSortList_.Sort(CompareClassification);
		
		Refresh(true);

		currentSortingType_ = SortingType.UniqueID;
    }

	
	protected bool CheckCategory(TypeMATERIALTYPE.MATERIAL_TYPE[] categories, TypeMATERIALTYPE.MATERIAL_TYPE category)
	{
		// A linear match: an empty categories array rejects every type, which leaves the list
		// empty.
		for (int i = 0; i < categories.Length; ++i)
		{
			if (categories[i] == category)
				return true;
		}
		
		return false;
	}
}
