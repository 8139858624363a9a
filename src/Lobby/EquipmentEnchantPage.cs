using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Enchant screen for one piece of equipment, opened from the equipment page with the selected
/// inventory or equipped item. The player picks up to five other items of the list as material;
/// their enchant exp raises the item's level up to its limit, for a gold cost per material. The
/// confirm popup shows the item, the materials and the cost, and on confirm the level-up request
/// goes to the server, which removes the materials.
/// </summary>
public class EquipmentEnchantPage : RevertiblePage
{
	public const int maxMaterialCount = 5;

	public UITexture	blurTexture;

	public EquipManagerPageHandler mainEquipHandler;

	public UILabel	selectItemNameLabel;
	public UILabel	levelLabel;
	public UILabel	resultLevelLabel;
	public UILabel	costLabel;
	public UILabel	guideLabel;

	public GameObject	selectItemSlot;
	public GameObject	itemIconPrefab;

	public GameObject readyStateButton;
	public GameObject startStateButton;

	public EquipmentEnchantPopup enchantPopup;

	private MainEquipmentSlot selectItemIcon;

	private Int64 selectItemUniqueKey;
	private Int64 heroUniqueKey;
	private bool isEquiped;
	private List<long> materialItemKeys = new List<long>();

	protected override void Awake()
	{
		base.Awake();

		GameObject newItemIcon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
		newItemIcon.name = "SelectItemIcon";
		newItemIcon.transform.parent = selectItemSlot.transform;
		newItemIcon.transform.localPosition = Vector3.zero;
		newItemIcon.transform.localScale = Vector3.one;
		selectItemIcon = newItemIcon.GetComponentInChildren<MainEquipmentSlot>();
	}

	private void Start()
	{
		mainEquipHandler.SetCallFunc(OnClickMainEquip);
	}

	/// <summary>
	/// 인벤토리에서 페이지 열기
	/// </summary>
	public void OnOpenPageWithInvenItem(Texture _blurTexture, Int64 _uniqueKey)
	{
		isEquiped = false;
		heroUniqueKey = 0;
		selectItemUniqueKey = _uniqueKey;
		OnOpenPage(_blurTexture);
	}

	/// <summary>
	/// 장착 페이지에서 페이지 열기
	/// </summary>
	public void OnOpenPageWithEquipedItem(Texture _blurTexture, Int64 _heroUniqueKey, Int64 _uniqueKey)
	{
		isEquiped = true;
		heroUniqueKey = _heroUniqueKey;
		selectItemUniqueKey = _uniqueKey;
		OnOpenPage(_blurTexture);
	}

	public override void OnOpenPage(Texture _blurTexture)
	{
		base.OnOpenPage(_blurTexture);

		blurTexture.mainTexture = _blurTexture;

		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemUniqueKey);
		if (itemInfo == null || !ClientTableDataBaseDefine.Equipment.Check(itemInfo.uniqueID))
		{
			return;
		}

		// The item being enchanted cannot be its own material.
		mainEquipHandler.ClearExceptionSlotList();
		mainEquipHandler.AddExceptionSlot(selectItemUniqueKey);
		mainEquipHandler.SetCheckType(InventoryItemSlot.ItemCheckType.Ordered);

