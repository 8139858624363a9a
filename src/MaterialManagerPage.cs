/*
 * Material inventory page with two list handlers, growHandler_ and mtlHandler_, and one detail
 * slot. Clicking a material in either list clears the selections in both lists, registers the
 * clicked entry in its own list, and remembers its uniqueID in selectedInvenSlot_. It then fills
 * the detail slot, name and description, and switches the page to its selected view.
 * RefreshItemContents creates the detail slot on first use and refills it from
 * ItemDataMaterialManager. OnEnable and OnOpenPage call it, and it must have run before
 * OpenMaterialInfo, which uses that slot. The two tab methods set the pair of toggles and reopen
 * the page.
 */
using UnityEngine;

public class MaterialManagerPage : RevertiblePage
{
	public	UITexture	blurTexture_;

	public	GameObject		mtlPrefab_;
	public	Transform		mtlSlotPos_;

	public	GameObject		unSelectedContents_;
	public	GameObject		selectedContents_;
	
	public	UILabel				itemName_ = null;
	public	UILabel				itemDesc_ = null;

	public	MaterialManagerPageHandler		growHandler_ = null;
	public	MaterialManagerPageHandler		mtlHandler_ = null;

	public	UILabel				invenSlotCount_ = null;

	bool quit_ = false;
	MaterialSlot		mtlSlot_;

	/// <summary>
	/// Starts at -1 and later holds the uniqueID of the last clicked material; RefreshItemContents
	/// passes it to GetItemInfo.
	/// </summary>
	int selectedInvenSlot_ = -1;

	public	UIToggle[]	toggles_;

	// Open MaterialInfoInit
	public void RefreshItemContents()
	{
		GameObject obj;

		ItemDataMaterialManager.ItemMaterialInfo info = new ItemDataMaterialManager.ItemMaterialInfo();

		ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemInfo(selectedInvenSlot_, ref info);

		// The detail slot is created once under mtlSlotPos_ and reused on later refreshes.
		if(mtlSlot_ == null)
		{
			obj = ClientGameDefine.CreateDynamicObject(mtlPrefab_, mtlSlotPos_, SafeInstantiater.InstantiateType.None);

			mtlSlot_ = obj.gameObject.GetComponent<MaterialSlot>();

			mtlSlot_.Display(info, false);

    	}
		else
			mtlSlot_.Display(info, false);
	}

	// Material의 상세 정보를 열어준다.
	public	void OpenMaterialInfo(MaterialSlot slot)
	{
		if(slot == null)
			return;

		// Slots whose uniqueID is not a Material table row are ignored, leaving the current view
		// unchanged.
		if(ClientTableDataBaseDefine.Material.Check(slot.info_.uniqueID) == false)
			return;

		// 이전의 slot을 비우고 새롭게 등록한다.
		mtlSlot_.info_.Copy(slot.info_);
		mtlSlot_.Display(false);

		// 아이템 이름 설명.
		if(itemName_)
			itemName_.text = ClientTableDataBaseDefine.Material.GetStringColumn(slot.info_.uniqueID, FieldMaterial.FIELD.name, true);
		if(itemDesc_)
			itemDesc_.text = ClientTableDataBaseDefine.Material.GetStringColumn(slot.info_.uniqueID, FieldMaterial.FIELD.desc, true);
		
		selectedContents_.SetActive(true);
		unSelectedContents_.SetActive(false);
	}

	// 합성 버튼 callback
	public	void OnClickCombination(GameObject obj)
	{
	}

	void Start()
	{
		// Both lists send clicks to the same method, which works out from handlerObj which list
		// was clicked.
		if(growHandler_)
		{
			growHandler_.SetCallFunc(OnClickInvenMaterialItem);
			growHandler_.SetEnableCallback(ScrollEnableCallBack);
		}

		if(mtlHandler_)
		{
			mtlHandler_.SetCallFunc(OnClickInvenMaterialItem);
			mtlHandler_.SetEnableCallback(ScrollEnableCallBack);
		}
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();

		// Each enable starts from the unselected view with no registered entries in either list.
		selectedContents_.SetActive(false);
		unSelectedContents_.SetActive(true);

		if(growHandler_)
			growHandler_.UnRegisterAll();

		if(mtlHandler_)
			mtlHandler_.UnRegisterAll();

		RefreshItemContents();
	}

	// Refresh
	void ScrollEnableCallBack()
	{
		RefreshInvenSlotCount();
	}

	void RefreshInvenSlotCount()
	{
		// Shows used over current slot count, e.g. 12 used of 50 gives "12/50".
		invenSlotCount_.text = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetUsedSlotCount().ToString() + "/" +
			ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetCurrentSlotCount().ToString();
	}
	
	public override void OnOpenPage(Texture blurTexture)
	{
		blurTexture_.mainTexture = blurTexture;

		RefreshItemContents();

		gameObject.SetActive(true);
	}

	public	void OnClickMenuListButton(GameObject folded, GameObject unfolded)
	{
		// Swaps which of the two objects is shown, based on whether the folded one is active.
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

	void OnDisable()
	{
		if(quit_ == true)
			return;
	}
	
	// 응용프로그램 종료
	void OnApplicationQuit()
	{
		// Set when the application quits so OnDisable can tell a quit from a normal disable.
		quit_ = true;
	}

	public void OnClickInvenMaterialItem(GameObject obj, GameObject handlerObj, bool register)
	{
		MaterialSlot slot = obj.GetComponent<MaterialSlot>();

		if(slot == null)
			return;

		// 선택을 해제 해 주고...
		growHandler_.UnRegisterAll();
		mtlHandler_.UnRegisterAll();

		if(handlerObj == null)
			return;

		// The component is taken from the list that raised the click, so only that list gets the
		// new registration.
		MaterialManagerPageHandler handler = handlerObj.GetComponent<MaterialManagerPageHandler>();

		if(handler == null)
			return;

		// handler가 등록되어있으면 value 순서대로 받는다.
		// scroll에서 handler에 Sort 요청
		// handler에서 slot에 display 요청
		handler.RegisterSlotData(slot.info_.displayIndex, -1, false);

		// Stored so a later RefreshItemContents loads this material's info.
		selectedInvenSlot_ = slot.info_.uniqueID;

		OpenMaterialInfo(slot);
	}

	// selected contents confirm button callback
	public	void OnClickSelectedContentsConfirm()
	{
		// 원 상태로 돌려준다.
		selectedContents_.SetActive(false);
		unSelectedContents_.SetActive(true);

		// Confirming also clears the list selections so no entry stays marked after returning to
		// the unselected view.
		growHandler_.UnRegisterAll();
		mtlHandler_.UnRegisterAll();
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
