/*
 * Builds and runs a crafting page: a scrollable list of craftable results grouped into tier grids,
 * a result slot, up to five material slots with owned/required labels, a cost label and a combine
 * request. On first enable CheckList reads result IDs from the combine table, and CreateList
 * builds one slot per ID, greyed out unless CheckOnlyRecipe finds enough gold and materials.
 * Clicking a list slot copies it into the result slot and fills the shared rowResUIDList_ and
 * rowResCountList_ through CheckRecipe. CheckResourceList then shows those materials, giving each
 * accessory material a distinct owned item whose unique key goes into rowResUniqueKey_.
 * OnClikItemCombine sends the result ID with the material IDs and keys, and both the server reply
 * and disabling the page end in Initialize, which clears the selection.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ItemCombineListPage : RevertiblePage
{
	[SerializeField]
	public ItemCombineInfoPopup infoPopup_ = null;

	[SerializeField]
	public EquipPopup acquiredItemPopup_ = null;

	[SerializeField]
	public EquipPopup changePopup_ = null;

	[SerializeField]
	public RecentlyFomulaHandler recentlyHandler_;

	[SerializeField]
	public UIGrid recentlyResource_;

	[SerializeField]
	public UITexture blurTexture_ = null;

	[SerializeField]
	public GameObject equipPrefab_ = null;

	[SerializeField]
	public Transform resultSlotPos_ = null;
	
	[SerializeField]
	public UIGrid resourceGrid_ = null;

	[SerializeField]
	public UISprite resourceLine_ = null;
	/// <summary>
	/// Width of resourceLine_ as set up in the scene, saved in Start; CheckResourceList widens the
	/// line from this base for each extra material.
	/// </summary>
	int resourceLineWidth_;

	[SerializeField]
	public UIGrid resourceCountGrid_ = null;
	/// <summary>
	/// One count label per material slot, filled in Start from the children of resourceCountGrid_;
	/// CheckResourceList indexes entries 0 to 4, so the grid needs at least five children.
	/// </summary>
	private List<UILabel> rowResCountLabel_ = new List<UILabel>();

	[SerializeField]
	public UIGrid resourceLineGrid_ = null;
	/// <summary>
	/// Connector lines matching the material slots, filled in Start; indexed 0 to 4 like
	/// rowResCountLabel_.
	/// </summary>
	private List<Transform> rowResLines_ = new List<Transform>();

	[SerializeField]
	public GameObject magSelectRecipe_ = null;

	[SerializeField]
	public GameObject itemCombineButton_ = null;

	[SerializeField]
	public UIGrid[] equipItemGrid_ = null;

	[SerializeField]
	public UIGrid materialRankGrid_ = null;

	[SerializeField]
	public UIGrid materialItemGrid_ = null;

	[SerializeField]
	public GameObject[] tierLabel_ = null;

	[SerializeField]
	public UIDraggableCamera dragCamera_ = null;
	
	[SerializeField]
	public UILabel combineCost_ = null;

	/// <summary>
	/// Material IDs of the selected recipe, filled by CheckRecipe; position i matches resource slot
	/// i and entry i of rowResCountList_.
	/// </summary>
	private List<int> rowResUIDList_ = new List<int>();
	public List<int> RowResUIDList { get { return rowResUIDList_; } }
	
	private List<int> rowResCountList_ = new List<int>();
	public List<int> RowResCountList { get { return rowResCountList_; } }

	/// <summary>
	/// Result IDs per tier. Null until the first CheckList, which uses the null as a guard so the
	/// list UI is built only once per page instance.
	/// </summary>
	private List<List<int>> equipmentList_ = null;
	private List<EquipmentSlot> equipmentSlotList_ = null;
	private EquipmentSlot resultSlot_ = null;
	/// <summary>
	/// Unique keys of the items already chosen for material slots; used so two slots that need the
	/// same accessory get different instances.
	/// </summary>
	private List<long> rowResUniqueKey_ = new List<long>();
	/// <summary>
	/// Five material slots, created on the first CheckResourceList call and reused afterwards;
	/// slots beyond the recipe's material count are hidden.
	/// </summary>
	private EquipmentSlot[] resourceSlots_ = null;

	/// <summary>
	/// Resets every list slot to its base state. Slots whose ID is not an equipment record, such as
	/// zero padding, are skipped, as is exceptionObj. The rest are disabled when CheckOnlyRecipe
	/// fails and unmarked otherwise, which also clears the previous selection mark.
	/// </summary>
	private void AllIItemSlotOff(GameObject exceptionObj = null)
	{
		List<Transform> children;
		UIGrid grid;
		EquipmentSlot slot;

		int iChild = 0;
		for (int i = 0; i < equipItemGrid_.Length; i++)
		{
			grid = equipItemGrid_[i].gameObject.GetComponent<UIGrid>();
			children = grid.GetChildList();
			iChild = children.Count;

			for( int j = 0; j < iChild; j++ )
			{
				slot = children[j].gameObject.GetComponent<EquipmentSlot>();
				if ( !ClientTableDataBaseDefine.Equipment.Check(slot.uniqueID))
					continue;
				if( exceptionObj && exceptionObj == slot.gameObject )
					continue;
				if (slot)
				{
					if (!CheckOnlyRecipe(slot.uniqueID))
					{
						slot.SetChecked(true, InventoryItemSlot.ItemCheckType.Disabled);
					}
					else
					{
						slot.SetChecked(false, InventoryItemSlot.ItemCheckType.None);
					}
				}
			}
		}
	}

	private void UnCheckResourceAll()
	{
		// Material slots exist only after the first CheckResourceList, so this can be called
		// before then.
		if( resourceSlots_ == null )
			return;

		for (int i = 0; i < resourceSlots_.Length; i++)
		{
			if( resourceSlots_[i] == null )
				continue;
			resourceSlots_[i].SetChecked(false, InventoryItemSlot.ItemCheckType.None);
		}
	}

	private void	CheckList()
	{
		if (equipmentList_ == null)
		{
			// Seven tier lists, one for each entry of equipItemGrid_ and tierLabel_, which
			// CreateList indexes by tier.
			int iTierCount = 7;
			equipmentList_ = new List<List<int>>();
			equipmentSlotList_ = new List<EquipmentSlot>();

			for (int i = 0; i < iTierCount; i++)
			{
				List<int> equipment = new List<int>();
				equipmentList_.Add(equipment);
			}
		}
		else
		{
			return;
		}

		int    iCount   = ClientTableDataBaseDefine.AccessaryCombine.GetRecordCount();
		int    iTierIDX = 0;
		// Reads table records from 1 upward; each result that is a valid equipment record is added
		// to the tier list at iTierIDX, which stays 0 here.
		for (int i = 1; i < iCount; ++i)
		{
			int nItemGrid = ClientTableDataBaseDefine.AccessaryCombine.GetintColumn (i, FieldAccessaryCombine.FIELD.RESULT_NUMBER);
			if (false == ClientTableDataBaseDefine.Equipment.Check(nItemGrid))
				continue;

			if (false == ClientTableDataBaseDefine.Equipment.Check(nItemGrid))
				continue;

			equipmentList_[iTierIDX].Add(nItemGrid);
		}

		int listForIndex  = 0;
		// Pads tiers 1 onward with zero IDs up to a multiple of five so each grid row is full. For
		// example, 7 entries give 7 % 5 = 2, so 5 - 2 = 3 zeros are added, making 10.
		for (int i = 1; i < equipmentList_.Count; i++)
		{
			int iCountIndex = equipmentList_[i].Count;
			listForIndex = iCountIndex % 5;
			if( listForIndex == 0 )
				continue;

			listForIndex = 5 - listForIndex;
			for( int a = 0; a < listForIndex; a++ )
			{
				equipmentList_[i].Add(0);
			}
		}

		CreateList();
	}

	private void	CreateList()
	{
		int IDCount		= 0;
		GameObject obj  = null;

		// Each tier grid is shifted down by the height of all tiers placed before it, and its
		// label is placed 30 units above the grid.
		for (int i = 0; i < equipmentList_.Count; i++)
		{
			UIGrid grid = equipItemGrid_[i].GetComponent<UIGrid>();

			for (int j = 0; j < equipmentList_[i].Count; j++)
			{
				obj  = ClientGameDefine.CreateDynamicObject(equipPrefab_, grid.transform, SafeInstantiater.InstantiateType.None);
				obj.SetActive(true);

				equipmentSlotList_.Add(obj.GetComponent<EquipmentSlot>());

				SetItemInfo(obj.transform, equipmentList_[i][j]);
			}
			if( equipmentList_[i].Count <= 0 )
			{
				tierLabel_[i].SetActive(false);
				continue;
			}
			tierLabel_[i].SetActive(true);

			grid.Reposition();

			float posY = grid.transform.localPosition.y- IDCount;
			grid.transform.localPosition = new Vector3(grid.transform.localPosition.x, posY, grid.transform.localPosition.z);

			tierLabel_[i].transform.localPosition = new Vector3(grid.transform.localPosition.x, posY + 30f, grid.transform.localPosition.z);
			// Accumulates that height as whole rows times 110 plus 48 for the label. A tier of 7
			// gives 7 / 5 = 1 by integer division, so 1 * 110 + 48 = 158; a tier of 10 gives 2 *
			// 110 + 48 = 268.
			IDCount += (equipmentList_[i].Count / 5) * 110 + 48;
		}

		// The result slot is made once and keeps its click handler; later calls only clear its
		// display.
		if( resultSlot_ == null )
		{
			obj = ClientGameDefine.CreateDynamicObject(equipPrefab_, resultSlotPos_, SafeInstantiater.InstantiateType.None);
			resultSlot_ = obj.GetComponent<EquipmentSlot>();
			resultSlot_.gameObject.SetActive(true);

			var valueType = typeof(GameObject);
			var delegator = new EventDelegate(this, "OnClickResultSlot");
			delegator.parameters[0]  = ClientUtilityDefine.MakeParameter(resultSlot_.gameObject, valueType);
			EventDelegate.Add(resultSlot_.itemButton.onClick, delegator);
		}
		resultSlot_.Display(0, false);

		magSelectRecipe_.SetActive(true);
	}

	private IEnumerator EnableItemSlotLists(Transform item)
	{
		// Waits one frame before resetting the item's scale to 1.
		yield return null;
		
		item.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	private void SetItemInfo(Transform item, int itemUID)
	{
		EquipmentSlot equipmentSlot = item.gameObject.GetComponent<EquipmentSlot>();
		if( equipmentSlot == null )
			return;

		// Lets drags that start on a slot button scroll the list through dragCamera_.
		UIDragCamera dragCam = equipmentSlot.itemButton.gameObject.AddComponent<UIDragCamera>();
		dragCam.draggableCamera = dragCamera_;

		// The slot is displayed before the ID check, so a zero padding ID shows an empty slot and
		// returns before any click handler is attached.
		equipmentSlot.Display(itemUID, false);
		if( false == ClientTableDataBaseDefine.Equipment.Check(itemUID))
			return;
		if (false == ClientTableDataBaseDefine.Equipment.Check(itemUID))
			return;
		
		if (CheckOnlyRecipe(itemUID) == false)
		{
			equipmentSlot.SetChecked(true, InventoryItemSlot.ItemCheckType.Disabled);
		}
		else
		{
			equipmentSlot.SetChecked(false, InventoryItemSlot.ItemCheckType.None);
		}

		var valueType = typeof(GameObject);
		var delegator = new EventDelegate(gameObject.GetComponent<ItemCombineListPage>(), "OnClickCombineListSlot");
		delegator.parameters[0]  = ClientUtilityDefine.MakeParameter(equipmentSlot.gameObject, valueType);
		EventDelegate.Add(equipmentSlot.itemButton.onClick, delegator);
	}
	
	/// <summary>
	/// Checks whether the player can craft itemUID now, using local lists so the shared selection
	/// state is untouched. Gold is compared with the price only when the item's formula exists in
	/// the combine table; every material must then be owned in at least the required count.
	/// </summary>
	private bool CheckOnlyRecipe(int itemUID)
	{
		int nRecipeUID = ClientTableDataBaseDefine.Equipment.GetintColumn(itemUID, FieldEquipment.FIELD.FORMULA_UID);
		if( ClientTableDataBaseDefine.AccessaryCombine.Check(nRecipeUID) )
		{
			int nCoin = ClientTableDataBaseDefine.AccessaryCombine.GetintColumn(nRecipeUID, FieldAccessaryCombine.FIELD.PRICE);
			if( AccountDataManager.gold < nCoin )
				return false;
		}

		List<int> rowResList = new List<int>();
		List<int> rowResCount = new List<int>();
		ClientTableDataBaseDefine.AccessaryCombine.GetLowhRankList(itemUID, ref rowResList, ref rowResCount);

		int haveMat = 0;
		for (int i = 0; i < rowResList.Count; i++)
		{
			haveMat = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(rowResList[i]);
			if( haveMat < rowResCount[i] )
			{
				return false;
			}
		}
		return true;	
	}
	
	/// <summary>
	/// Same test as CheckOnlyRecipe, but it fills rowResUIDList_ and rowResCountList_ as a side
	/// effect. With forceGetResourceData the gold check is skipped so the lists are filled even
	/// when gold is short; without it, a gold failure returns before the lists are cleared and they
	/// keep their previous contents. A material shortage returns false after the lists are filled.
	/// </summary>
	private bool CheckRecipe(int itemUID, bool forceGetResourceData = false)
	{
		int nRecipeUID = ClientTableDataBaseDefine.Equipment.GetintColumn(itemUID, FieldEquipment.FIELD.FORMULA_UID);
		if( ClientTableDataBaseDefine.AccessaryCombine.Check(nRecipeUID) )
		{
			int nCoin = ClientTableDataBaseDefine.AccessaryCombine.GetintColumn(nRecipeUID, FieldAccessaryCombine.FIELD.PRICE);
			if( AccountDataManager.gold < nCoin && !forceGetResourceData )
				return false;
		}
		
		if( rowResUIDList_ == null )
			rowResUIDList_ = new List<int>();
		if( rowResCountList_ == null )
			rowResCountList_ = new List<int>();

		rowResUIDList_.Clear();
		rowResCountList_.Clear();
		ClientTableDataBaseDefine.AccessaryCombine.GetLowhRankList(itemUID, ref rowResUIDList_, ref rowResCountList_);

		int haveMat = 0;
		for (int i = 0; i < rowResUIDList_.Count; i++)
		{
			haveMat = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(rowResUIDList_[i]);
			if( haveMat < rowResCountList_[i] )
			{
				return false;
			}
		}
		return true;
	}

	private void	CheckResourceList()
	{
		int IDIndex 	= 0;	// 계산용 인덱스
		GameObject obj  = null;
		if( resourceSlots_ == null )
		{
			resourceSlots_ = new EquipmentSlot[5];
			for (IDIndex = 0; IDIndex < 5; IDIndex++)
			{
				obj  = ClientGameDefine.CreateDynamicObject(equipPrefab_, resourceGrid_.transform, SafeInstantiater.InstantiateType.None);
				resourceSlots_[IDIndex] = obj.GetComponent<EquipmentSlot>();

				var valueType = typeof(GameObject);
				var delegator = new EventDelegate(this, "OnClickResourceSlot");
				delegator.parameters[0]  = ClientUtilityDefine.MakeParameter(resourceSlots_[IDIndex].gameObject, valueType);
				EventDelegate.Add(resourceSlots_[IDIndex].itemButton.onClick, delegator);
			}
		}

		// Slot i shows material i while i is below the material count; the remaining slots, labels
		// and lines are cleared and hidden.
		for( IDIndex = 0; IDIndex < 5; IDIndex++ )
		{
			if( rowResUIDList_.Count > IDIndex )
			{
				resourceSlots_[IDIndex].Display(rowResUIDList_[IDIndex], false);
				resourceSlots_[IDIndex].gameObject.SetActive(true);
				rowResCountLabel_[IDIndex].gameObject.SetActive(true);
				rowResLines_[IDIndex].gameObject.SetActive(true);

				ResourceHavingCheck(IDIndex);
				continue;
			}
			resourceSlots_[IDIndex].Display(0, false);
			resourceSlots_[IDIndex].gameObject.SetActive(false);
			rowResCountLabel_[IDIndex].gameObject.SetActive(false);
			rowResLines_[IDIndex].gameObject.SetActive(false);
		}

		// The line grows by one cell width for each line beyond the first. For example, with
		// cellWidth 100 and three lines the width becomes resourceLineWidth_ + 200; with one line
		// it stays at the base.
		List<Transform> lineTrans = resourceLineGrid_.GetChildList();
		int expand = (int)(resourceLineGrid_.cellWidth * (lineTrans.Count - 1));
		if( expand > 0 )
			resourceLine_.width = resourceLineWidth_ + expand;
		else
			resourceLine_.width = resourceLineWidth_;

		// Repositioning comes after the activation changes so the grids lay out only the slots
		// left visible.
		resourceGrid_.Reposition();
		resourceCountGrid_.Reposition();
		resourceLineGrid_.Reposition();
	}
	
	/// <summary>
	/// Sets the owned/required label for material slot index. Non-accessory materials show the
	/// owned count, such as "3/2". Accessory materials are matched to single items instead, showing
	/// "1/n" or a red "0/n".
	/// </summary>
	private void ResourceHavingCheck(int index)
	{
		List<ItemDataManager.ItemInfo> itemInfoGroup = new List<ItemDataManager.ItemInfo>();
		ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfoList(rowResUIDList_[index], ref itemInfoGroup);
		if( itemInfoGroup.Count < 1 )
		{
			rowResCountLabel_[index].text = "[FF0000FF]0/" + rowResCountList_[index].ToString();
			return;
		}
		
		// Ascending order by level, then by uniqueID, so the lowest-level instance is tried first.
		if( itemInfoGroup.Count > 0 )
			itemInfoGroup.Sort(CompareClassification);

		int haveCount = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(rowResUIDList_[index]);
		TypeEQUIPTYPE.EQUIP_TYPE eType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(rowResUIDList_[index], FieldEquipment.FIELD.EQUIPTYPE);

		// 악세사리만 고유키 검색
		if( eType != TypeEQUIPTYPE.EQUIP_TYPE.ACCESSARY )
		{
			rowResCountLabel_[index].text = haveCount.ToString() + "/" + rowResCountList_[index].ToString();
			return;
		}

		// 서로 다른 고유키 얻기
		int forIDX = 0;
		bool isSame = false;
		// Takes the first sorted instance whose unique key is not yet recorded, displays it in the
		// slot and records its key; if every instance is already taken, the label shows red zero.
		for (forIDX = 0; forIDX < itemInfoGroup.Count; forIDX++)
		{
			isSame = false;
			for (int i = 0; i < rowResUniqueKey_.Count; i++)
			{
				if( itemInfoGroup[forIDX].uniqueKey == rowResUniqueKey_[i] )
				{
					isSame = true;
				}
			}

			if( !isSame )
			{
				rowResUniqueKey_.Add(itemInfoGroup[forIDX].uniqueKey);
				resourceSlots_[index].info_.Copy(itemInfoGroup[forIDX]);
				resourceSlots_[index].Display(false);
				rowResCountLabel_[index].text = "1/" + rowResCountList_[index].ToString();
				return;
			}
		}
		rowResCountLabel_[index].text = "[FF0000FF]0/" + rowResCountList_[index].ToString();
		return;
	}

	private int GetResourceSlotIndex(int resourceUID)
	{
		List<ItemDataManager.ItemInfo> itemInfoGroup = new List<ItemDataManager.ItemInfo>();
		ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfoList(resourceUID, ref itemInfoGroup);

		if( itemInfoGroup.Count > 0 )
			itemInfoGroup.Sort(CompareClassification);
		else
			return -1;

		if( rowResUniqueKey_.Count == 0 )
		{
			rowResUniqueKey_.Add(itemInfoGroup[0].uniqueID);
			return itemInfoGroup[0].uniqueID;
		}

		for (int i = 0; i < itemInfoGroup.Count; i++)
		{
			if( itemInfoGroup[i].uniqueKey != rowResUniqueKey_[i] )
			{
				
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Orders items by ascending level and then by ascending uniqueID; returns 0 only when both are
	/// equal.
	/// </summary>
	protected int CompareClassification(ItemDataManager.ItemInfo ele1, ItemDataManager.ItemInfo ele2)
	{
		if (ele1.level > ele2.level)
		{
			return 1;
		}
		else if (ele1.level < ele2.level)
		{
			return -1;
		}
		else
		{
			if (ele1.uniqueID > ele2.uniqueID)
			{
				return 1;
			}
			else if (ele1.uniqueID < ele2.uniqueID)
			{
				return -1;
			}
		}
		return 0;
	}

	private void CalcCombineCost(int itemUID)
	{
		if (combineCost_)
		{
			int nRecipeUID = ClientTableDataBaseDefine.Equipment.GetintColumn(itemUID, FieldEquipment.FIELD.FORMULA_UID);

			if (ClientTableDataBaseDefine.AccessaryCombine.Check(nRecipeUID))
			{
				int nCoin = ClientTableDataBaseDefine.AccessaryCombine.GetintColumn(nRecipeUID, FieldAccessaryCombine.FIELD.PRICE);

				// Formats the price with group separators and no decimals, for example 12500 as
				// "12,500" under a culture that uses commas.
				combineCost_.text = string.Format("{0:n0}", nCoin);
			}
			else
			{
				combineCost_.text = "0";
			}
		}
	}
	
	/// <summary>
	/// Despite its name, fills the list with the unique keys of the visible material slots. It
	/// reuses a passed list after clearing it and requires resourceSlots_ to have been created.
	/// </summary>
	public void GetRegisteredResSlotIndexes(ref List<long> slotIndexes)
	{
		if( slotIndexes == null )
			slotIndexes = new List<long>();
		else
			slotIndexes.Clear();

		for (int i = 0; i < resourceSlots_.Length; i++)
		{
			if( !resourceSlots_[i].gameObject.activeSelf )
				continue;

			slotIndexes.Add(resourceSlots_[i].info_.uniqueKey);
		}
	}
	
	/// <summary>
	/// Selects the list slot for itemUID as if it had been clicked; this runs for every slot whose
	/// ID matches.
	/// </summary>
	public void ShowItemCombineFormula(int itemUID)
	{
		for (int i = 0; i < equipmentSlotList_.Count; ++i)
		{
			if (equipmentSlotList_[i].info_.uniqueID == itemUID)
			{
				OnClickCombineListSlot(equipmentSlotList_[i].gameObject);
			}
		}
	}
	
	void Start()
	{
		// Captures the base width before any CheckResourceList call widens the line.
		resourceLineWidth_ = resourceLine_.width;

		if( tierLabel_ == null )
			tierLabel_ = new GameObject[7];

		if( rowResUIDList_ == null )
			rowResUIDList_ = new List<int>();

		if( rowResCountList_ == null )
			rowResCountList_ = new List<int>();

		// hideInactive is turned off only while the children are collected, so hidden labels and
		// lines are included, and then turned back on for layout.
		resourceCountGrid_.hideInactive = false;
		List<Transform> grids = resourceCountGrid_.GetChildList();
		if( rowResCountLabel_ == null )
			rowResCountLabel_ = new List<UILabel>();

		for (int i = 0; i < grids.Count; i++)
		{
			UILabel label = grids[i].gameObject.GetComponent<UILabel>();
			rowResCountLabel_.Add(label);
		}
		resourceCountGrid_.hideInactive = true;

		resourceLineGrid_.hideInactive = false;
		rowResLines_ = resourceLineGrid_.GetChildList();
		resourceLineGrid_.hideInactive = true;
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		// Builds the list on first enable only; later enables keep the slots already made.
		CheckList();
	}

	/// <summary>
	/// Resets the selection when the page is hidden, unless the item manager singleton is already
	/// gone.
	/// </summary>
	void OnDisable()
	{
		if (ISingletonDontDestroy<ItemDataManager>.Instance == null)
			return;

		Initialize();
	}

	/// <summary>
	/// Clears the recipe selection, re-greys list slots by current gold and materials, empties the
	/// result slot, shows magSelectRecipe_ in place of the combine button, and hides all material
	/// slots. resultSlot_ and magSelectRecipe_ must exist, so CreateList must have run.
	/// </summary>
	private void Initialize()
	{
		rowResUIDList_.Clear();
		rowResCountList_.Clear();
		rowResUniqueKey_.Clear();

		AllIItemSlotOff();
		resultSlot_.Display(0, false);
		magSelectRecipe_.SetActive(true);
		itemCombineButton_.SetActive(false);

		CheckResourceList();
	}

	public void OnClickResultSlot(GameObject obj)
	{
		if (infoPopup_ == null)
			return;

		if (obj == null)
			return;

		EquipmentSlot slot = obj.GetComponent<EquipmentSlot>();
		if (slot == null)
			return;
		
		if (false == ClientTableDataBaseDefine.Equipment.Check(slot.uniqueID) )
			return;

		// Clears marks on material and result slots before marking this one, so at most one of
		// them stays marked.
		UnCheckedAll();
		slot.SetChecked(true, InventoryItemSlot.ItemCheckType.None);
		infoPopup_.OpenWindow(this, slot.info_, true);
	}
	
	public void OnClickResourceSlot(GameObject obj)
	{
		if (infoPopup_ == null)
			return;
		
		if (obj == null)
			return;
		
		EquipmentSlot slot = obj.GetComponent<EquipmentSlot>();
		if (slot == null)
			return;
		
		if (false == ClientTableDataBaseDefine.Equipment.Check(slot.uniqueID) )
			return;
		
		UnCheckedAll();
		// The Checked mark is what OnClickDoChangeResource uses to find the slot whose item should
		// be swapped.
		slot.SetChecked(true, InventoryItemSlot.ItemCheckType.Checked);
		infoPopup_.OpenWindow(this, slot.info_, false);
	}

	public void OnClickCombineListSlot(GameObject obj)
	{
		if( obj == null )
			return;

		EquipmentSlot slot = obj.GetComponent<EquipmentSlot>();
		if ( false == ClientTableDataBaseDefine.Equipment.Check(slot.uniqueID) )
			return;

		// Resets all list slots first so only the newly clicked one keeps the Checked mark;
		// UnCheckedAll then clears the material and result slots.
		AllIItemSlotOff();
		slot.SetChecked(true, InventoryItemSlot.ItemCheckType.Checked);
		UnCheckedAll();

		resultSlot_.info_.Copy(slot.info_);
		resultSlot_.Display(false);

		// Forced so the material lists are filled even when gold is short; the result slot is then
		// disabled but its materials are still shown.
		if( !CheckRecipe(resultSlot_.uniqueID, true) )
		{
			resultSlot_.SetChecked(true, InventoryItemSlot.ItemCheckType.Disabled);
		}
		else
		{
			resultSlot_.SetChecked(false, InventoryItemSlot.ItemCheckType.None);
		}
		
		// Keys are cleared before CheckResourceList gives each accessory slot its own item, so
		// each selection starts empty and keeps its keys for the combine's enchanted-item check.
		rowResUniqueKey_.Clear();
		CheckResourceList();
		magSelectRecipe_.SetActive(false);
		itemCombineButton_.SetActive(true);

		CalcCombineCost(slot.uniqueID);
		AddRecentlyFomula(slot.uniqueID);
	}

	/// <summary>
	/// Adds the formula to the recent handler, then shows the first count minus one children of
	/// recentlyResource_; for example, a count of 3 shows children 0 and 1 and hides the rest.
	/// </summary>
	private void AddRecentlyFomula(int itemUID)
	{
		recentlyHandler_.AddItemElement(itemUID);
		int iCount = recentlyHandler_.GetItemCount();

		List<Transform> grids = recentlyResource_.GetChildList();
		for (int i = 0; i < grids.Count; i++)
		{
			grids[i].gameObject.SetActive(false);
			if( iCount > (i + 1) )
				grids[i].gameObject.SetActive(true);
		} 
	}

	public void UnCheckedAll()
	{ 
		UnCheckResourceAll();
		if (resultSlot_)
			resultSlot_.SetChecked(false, InventoryItemSlot.ItemCheckType.None);
	}
	
	public override void OnOpenPage(Texture blurTexture)
	{
		blurTexture_.mainTexture = blurTexture;
		gameObject.SetActive(true);
	}
	

	public void OnClikItemCombine()
	{
		ItemDataManager.ItemInfo itemInfo = new ItemDataManager.ItemInfo();
		// If any chosen material has a level above 1, its first, the request waits for the player to
		// confirm in a two-button dialog. Otherwise it is sent right away.
		for (int i = 0; i < rowResUniqueKey_.Count; i++)
		{
			// itemInfo is reused for each key, and GetItemInfo fills it by reference.
			ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(rowResUniqueKey_[i], ref itemInfo);
			if( itemInfo.level > 1 )
			{
			    ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
												PopupDialog.Type.TwoButton, 
												Localization.Get("Notice"), 
												Localization.Get("msg_ItemCombine_EnchantItem"), 
												null, 
												null, 
												OnSendItemCombine,
												null,
			                                    ClientGameDefine.IconType.None);
				return;
			}
		}

		OnSendItemCombine();
	}

	public void OnSendItemCombine()
	{
		// The count sent to the server is the number of children in resourceCountGrid_.
		List<Transform> equipments = resourceCountGrid_.GetChildList();
		// Fixed at five entries to match the five material slots; unused entries stay zero, and a
		// recipe with more than five materials would not fit.
		ushort[] requireItemUID = new ushort[5];
		long[] requireItemUniqueKey = new long[5];

		for (int i = 0; i < rowResUIDList_.Count; i++)
		{
			// Material IDs are narrowed to ushort; slot i's key pairs with material i because
			// CheckResourceList fills the slots in list order.
			requireItemUID[i] = (ushort)rowResUIDList_[i];
			requireItemUniqueKey[i] = resourceSlots_[i].info_.uniqueKey;
		}

		ISingletonDontDestroy<ItemDataManager>.Instance.SendItemCombineReq((ushort)resultSlot_.info_.uniqueID, 
		                                                                   (ushort)equipments.Count, 
		                                                                   requireItemUID, 
		                                                                   requireItemUniqueKey, 
		                                                                   DoItemCombine);
	}
	
	/// <summary>
	/// Called when the server answers the combine request: shows the result popup if one is set,
	/// then resets the page.
	/// </summary>
	public void DoItemCombine()
	{
		if ( acquiredItemPopup_)
		{
			string title			= Localization.Get("CombineComplete");
			string Combine_Complete = ClientTableDataBaseDefine.Equipment.GetStringColumn(resultSlot_.info_.uniqueID, FieldEquipment.FIELD.NAME, true);
			string Notice_text 		= string.Format(Localization.Get("msg_Get_Item"), Combine_Complete);

			acquiredItemPopup_.OpenWindow(resultSlot_.info_, title, Notice_text, true);
		}

		Initialize();
	}

	/// <summary>
	/// Closes both popups and swaps the item in the marked material slot for the one chosen in
	/// changePopup_. Choosing the item already in that slot shows a notice and returns early. The
	/// recorded keys are then rebuilt from the visible slots so they match what will be sent.
	/// </summary>
	public void OnClickDoChangeResource()
	{
		if (infoPopup_ == null)
			return;

		infoPopup_.gameObject.SetActive(false);

		if (changePopup_ == null)
			return;

		changePopup_.gameObject.SetActive(false);

		long beforeUniqueKey = changePopup_.GetEquipmentSlotIndex(TypeEQUIPTYPE.EQUIP_TYPE.ACCESSARY);

		int i = 0;
		for (i = 0; i < resourceSlots_.Length; i++)
		{
			if( !resourceSlots_[i].gameObject.activeSelf )
				continue;

			if( resourceSlots_[i].IsChecked )
			{
				if( resourceSlots_[i].info_.uniqueKey == beforeUniqueKey )
				{
					ClientGameDefine.MsgNotify("already registered item.", false);
					return;
				}
				ItemDataManager.ItemInfo itemInfo = new ItemDataManager.ItemInfo();
				ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(beforeUniqueKey, ref itemInfo);
				resourceSlots_[i].Display(itemInfo, false);

				resourceSlots_[i].SetChecked(false, InventoryItemSlot.ItemCheckType.None);
			}
		}
		rowResUniqueKey_.Clear();

		for (i = 0; i < resourceSlots_.Length; i++)
		{
			if (!resourceSlots_[i].gameObject.activeSelf)
				continue;

			rowResUniqueKey_.Add(resourceSlots_[i].info_.uniqueKey);
		}
	}

	/// <summary>
	/// Opens the change popup with the clicked slot's item; obj must carry an EquipmentSlot.
	/// </summary>
	public void OnClickChangeResource(GameObject obj)
	{
		if (changePopup_ == null)
			return;
		
		EquipmentSlot slot = obj.GetComponent<EquipmentSlot>();
		changePopup_.OpenWindow(slot.info_, true);
	}
}
