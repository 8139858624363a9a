/*
 * Confirmation popup for equipment crafting, with a Ready view that shows the item, the material
 * and the cost, and a Complete view that shows the limit level before and after. Set has to be
 * called first: it stores the keys and the cost, picks the view, and activates the object so that
 * OnEnable redraws it from those values. Confirming hands control back to
 * EquipCraftingPage.StartCrafting and hides the popup.
 */
using UnityEngine;

public class EquipCraftingPopup : LobbyPopup
{
	public enum State
	{
		Ready,
		Complete
	}


	public GameObject readyState;
	public GameObject completeState;

	public UILabel craftingValueLabel;
	public UILabel costLabel;

	public UILabel	beforeValueLabel;
	public UILabel	afterValueLabel;


	public GameObject	selectItemSlot;
	public GameObject	materialItemSlot;

	public GameObject	itemIconPrefab;

	public EquipCraftingPage equipCraftingPage;


	private State	state;
	private long selectItemUniqueKey;
	private long materialItemUniqueKey;
	private MainEquipmentSlot selectItemIcon;
	private MainEquipmentSlot materialItemIcon;
	private int		cost;

	private void Awake()
	{
		Initialize();
	}

	private void Initialize()
	{
		// Builds the two slot icons in the same way as the crafting page: parent first, then zero
		// local position and unit scale, then the slot's scale modifier.
		GameObject	newItemIcon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
		newItemIcon.name = "SelectItemIcon";
		newItemIcon.transform.parent = selectItemSlot.transform;
		newItemIcon.transform.localPosition = Vector3.zero;
		newItemIcon.transform.localScale = Vector3.one;
		selectItemIcon = newItemIcon.GetComponentInChildren<MainEquipmentSlot>();

		IconScaleModifier scaleModifier = selectItemSlot.GetComponent<IconScaleModifier>();
		scaleModifier.CopyComponentToChild();
		scaleModifier.UpdateScale(newItemIcon);

		GameObject	materialItemIcon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
		materialItemIcon.name = "MaterialItemIcon";
		materialItemIcon.transform.parent = materialItemSlot.transform;
		materialItemIcon.transform.localPosition = Vector3.zero;
		materialItemIcon.transform.localScale = Vector3.one;
		this.materialItemIcon = materialItemIcon.GetComponentInChildren<MainEquipmentSlot>();

		scaleModifier = materialItemSlot.GetComponent<IconScaleModifier>();
		scaleModifier.CopyComponentToChild();
		scaleModifier.UpdateScale(materialItemIcon);
	}

	protected override void OnEnable()
	{
        base.OnEnable();

        RefreshAll();
	}

	public void Set(State _state, long _selectItemUniqueKey, long _materialItemUniqueKey = 0, int _cost = 0)
	{
		selectItemUniqueKey		= _selectItemUniqueKey;
		materialItemUniqueKey	= _materialItemUniqueKey;
		cost					= _cost;

		SetState(_state);

		// Fields and state are set before activation because OnEnable calls RefreshAll, which
		// reads them.
		gameObject.SetActive(true);
	}

	public void SetState(State _state)
	{
		state = _state;

		if(_state == State.Ready)
		{
			readyState.SetActive(true);
			completeState.SetActive(false);
		}
		else if(_state == State.Complete) 
		{
			readyState.SetActive(false);
			completeState.SetActive(true);
		}
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
				
		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo((long)selectItemUniqueKey);
		
		if(itemInfo==null)
		{
			// Without the chosen item nothing is redrawn, not even the material icon or the
			// labels.
			return;
		}
		selectItemIcon.Display(itemInfo.uniqueID, false);

		if(state == State.Ready)
		{
			ItemDataManager.ItemInfo materialItemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo((long)materialItemUniqueKey);
			if(materialItemInfo==null)
			{
				return;
			}
			materialItemIcon.Display(materialItemInfo.uniqueID, false);

			costLabel.text = cost.ToString();
		}
		else if(state == State.Complete)
		{
			// The Complete view takes the before value as the current limit level minus 4; a level
			// of 34 shows 30 and 34, each followed by the localized level suffix.
			uint beforeValue = itemInfo.limitLevel - 4;
			uint afterValue = itemInfo.limitLevel;

			beforeValueLabel.text	= beforeValue.ToString() + Localization.Get("LevelStandFor");
			afterValueLabel.text	= afterValue.ToString() + Localization.Get("LevelStandFor");
		}
	}

	public void OnClickConfirm()
	{
		// Crafting starts from the page, online or offline, and then the popup is hidden.
		equipCraftingPage.StartCrafting();

		Hide();
	}

	public void OnClickCancel()
	{
		
	}
}
