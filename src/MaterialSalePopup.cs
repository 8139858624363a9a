/*
 * Sale confirmation popup showing the items to sell and the gold total. SetInfo destroys the slot
 * objects made last time and then goes through each emptyPos placeholder in order. For the first N
 * items it creates a slot under the placeholder, hides the placeholder and records the item in
 * _lstSellMaterialIds; the rest of the placeholders are shown. ClickConfirm passes that recorded
 * list by ref to the stored callback and hides the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialSalePopup : LobbyPopup
{
	public delegate void ConfirmCallBack(ref List<ItemDataMaterialManager.ItemMaterialInfo> lstMaterialDatas);

	// 슬롯으로 생성할 아이템 프리팹.
	public	GameObject			_materialPrefab = null;

	// 팝업 오픈시 판매할 아이템과 골드를 표시
	public UISprite[] emptyPos;
	
	private ConfirmCallBack _confirmCallBack;

	public UILabel		goldLabel;

	public IconScaleModifier _linkIconScale;


	// 슬롯 정보.
	private List<MaterialSlot> _materislSellList = new List<MaterialSlot>();

	// client에서 sell 요청 보내기 위한 값
	private List<ItemDataMaterialManager.ItemMaterialInfo>	_lstSellMaterialIds = new List<ItemDataMaterialManager.ItemMaterialInfo>();

	/// <summary>
	/// Overload that only shows the popup, leaving slots, list and callback as they were.
	/// </summary>
	public void SetInfo()
	{
		gameObject.SetActive(true);
	}

	// 정보 세팅
	public void SetInfo(List<ItemDataMaterialManager.ItemMaterialInfo> lstMaterialDatas, int gold, ConfirmCallBack calBack)
	{
		// Cleared first so only items placed in this call are sent on confirm.
		_lstSellMaterialIds.Clear();

		if(lstMaterialDatas.Count < 0)
			return;

		gameObject.SetActive(true);
		_confirmCallBack = calBack;

		// 이전 게임 오브젝트 삭제
		if(_materislSellList.Count > 0)
		{
			for(int i = 0; i < _materislSellList.Count; i++)
			{
				GameObject.Destroy(_materislSellList[i].gameObject);
			}
			_materislSellList.Clear();
		}

		GameObject createObj;

		// 슬롯 생성
		for(int i = 0; i < emptyPos.Length; i++)
		{
			// Items past emptyPos.Length are neither shown nor recorded, e.g. 12 items with 10
			// placeholders keep only the first 10.
			if((lstMaterialDatas.Count > 0) && 
			   (lstMaterialDatas.Count > i))
			{
				createObj = ClientGameDefine.CreateDynamicObject(_materialPrefab, emptyPos[i].transform, SafeInstantiater.InstantiateType.None);
				MaterialSlot slot = createObj.GetComponent<MaterialSlot>();
				
				_materislSellList.Add(slot);
				
				slot.Display(lstMaterialDatas[i], false);

				createObj.SetActive(true);

				// empty pos 숨김
				emptyPos[i].enabled = false;

				_lstSellMaterialIds.Add(lstMaterialDatas[i]);
			}
			else
			{
				emptyPos[i].enabled = true;
			}
		}

		if(goldLabel)
			goldLabel.text = string.Format("{0:n0}", gold);


		//icon swap
		_linkIconScale.UpdateScale();
	}
	
	public void ClickCancel()
	{
		Hide();
	}
	
	public void ClickConfirm()
	{
		if(_confirmCallBack != null)
			_confirmCallBack(ref _lstSellMaterialIds);

		gameObject.SetActive(false);
	}

	public override void RefreshAll()
	{
		Hide();
	}
}
