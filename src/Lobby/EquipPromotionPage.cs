using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Promotion screen for a main weapon that has reached its level limit: weapons of the same
/// grade are given up as material, one per star the weapon has, and the weapon goes up one
/// grade. The confirm popup shows the weapon's stars, the materials and the cost; on confirm the
/// rank-up request goes to the server, which replaces the weapon and removes the materials.
/// </summary>
public class EquipPromotionPage : RevertiblePage
{
	public const int maxMaterialCount = 5;

	public UITexture	blurTexture;

	public EquipManagerPageHandler mainEquipHandler;

	public UILabel	selectItemNameLabel;
	public UILabel	materialCountLabel;
	public UILabel	costLabel;
	public UILabel	guideLabel;

	public GameObject	selectItemSlot;
	public GameObject	itemIconPrefab;

	public GameObject readyStateButton;
	public GameObject startStateButton;

	public EquipmentPromotionPopup promotionPopup;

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

	public void OnOpenPageWithInvenItem(Texture _blurTexture, Int64 _uniqueKey)
	{
		isEquiped = false;
		heroUniqueKey = 0;
		selectItemUniqueKey = _uniqueKey;
		OnOpenPage(_blurTexture);
	}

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

		// Only weapons of the weapon's own type can be material, and not the weapon itself.
		TypeEQUIPTYPE.EQUIP_TYPE equipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.EQUIP_TYPE);
		mainEquipHandler.SetCategory(equipType, 0);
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

		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemUniqueKey);
		if (itemInfo != null)
		{
			selectItemIcon.Display(itemInfo, false);
			selectItemNameLabel.text = ClientTableDataBaseDefine.Equipment.GetStringColumn(itemInfo.uniqueID, FieldEquipment.FIELD.NAME, true);
			materialCountLabel.text = string.Format("{0} / {1}", materialItemKeys.Count, GetNeedMaterialCount(itemInfo));
		}

		guideLabel.gameObject.SetActive(materialItemKeys.Count == 0);

		bool ready = IsReadyToPromote();
		readyStateButton.SetActive(!ready);
		startStateButton.SetActive(ready);

		costLabel.text = GetCost().ToString();
	}

	/// <summary>
	/// One material per star: a 2-star weapon needs two, capped by the five material slots.
	/// </summary>
	int GetNeedMaterialCount(ItemDataManager.ItemInfo _itemInfo)
	{
		return Mathf.Clamp(_itemInfo.GetGrade(), 1, maxMaterialCount);
	}

	/// <summary>
	/// The weapon's enchant cost for each material given up.
	/// </summary>
	int GetCost()
	{
		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemUniqueKey);
		if (itemInfo == null)
			return 0;

		int cost = 0;
		if (!ClientGameDefine.GetItemEnchantNeedCostInfo(itemInfo.uniqueID, ref cost))
			return 0;

		return cost * materialItemKeys.Count;
	}

	bool IsReadyToPromote()
	{
		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemUniqueKey);
		if (itemInfo == null)
			return false;

		if (!ClientGameDefine.CheckPromotionItem(itemInfo, heroUniqueKey))
			return false;

		if (materialItemKeys.Count != GetNeedMaterialCount(itemInfo))
			return false;

		return AccountDataManager.gold >= GetCost();
	}

	/// <summary>
	/// A list item was clicked: a weapon of the same grade becomes material, or stops being
	/// material when it already is.
	/// </summary>
	public void OnClickMainEquip(GameObject obj, bool enable)
	{
		MainEquipmentSlot slot = obj.GetComponent<MainEquipmentSlot>();
		if (slot == null || slot.uniqueKey == selectItemUniqueKey)
		{
			return;
		}

		ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(selectItemUniqueKey);
		ItemDataManager.ItemInfo materialInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(slot.uniqueKey);
		if (itemInfo == null || materialInfo == null)
		{
			return;
		}

		if (materialItemKeys.Contains(slot.uniqueKey))
		{
			materialItemKeys.Remove(slot.uniqueKey);
			mainEquipHandler.UnRegisterSlot(slot.uniqueKey, "MainEquipmentSlot");
		}
		else if (materialInfo.GetGrade() == itemInfo.GetGrade() && materialItemKeys.Count < GetNeedMaterialCount(itemInfo))
		{
			materialItemKeys.Add(slot.uniqueKey);
			mainEquipHandler.RegisterSlot(slot.uniqueKey, "MainEquipmentSlot");
		}

		RefreshAll();
	}

	/// <summary>
	/// 승급 버튼을 눌렀을때
	/// </summary>
	public void OnClickPromotion()
	{
		if (!IsReadyToPromote())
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

		promotionPopup.OpenWindow(itemInfo, keys, StartPromotion, GetCost().ToString());
	}

	void StartPromotion()
	{
		promotionPopup.Hide();

		long[] keys = materialItemKeys.ToArray();
		ISingletonDontDestroy<ItemDataManager>.Instance.SendMainEquipRankUpReq(selectItemUniqueKey, (ushort)keys.Length, keys, OnPromotionComplete);
	}

	/// <summary>
	/// The weapon came back one grade higher, at level 1.
	/// </summary>
	void OnPromotionComplete(long _itemUniqueKey)
	{
		selectItemUniqueKey = _itemUniqueKey;

		Reset();
		mainEquipHandler.DoSortingWithCurrentSetting();
		RefreshAll();

		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_BLACKSMITH_ENHANCE_SUCCESS"));
	}
}
