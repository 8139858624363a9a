/*
 * Count picker for one material, opened by Active with a start count and a confirm callback.
 * Active keeps its own ItemMaterialInfo built with Copy, sets the slider to start count over the
 * owned count, and builds the preview slot once. Dragging the slider sets the count to value times
 * owned count, at least 1. The plus and minus buttons step the count by one and move the slider,
 * and set _isOneAdd so the next slider change keeps the stepped count. OnConfirm hides the popup
 * and then passes the copy and count to the callback.
 */
using UnityEngine;

public class MaterialSliderPopup : LobbyPopup
{
	public delegate void ConfirmCallBack(ItemDataMaterialManager.ItemMaterialInfo info, int count);
	
	public	GameObject			_materialPrefeb;
	public	Transform			_materialSlotPos;

	public	UISlider			_countSlider;			// 선택 개수 슬라이더 프로그레스바(2조각)
	public	UILabel				_countLabel;			// 선택 개수 텍스트
	public	UILabel				_nameLabel;


	private ConfirmCallBack		_confirmCallBack;

	private int					_currentCount = 0;	// 선택한 아이템의 개수.

	private MaterialSlot _createSlot;

	// 선택 아이템 인포
	private ItemDataMaterialManager.ItemMaterialInfo	_itemMaterialInfo = null;

	/// <summary>
	/// Set by OnPlus or OnMinus just before they move the slider, and cleared by the next
	/// OnChangeSliderCount.
	/// </summary>
	private bool				_isOneAdd = false;

	public void Active(ItemDataMaterialManager.ItemMaterialInfo info, int preCount, ConfirmCallBack cb)
	{
		gameObject.SetActive(true);

		_itemMaterialInfo = new ItemDataMaterialManager.ItemMaterialInfo();
		_itemMaterialInfo.Copy(info);
		
		// Counts of 1 or less start at 1 with the slider at 0; otherwise e.g. preCount 4 of 20
		// owned puts the slider at 0.2.
		if(preCount <= 1)
		{
			preCount = 1;
			_currentCount = preCount;
			_countSlider.value = 0.0f;
		}
		else
		{
			_countSlider.value = (float)preCount / (float)_itemMaterialInfo.count;
			_currentCount = preCount;
		}

		_countLabel.text = _currentCount.ToString();

		if(_createSlot == null)
		{
			GameObject obj = ClientGameDefine.CreateDynamicObject(_materialPrefeb, _materialSlotPos, SafeInstantiater.InstantiateType.None);
			
			_createSlot = obj.GetComponent<MaterialSlot>();
			
			_createSlot.Initialize();
			_createSlot.Display(_itemMaterialInfo , false);
		}
		else
		{
			_createSlot.Initialize();
			_createSlot.Display(_itemMaterialInfo , false);
		}

		// 재료 이름
		_nameLabel.text = Localization.Get(ClientTableDataBaseDefine.Material.GetStringColumn((int)_itemMaterialInfo.uniqueID,
		                                                                                      FieldMaterial.FIELD.name, false));
	
		_confirmCallBack = cb;
	}

	// 슬라이더 조작
	public	void OnChangeSliderCount()
	{
		// 한개만 더해지거나 빼질때 슬라이더 값 변경으로 발생하는 값 틀어짐 방지
		if(_isOneAdd)
		{
			_isOneAdd = false;
			_countLabel.text = _currentCount.ToString();
			return;
		}
	
		// Truncates, e.g. value 0.37 with 20 owned gives 7.4, shown as 7; 0.02 gives 0, raised to
		// 1 below.
		_currentCount = (int)(_countSlider.value * _itemMaterialInfo.count);

		// 계산값이 0 이하면 1
		if(_currentCount<=0)
			_currentCount = 1;

		_countLabel.text = _currentCount.ToString();
	}
	
	// +
	public void OnPlus()
	{
		_currentCount++;

		// Clamped so the count never exceeds the owned count.
		if(_currentCount > _itemMaterialInfo.count)
			_currentCount = _itemMaterialInfo.count;

		// 슬라이더 값이 바뀌는 경우 변경 콜백에서 개수를 유지한다.
		if(_countSlider.value != (float)_currentCount / (float)_itemMaterialInfo.count)
		{
			_isOneAdd = true;
		}
		else
		{
			_countLabel.text = _currentCount.ToString();
		}

		_countSlider.value = (float)_currentCount / (float)_itemMaterialInfo.count;
	}
	
	// -
	public void OnMinus()
	{
		_currentCount--;
		// The count floors at 1, which maps to slider value 0 rather than 1 / owned count.
		if(_currentCount <= 1)
		{
			_currentCount = 1;
			_countSlider.value = 0.0f;
		}

		// 축약된 값에 대한 빠른 아이템 1개만 뺏을 때
		if(_countSlider.value != (_currentCount > 1 ? (float)_currentCount / (float)_itemMaterialInfo.count : 0.0f))
		{
			_isOneAdd = true;
		}
		else
		{
			_countLabel.text = _currentCount.ToString();
		}

		// At 1 the slider was already set to 0 above, so it is moved only for larger counts.
		if(_currentCount > 1)
		{
			_countSlider.value = (float)_currentCount / (float)_itemMaterialInfo.count;
		}
	}
	
	// 선택 완료
	public void OnConfirm()
	{
		// Hidden before the callback runs, so the callback sees the popup closed.
		Hide();
		
		if(_confirmCallBack != null)
			_confirmCallBack(_itemMaterialInfo, _currentCount);
	}
	
	// 선택 취소
	public void OnCancel()
	{
		Hide();
	}
}
