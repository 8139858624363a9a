/*
 * Sell screen with a fixed grid of 15 sell slots fed from two inventory lists. Clicking an
 * inventory entry calls RegisterMtlItem, which opens the count slider. Its confirm writes the
 * count into the sell slot already showing that displayIndex, or into the first empty slot,
 * registering it in the clicked list. After every change CalcSellCost sums sale price times count
 * into _cost and enables the sale button only when the sum is positive. Clicking a sell slot
 * clears it and unregisters it from both lists. The sale button opens MaterialSalePopup; its
 * confirm merges counts per uniqueID and sends the request, and the reply clears the slots and
 * re-sorts both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialSalePage : RevertiblePage
{
	public	UITexture	blurTexture_;			// 배경 텍스쳐

	public		MaterialManagerPageHandler		mtlHandler_ = null;
	public		MaterialManagerPageHandler		growHandler_ = null;
	/// <summary>
	/// Set in RegisterMtlItem and read in ConfirmCallBack, so the slider result is registered in
	/// the list clicked last.
	/// </summary>
	MaterialManagerPageHandler					_selectHandler = null;

	public		MaterialSliderPopup				_materialSliderPopup = null;
	public		MaterialSalePopup				_materialSalePopup = null;

	public		UIGrid					mtlGrids_;
	public		GameObject				mtlPrefab_;
	/// <summary>
	/// Filled in Start from the grid's children after CreateSellSlot has made them; it is still
	/// null during the first OnEnable, which runs before Start, hence the null check in
	/// ClearAllSlot.
	/// </summary>
	List<Transform>		mtlSlots_;


	public		UILabel				sellcost_;

	public	UIToggle[] toggles_;

	public	UIButton _buttonSale = null;

	// 가격
	private		int _cost;
	

	/// <summary>
	/// With a previous page given, it is hidden, this page shown and the previous page recorded for
	/// going back; with null only OnClickOpenPage runs.
	/// </summary>
	public void OpenPage(GameObject GetPrevPage)
	{
		if(GetPrevPage != null)
		{
			NGUITools.SetActive(GetPrevPage, false);
			NGUITools.SetActive(this.gameObject, true);
			GetComponent<RevertiblePage>().prevPage = GetPrevPage;
		}
		OnClickOpenPage();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		if(mtlHandler_)
			mtlHandler_.UnRegisterAll();
		if(growHandler_)
			growHandler_.UnRegisterAll();

		ClearAllSlot();
	}

	void Start()
	{
		mtlHandler_.SetEnableCallback(HandlerEnableCallBack);
		growHandler_.SetEnableCallback(HandlerEnableCallBack);
		mtlHandler_.SetCallFunc(RegisterMtlItem);
		growHandler_.SetCallFunc(RegisterMtlItem);

		CreateSellSlot();

		if(mtlSlots_ == null)
			mtlSlots_ = mtlGrids_.GetChildList();
	}

	void HandlerEnableCallBack()
	{
		MaterialManagerPageHandler handler = null;

		// If both lists are enabled, growHandler_ wins because it is checked second.
		if(mtlHandler_.isActiveAndEnabled) handler = mtlHandler_;
		if(growHandler_.isActiveAndEnabled) handler = growHandler_;

		for(int i = 0; i < mtlSlots_.Count ; i++)
		{
			MaterialSlot slot = mtlSlots_[i].gameObject.GetComponent<MaterialSlot>();
			
			// Re-registers every sell slot, including cleared ones, with the list that just became
			// enabled so its entries match the sell grid.
			handler.RegisterSlotUniqueIDData(slot.info_.displayIndex, slot.info_.uniqueID);
		}
	}

	public override void OnOpenPage(Texture blurTexture)
	{
		blurTexture_.mainTexture = blurTexture;

		gameObject.SetActive(true);
	}

	// 슬롯 초기 생성
	public void CreateSellSlot()
	{
		GameObject createObj;
		MaterialSlot createSlot;
		
		// Fixed at 15 slots, the same limit GetEmptySlotIndex enforces.
		for(int i = 0;i < 15;i++)
		{
			createObj = ClientGameDefine.CreateDynamicObject(mtlPrefab_, mtlGrids_.transform, SafeInstantiater.InstantiateType.None);
			createSlot = createObj.GetComponent<MaterialSlot>();
			
			createSlot.Initialize();
			createSlot.Display(false);
			
			// The callback is bound by method name, so renaming OnClickRegisteredMtlSlot breaks
			// this binding without a compile error.
			AddClickEvent(createObj, "OnClickRegisteredMtlSlot");
		}
		
		if(mtlGrids_)
		{
			IconScaleModifier scaler = mtlGrids_.gameObject.GetComponent<IconScaleModifier>();
			
			scaler.UpdateScale();
		}
		
		mtlGrids_.Reposition();
	}

	// click event register
	public void AddClickEvent(GameObject obj, string callFunc)
	{
		MaterialSlot slot = obj.GetComponent<MaterialSlot>();

		EventDelegate eventDelegate = new EventDelegate(this, callFunc);
		// The created object is bound as parameter 0, so each slot's click passes its own
		// GameObject.
		eventDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(obj, typeof(GameObject));

		// 슬롯 버튼의 onClick에 이벤트를 넣어 준다.
		EventDelegate.Add(slot.itemButton.onClick, eventDelegate);
	}

	// 등록된 아이템 클릭. 등록 해제.
	public void OnClickRegisteredMtlSlot(GameObject obj)
	{
		MaterialSlot slot;
		
		MaterialSlot clickSlot = obj.GetComponent<MaterialSlot>();
		
		for(int i = 0; i < mtlSlots_.Count; i++)
		{
			slot = mtlSlots_[i].gameObject.GetComponent<MaterialSlot>();

			if(slot.info_.displayIndex == clickSlot.info_.displayIndex)
			{
				//등록 해제
				mtlHandler_.UnRegisterSlot(clickSlot.info_.displayIndex);
				growHandler_.UnRegisterSlot(clickSlot.info_.displayIndex);

				slot.info_.Clear();
				slot.Initialize();

				CalcSellCost();

				return;
			}
		}
	}

	// 판매할 아이템 등록 call back
	public void RegisterMtlItem(GameObject obj, GameObject handlerObj, bool enabel)
	{
		if(handlerObj == null)
			return;
		
		// handler를 등록해 둔다.
		_selectHandler = handlerObj.GetComponent<MaterialManagerPageHandler>();
		
		if(_selectHandler == null)
			return;
		
		MaterialSlot clickSlot = obj.GetComponent<MaterialSlot>();

		MaterialSlot slot;
		// preCount starts at 1 and becomes the existing count when this item already sits in a
		// sell slot, so the slider reopens at that count.
		int preCount = 1;
		bool isFind = false;

		// 아이템 동기화.
		// 같은 아이템이 있는지 검색
		for(int i = 0; i < mtlSlots_.Count; i++)
		{
			slot = mtlSlots_[i].gameObject.GetComponent<MaterialSlot>();

			if(slot.info_.displayIndex == clickSlot.info_.displayIndex)
			{
				isFind = true;
				preCount = slot.info_.count;
				break;
			}
			// An empty slot also counts as room, but the loop goes on looking for an exact match;
			// if all 15 slots hold other items, isFind stays false and the notice below is shown.
			if(slot.info_.displayIndex == -1) isFind = true;	// -1는 비어있다.
		}
		
		//칸이 없으면 팝업
		if(!isFind)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), 
			                                                        Localization.Get("msg_NotSelectItem"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
			return;
		}
		
		// 개수 입력 팝업.
		_materialSliderPopup.Active(clickSlot.info_, preCount, ConfirmCallBack);
	}

	// SliderCount confirm call back
	void ConfirmCallBack(ItemDataMaterialManager.ItemMaterialInfo info, int ncount)
	{
		// info is the object the slider popup built in Active, so the chosen count is written onto
		// it before it is displayed.
		info.count = ncount;

		// 이미 판매 슬롯에 들어가 있으면 해당 슬롯에 덮어쓴다.
		bool isLoop = false;

		MaterialSlot resultSlot = null;

		// 같은 아이템이 있는지 검색
		for(int i = 0; i < mtlSlots_.Count; i++)
		{
			// Slots are shown by DoPush, so hidden ones hold no item.
			if(mtlSlots_[i].gameObject.activeSelf == false)
				continue;		// 비어있는 것은 건너뜀.

			resultSlot = mtlSlots_[i].gameObject.GetComponent<MaterialSlot>();

			if(resultSlot == null)
				continue;

			if(ClientTableDataBaseDefine.Material.Check(resultSlot.info_.uniqueID) == false)
				continue;

			// displayIndex 같으면 같은 아이템.
			if(resultSlot.info_.displayIndex == info.displayIndex)
			{
				// 덮어씌운다.(같은 key)
				resultSlot.Display(info, false);

				isLoop = true;	// 찾음. 검색 종료.

				break;
			}
		}

		// 같은 아이템이 등록되어 있지 않으면 새로운 슬롯을 할당한다.
		if(!isLoop)
		{
			// 비어있는 슬롯을 찾는다.
			int idx = GetEmptySlotIndex();
			// Empty here means the slot's uniqueID is not a Material table row, as tested in
			// GetEmptySlotIndex.
			MaterialSlot emptySlot = mtlSlots_[idx].gameObject.GetComponent<MaterialSlot>();

			// Only a new entry is registered in the list; an overwritten one keeps its existing
			// registration.
			_selectHandler.RegisterSlotData(info.displayIndex, -1, false);
			// 빈 슬롯에 아이템을 표시한다.
			DoPush(info, emptySlot);
		}

		// refresh price
		CalcSellCost();
	}

	// calc sell cost
	void CalcSellCost()
	{
		_cost = 0;
		
		MaterialSlot resultSlot = null;

		for (int i = 0; i < mtlSlots_.Count; i++)
		{			
			if(mtlSlots_[i].gameObject.activeSelf == false)
				continue;		// 비어있는 것은 건너뜀.
			
			resultSlot = mtlSlots_[i].gameObject.GetComponent<MaterialSlot>();
			
			if(resultSlot == null)
				continue;
			
			if(ClientTableDataBaseDefine.Material.Check(resultSlot.info_.uniqueID) == false)
				continue;
			
			// Example: sale 50 with count 3 plus sale 20 with count 10 gives 150 + 200 = 350.
			_cost += ClientTableDataBaseDefine.Material.GetintColumn(resultSlot.info_.uniqueID, FieldMaterial.FIELD.sale) * resultSlot.info_.count;
		}

		// "n0" adds group separators and no decimals, e.g. 12345 shows as "12,345" under a culture
		// using commas.
		sellcost_.text = string.Format("{0:n0}", _cost);

		if(_buttonSale)
			_buttonSale.isEnabled = (_cost > 0)?true:false;
	}

	#region Inventory handling

	// 옮긴다.
	void DoPush(ItemDataMaterialManager.ItemMaterialInfo info, InventoryMaterialSlot dest)
	{
		// Activating the slot matters because CalcSellCost and ConfirmCallBack skip inactive
		// slots.
		dest.gameObject.SetActive(true);

		dest.Display(info, false);
	}

	// 뺸다.
	void DoPop(InventoryMaterialSlot src, InventoryMaterialSlot dest)
	{
		dest.gameObject.SetActive(true);
		
		dest.Display(src.info_, false);
	}
	
	// 비어있는 슬롯 인덱스를 반환한다
	// 에러의 경우 -1을 반환한다.
	int GetEmptySlotIndex()
	{
		MaterialSlot slot;
		
		for(int i = 0; i < mtlSlots_.Count; i++)
		{
			slot = mtlSlots_[i].gameObject.GetComponent<MaterialSlot>();
			
			if(!ClientTableDataBaseDefine.Material.Check(slot.uniqueID))
			{
				// With 15 slots made by CreateSellSlot, the index never exceeds 14 here.
				if(i > 14)	// 15칸 밖으로는 넘어가지 못하게 한다.
					return -1;

				return i;	// 저장가능
			}
		}
		
		return -1;	// 15칸 가득참
	}
	
	#endregion

	// sale button callback
	public void OnClickSellButton()
	{
		// 목록을 받아온다. 
		List<ItemDataMaterialManager.ItemMaterialInfo> lstMaterialDatas = new List<ItemDataMaterialManager.ItemMaterialInfo>();

		MaterialSlot resultSlot = null;
		
		// 등록된 아이템을 모은다.
		for(int i = 0; i < mtlSlots_.Count; i++)
		{
			resultSlot = mtlSlots_[i].gameObject.GetComponent<MaterialSlot>();

			if(resultSlot == null)
				continue;

			// Entries are picked by Material table membership alone, without the activeSelf test
			// CalcSellCost uses.
			if(ClientTableDataBaseDefine.Material.Check(resultSlot.info_.uniqueID) == false)
				continue;

			lstMaterialDatas.Add(resultSlot.info_);
		}

		// With nothing registered the popup is not opened.
		if(lstMaterialDatas.Count == 0)
			return;

		// 판매 sell popup
		_materialSalePopup.SetInfo(lstMaterialDatas, _cost, SalePopupConfirmCallBack);
	}
	
	// 판매 팝업 check callback
	void SalePopupConfirmCallBack(ref List<ItemDataMaterialManager.ItemMaterialInfo> lstMaterialDatas)
	{
		// uniqueID, count
		Dictionary<int, int> dictMaterials = new Dictionary<int, int>();
	
		// 판매할 정보 구성
		// 서버로 보내기 전에 uniqueID 별로 count를 구성한다.
		for(int i = 0; i < lstMaterialDatas.Count; i++)
		{
			// Merges repeated uniqueIDs, e.g. two entries for uniqueID 7 with counts 3 and 5
			// become one entry 7 → 8.
			if(dictMaterials.ContainsKey(lstMaterialDatas[i].uniqueID))
				dictMaterials[lstMaterialDatas[i].uniqueID] += lstMaterialDatas[i].count;
			else
				dictMaterials.Add(lstMaterialDatas[i].uniqueID, lstMaterialDatas[i].count);
		}

		ISingletonDontDestroy<ItemDataMaterialManager>.Instance.SendItemSellReq(ref dictMaterials, _cost, ItemSellCallFunc);

		dictMaterials.Clear();
	}

	// 응답이 오면
	public void ItemSellCallFunc()
	{
		// panel 정리
		mtlHandler_.UnRegisterAll();
		// Each list is cleared and re-sorted with its current settings so it reflects the
		// inventory after the sale.
		mtlHandler_.DoSortingWithCurrentSetting();
		growHandler_.UnRegisterAll();
		growHandler_.DoSortingWithCurrentSetting();

		ClearAllSlot();

		// popup
		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), 
			Localization.Get("msg_Sell_Success"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
	}

	private void ClearAllSlot()
	{
		sellcost_.text = "0";
		MaterialSlot resultSlot = null;

		if (mtlSlots_ != null)
		{
			for (int i = 0; i < mtlSlots_.Count; i++)
			{
				resultSlot = mtlSlots_[i].gameObject.GetComponent<MaterialSlot>();
				
				if(resultSlot == null)
					continue;

				resultSlot.Initialize();
				resultSlot.Display(false);
			}
		}

		// Resets the total text and disables selling, matching a zero _cost.
		_buttonSale.isEnabled = false;
	}

	public void OnTapHeroMaterial()
	{
		// With fewer than two toggles nothing is set, but the page is still reopened.
		if(toggles_.Length >= 2)
		{
			toggles_[0].startsActive = true;
			toggles_[1].startsActive = false;
			
			toggles_[0].Set(toggles_[0].startsActive);
			toggles_[1].Set(toggles_[1].startsActive);
		}

		OnClickOpenPage();
	}
	
	public void OnTapEquipMaterial()
	{
		if(toggles_.Length >= 2)
		{
			toggles_[0].startsActive = false;
			toggles_[1].startsActive = true;
			
			toggles_[0].Set(toggles_[0].startsActive);
			toggles_[1].Set(toggles_[1].startsActive);
		}

		OnClickOpenPage();
	}
}
