/*
 * Drives the production tab: the player picks a recipe from a list, and the tab shows the material
 * and result slots, the production cost, and either a ready button or a start button. Awake
 * registers the reply handler and creates the two slot icons. After that, every enable, tab
 * switch, list click or confirmed dialog clears or sets selectProductionID and calls RefreshAll,
 * which redraws each part from that one field. Starting production either shows the completion
 * dialog at once in client-only mode or sends request 347. RecvProduction then hides the wait
 * indicator and shows a success or warning popup based on the result code.
 */
using UnityEngine;
using System;

public class ProductionTabPage : BaseTabPage
{
	public UILabel materialCountLabel;
	public UILabel resultCountLabel;
	public UILabel costLabel;

	public GameObject itemIconPrefab;
	public GameObject materialItemSlot;
	public GameObject resultItemSlot;

	public GameObject readyStateButton;
	public GameObject startStateButton;

	/// <summary>
	/// Zero means no recipe is selected. CancelSelect resets it to zero, and
	/// OnClickProductionListIcon sets it from the clicked slot's uniqueID.
	/// </summary>
	private int selectProductionID = 0;

	/// <summary>
	/// Set by Initialize from the icon it creates under materialItemSlot.
	/// </summary>
	private MaterialSlot materialItemIcon;
	private MaterialSlot resultItemIcon;

	private UIScrollView uiScrollView;
	private DynamicScrollViewList dynamicScrollList;
	
	/// <summary>
	/// The reply handler is registered only when a server is in use. Initialize runs in both modes,
	/// so the slot icons exist before OnEnable's first RefreshAll draws into them.
	/// </summary>
	void Awake()
	{
		if(ClientGlobalDefine.clientOnly == false) {
			NetInit();
		}
		Initialize();
	}
	
	/// <summary>
	/// Each time the tab opens it starts with nothing selected, so no earlier selection carries
	/// over.
	/// </summary>
	void OnEnable()
	{
		CancelSelect();
		RefreshAll();
	}
	
	/// <summary>
	/// Creates one icon from itemIconPrefab under each slot. Each icon is parented to its slot and
	/// reset to local position zero and scale one, so it sits at the slot's origin whatever the
	/// prefab's own transform was.
	/// </summary>
	private void Initialize()
	{
		uiScrollView = gameObject.GetComponentInChildren<UIScrollView>();
		dynamicScrollList = GetComponentInChildren<DynamicScrollViewList>();

		GameObject itemIcon = (GameObject)SafeInstantiater.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI);
		itemIcon.name = "MaterialItemIcon";
		itemIcon.transform.parent = materialItemSlot.transform;
		itemIcon.transform.localPosition = Vector3.zero;
		itemIcon.transform.localScale = Vector3.one;
		
		// Only the material slot copies its IconScaleModifier to the new child. The result icon
		// keeps the prefab's own scaling.
		materialItemIcon = materialItemSlot.GetComponentInChildren<MaterialSlot>();
		IconScaleModifier scaleModifier = materialItemSlot.GetComponent<IconScaleModifier>();
		scaleModifier.CopyComponentToChild();