		gameObject.SetActive(true);
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		Reset();
		RefreshAll();
	}

	private void Reset()
	{
		materialItemKeys.Clear();
		mainEquipHandler.UnRegisterAll();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();

		DisplaySelectItem();
		DisplayButton();
	}

	void DisplaySelectItem()
	{
		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemUniqueKey);
		if (itemInfo == null)
		{
			return;
		}

		selectItemIcon.Display(itemInfo, false);
		selectItemNameLabel.text = ClientTableDataBaseDefine.Equipment.GetStringColumn(itemInfo.uniqueID, FieldEquipment.FIELD.NAME, true);
		levelLabel.text = string.Format("{0} / {1}", itemInfo.level, itemInfo.limitLevel);

		int cost = 0, addExp = 0, resultLevel = itemInfo.level, resultExp = itemInfo.exp;
		GetEnchantResult(itemInfo, ref cost, ref addExp, ref resultLevel, ref resultExp);
		resultLevelLabel.text = resultLevel.ToString();

		guideLabel.gameObject.SetActive(materialItemKeys.Count == 0);
	}

	void DisplayButton()
	{
		bool ready = IsReadyToEnchant();
		readyStateButton.SetActive(!ready);
		startStateButton.SetActive(ready);

		costLabel.text = GetCost().ToString();
	}

	/// <summary>
	/// Level and exp the item would have with the chosen materials, and their gold cost. The
	/// level stays as it is when the item is at its limit.
	/// </summary>
	bool GetEnchantResult(ItemDataManager.ItemInfo _itemInfo, ref int _cost, ref int _addExp, ref int _resultLevel, ref int _resultExp)
	{
		if (materialItemKeys.Count == 0)
			return false;

		if (!ClientGameDefine.GetEnchantCost(_itemInfo, materialItemKeys, ref _cost, ref _addExp, ref _resultLevel, ref _resultExp))
			return false;

		// GetEnchantCost sets the level only when the limit is reached; below it the gained
		// levels are counted here from the same exp table.
		if (_resultLevel < (int)_itemInfo.limitLevel)
		{
			int level = _itemInfo.level;
			int exp = _itemInfo.exp + _addExp;
			int needExp = 0;
			while (level < (int)_itemInfo.limitLevel
				&& ClientGameDefine.GetItemEnchantExpInfo(_itemInfo.uniqueID, level, ref needExp)
				&& needExp > 0 && exp >= needExp)
			{
				exp -= needExp;
				++level;
			}
			_resultLevel = level;
			_resultExp = exp;
		}

		return true;
	}

	int GetCost()
	{
		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemUniqueKey);
		if (itemInfo == null)
			return 0;

		int cost = 0, addExp = 0, resultLevel = itemInfo.level, resultExp = itemInfo.exp;
		GetEnchantResult(itemInfo, ref cost, ref addExp, ref resultLevel, ref resultExp);
		return cost;
	}

	bool IsReadyToEnchant()
	{
		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemUniqueKey);
		if (itemInfo == null || itemInfo.level >= itemInfo.limitLevel)
			return false;

		if (materialItemKeys.Count == 0)
			return false;

		return AccountDataManager.gold >= GetCost();
	}

	/// <summary>
	/// A list item was clicked: it becomes material, or stops being material when it already
	/// is. At most five materials.
	/// </summary>
	public void OnClickMainEquip(GameObject obj, bool enable)
	{
		MainEquipmentSlot slot = obj.GetComponent<MainEquipmentSlot>();
		if (slot == null || slot.uniqueKey == selectItemUniqueKey)
		{
			return;
		}

		if (materialItemKeys.Contains(slot.uniqueKey))
		{
			materialItemKeys.Remove(slot.uniqueKey);
			mainEquipHandler.UnRegisterSlot(slot.uniqueKey, "MainEquipmentSlot");
		}
		else if (materialItemKeys.Count < maxMaterialCount)
		{
			materialItemKeys.Add(slot.uniqueKey);
			mainEquipHandler.RegisterSlot(slot.uniqueKey, "MainEquipmentSlot");
		}

		RefreshAll();
	}

	/// <summary>
	/// 강화 버튼을 눌렀을때
	/// </summary>
	public void OnClickEnchant()
	{
		if (!IsReadyToEnchant())
		{
			if (materialItemKeys.Count > 0 && AccountDataManager.gold < GetCost())
			{
				ClientGameDefine.MsgNotify("MSG_GOLD_SHORTAGE", true);
			}
			return;
		}

		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemUniqueKey);

		long[] keys = new long[maxMaterialCount];
		for (int i = 0; i < materialItemKeys.Count; ++i)
		{
			keys[i] = materialItemKeys[i];
		}

		enchantPopup.OpenWindow(itemInfo, keys, StartEnchant, GetCost().ToString());
	}

	void StartEnchant()
	{
		long[] keys = materialItemKeys.ToArray();
		ISingletonDontDestroy<ItemDataManager>.Instance.SendItemEnchantLVUPReq(selectItemUniqueKey, (ushort)keys.Length, keys, OnEnchantComplete);
	}

	/// <summary>
	/// The server took the materials; the item shows its new level.
	/// </summary>
	void OnEnchantComplete(long _itemUniqueKey, int _itemLV, int _itemEXP)
	{
		Reset();
		mainEquipHandler.DoSortingWithCurrentSetting();
		RefreshAll();

		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_BLACKSMITH_ENHANCE_SUCCESS"));
	}
}