		GameObject itemIcon2 = (GameObject)SafeInstantiater.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI);
		itemIcon2.name = "ResultItemIcon";
		itemIcon2.transform.parent = resultItemSlot.transform;
		itemIcon2.transform.localPosition = Vector3.zero;
		itemIcon2.transform.localScale = Vector3.one;
		
		resultItemIcon = resultItemSlot.GetComponentInChildren<MaterialSlot>();
	}
	
	private int GetProductionCost()
	{
		int goldCost = 0;

		return goldCost;
	}
	
	/// <summary>
	/// Checks in order and stops at the first failure: a recipe must be selected, then materials
	/// must be enough, then gold must be enough.
	/// </summary>
	private bool IsReadyToProduction()
	{
		if(selectProductionID == 0) {
			return false;
		}
		
		if(IsEnoughMaterial() == false) {
			return false;
		}
		
		if(IsEnoughGold() == false) {
			return false;
		}

		return true;
	}
	
	private bool IsEnoughGold()
	{
		// Gold exactly equal to the cost counts as enough. For example, 500 gold against a cost of
		// 500 passes.
		if(AccountDataManager.gold < GetProductionCost()) {
			return false;
		}
		
		return true;
	}
	
	private bool IsEnoughMaterial()
	{	
		return false;
	}
	
	void CancelSelect()
	{
		selectProductionID = 0;
	}
	
	/// <summary>
	/// Redraws the material slot, the result slot, the list and the buttons, in that order, from
	/// the current selectProductionID.
	/// </summary>
	public override void RefreshAll()
	{
		base.RefreshAll();
		
		DisplayMaterialItem();
		DisplayResultItem();
		DisplayProductionList();
		DisplayButton();
	}
	
	void DisplayMaterialItem()
	{
	}
	
	void DisplayResultItem()
	{
		// With no selection, the result icon is cleared and the count label is emptied, so nothing
		// from an earlier selection stays on screen.
		if (selectProductionID == 0) {
			resultItemIcon.Display(0, false);
			resultCountLabel.text = string.Empty;
			return;
		}

		// With a selection, only the count label on the icon is hidden.
		resultItemIcon.ShowCountLabel(false);
	}
	
	void DisplayProductionList()
	{
	}
	
	void DisplayButton()
	{
		// Exactly one of the two buttons is active at a time. The ready button shows while
		// production can't start, and the start button shows once it can.
		if(IsReadyToProduction() == false) {
			readyStateButton.SetActive(true);
			startStateButton.SetActive(false);
		}
		else {
			readyStateButton.SetActive(false);
			startStateButton.SetActive(true);
		}
		
		costLabel.text = GetProductionCost().ToString();
		
		// The cost turns red when the player's gold is below the cost, and shows white otherwise.
		if(IsEnoughGold() == true) {
			costLabel.color = Color.white;
		}
		else {
			costLabel.color = Color.red;
		}
	}
	
	/// <summary>
	/// Switching between the two tabs drops the current selection before redrawing.
	/// </summary>
	public void OnSmeltingTab()
	{
		CancelSelect();
		RefreshAll();
	}
	
	public void OnMeltingTab()
	{
		CancelSelect();
		RefreshAll();
	}
	
	/// <summary>
	/// Clicks on objects without a MaterialSlot are ignored. Otherwise the slot's uniqueID becomes
	/// the selection and the whole tab is redrawn.
	/// </summary>
	private void OnClickProductionListIcon(GameObject _gameObject)
	{
		if(_gameObject == null) {
			return;
		}

		MaterialSlot materialSlot = _gameObject.GetComponent<MaterialSlot>();
		if(materialSlot == null) {
			return;
		}

		selectProductionID = materialSlot.info_.uniqueID;
		RefreshAll();
	}
	
	public void OnClickProduction()
	{
		// In client-only mode there is no server, so the completion dialog is shown at once for a
		// fixed item ID.
		if(ClientGlobalDefine.clientOnly == true) {
			ShowCompleteDialog(6000);
		}
		else {
			SendProduction();
		}
	}
	
	/// <summary>
	/// Looks up the item's name key in the Material table, localizes it, and puts it into the
	/// localized msg_Get_Item text. Confirming the dialog calls OnConfirmDialog, which clears the
	/// selection and redraws.
	/// </summary>
	void ShowCompleteDialog(int _itemID)
	{
		string titleString = string.Empty;
		string itemName = ClientTableDataBaseDefine.Material.GetStringColumn(_itemID, (int)FieldMaterial.FIELD.name);
		itemName = Localization.Get(itemName);
		string message = string.Format(Localization.Get("msg_Get_Item"), itemName);
		Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, titleString, message, OnConfirmDialog, null, null, null, ClientGameDefine.IconType.Item, _itemID);
	}
	
	void OnConfirmDialog()
	{
		CancelSelect();
		RefreshAll();
	}
	
	void NetInit()
	{	
		// Handler for reply 348, the answer to request 347 sent by SendProduction.
		Net.Instance.AddNetworkFunction(348, RecvProduction);
	}
	
	/// <summary>
	/// Shows the wait indicator, then sends an sbyte and a UInt32 in that order. RecvProduction
	/// hides the indicator again.
	/// </summary>
	void SendProduction()
	{
		Main.Instance.ShowWait();
		
		ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend(347);
		sbyte value = 0;
		packet.Add<sbyte>(ref value);
		UInt32 myManufacture = 0;
		packet.Add<UInt32>(ref myManufacture);
		
		Net.Instance.SendPacket(packet);
	}
	
	bool RecvProduction(ClientNetwork.PacketRecv packet)
	{
		// Hidden before the null check, so the wait indicator clears even when no packet arrives.
		Main.Instance.HideWait();
		
		if(packet == null)
		{
			return false;
		}
		
		string currentTitle = Localization.Get("Warning");
		
		SByte result = 0;
		UInt32 myManufacture = 0;

		UInt16 myManufactureStep = new UInt16();
		UInt32 myItemIndex = new UInt32();
		SByte myEnchanceCurses = new SByte();
		UInt16 myDurability = new UInt16();
		
		// The first byte is the result code. The remaining fields follow only on success.
		packet.parse<SByte>(ref result);
		
		/* 제작 결과 */
		switch(result)
		{
		case 0:
			// On success, five fields are parsed in this order. Only the manufacture value goes
			// on, as the item ID for the completion dialog.
			packet.parse<UInt32>(ref myManufacture);
			packet.parse<UInt16>(ref myManufactureStep);
			packet.parse<UInt32>(ref myItemIndex);
			packet.parse<SByte>(ref myEnchanceCurses);
			packet.parse<UInt16>(ref myDurability);

			ShowCompleteDialog((int)myManufacture);
			break;
		// Codes 1 to 7 each show a one-button warning under the localized "Warning" title, using a
		// different message key. Any other code shows nothing, and the method still returns true.
		case 1:
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton,currentTitle,
			                                 Localization.Get("msg_Invalid_Value"),null,null,null,null,ClientGameDefine.IconType.None,0);
			break;
		case 2:
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton,currentTitle,
			                                 Localization.Get("msg_Invalid_Slot"),null,null,null,null,ClientGameDefine.IconType.None,0);
			break;
		case 3:
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton,currentTitle,
			                                 Localization.Get("msg_NotEnoughMaterial"),null,null,null,null,ClientGameDefine.IconType.None,0);
			break;
		case 4:
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton,currentTitle,
			                                 Localization.Get("MSG_GOLD_SHORTAGE"),null,null,null,null,ClientGameDefine.IconType.None,0);
			break;
		case 5:
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton,currentTitle,
			                                 Localization.Get("msg_NotEnoughInven"),null,null,null,null,ClientGameDefine.IconType.None,0);
			break;
		case 6:
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton,currentTitle,
			                                 Localization.Get("msg_MaxProductionGrade"),null,null,null,null,ClientGameDefine.IconType.None,0);
			break;
		case 7:
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton,currentTitle,
			                                 Localization.Get("msg_unknown_error"),null,null,null,null,ClientGameDefine.IconType.None,0);
			break;
		default:
			break;
		}
		
		return true;
	}
}
