/*
 * Shows an enchant confirmation popup with the item in a single top slot, five material positions
 * split across two grids, and the gold cost. OpenWindow fills the top slot according to item type,
 * writes the cost label, builds and fills the material grids from the keys, stores the callback,
 * and then activates the popup. OnConfirm reads the cost back from that label, checks the player's
 * gold, and runs the stored callback before hiding.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentEnchantPopup : LobbyPopup
{
	public GameObject weaponPrefab_;
	public GameObject accessaryPrefab_;
	public Transform equipSlotPos_;
	public UIGrid weaponGrid_;
	public UIGrid accessaryGrid_;
	public UILabel enchantCost_;

    List<Transform> weapons_;
    List<Transform> accessaries_;

	MainEquipmentSlot weaponSlot_;
	EquipmentSlot accessarySlot_;
	long[] registereddSlotKey_;
	ClientGameDefine.CallFunc confirmFunc;

    public void OpenWindow(ItemDataManager.ItemInfo info, long[] uniqueKeies, ClientGameDefine.CallFunc confirmCallback, string enchantCost)
	{
		// Only weapons and accessories are handled; any other type returns before the cost, slots
		// or callback change, and the popup is left as it was.
		switch(info.type)
		{
		case TypeEQUIPTYPE.EQUIP_TYPE.EQUIP_WEAPON:
			CreateWeaponSlot(info);
			break;
		case TypeEQUIPTYPE.EQUIP_TYPE.EQUIP_ACCESORY:
			CreateAccessarySlot(info);
			break;
		default:
			return;
		}
		
		enchantCost_.text = enchantCost;
		InitRegistedSlot(uniqueKeies);
		confirmFunc = confirmCallback;
		this.gameObject.SetActive (true);
	}

	void CreateWeaponSlot(ItemDataManager.ItemInfo info)
	{
		// The top slot is created once under equipSlotPos_ and reused on later opens; the slot of
		// the other type is hidden, so only one top slot shows.
		if (weaponSlot_ == null)
		{
			GameObject weaponSlotObject = ClientGameDefine.CreateDynamicObject(weaponPrefab_, equipSlotPos_);

			weaponSlot_ = weaponSlotObject.GetComponent<MainEquipmentSlot>();
		}

		if(accessarySlot_)
		{
			accessarySlot_.gameObject.SetActive(false);
		}
		
		weaponSlot_.Display(info, false);
		weaponSlot_.gameObject.SetActive (true);
	}
	
	void CreateAccessarySlot(ItemDataManager.ItemInfo info)
	{
		if (accessarySlot_ == null)
		{
			GameObject accessarySlotObject = ClientGameDefine.CreateDynamicObject(accessaryPrefab_, equipSlotPos_);
			
			accessarySlot_ = accessarySlotObject.GetComponent<EquipmentSlot>();
		}

		if(weaponSlot_)
		{
			weaponSlot_.gameObject.SetActive(false);
		}

		accessarySlot_.Display(info, false);
		accessarySlot_.gameObject.SetActive (true);
	}

	void InitRegistedSlot(long[] uniqueKeies)
	{
		// Needs both grids; if either is missing, nothing in the grids changes. The loop below
		// reads five keys, so uniqueKeies must hold at least five entries.
		if(weaponGrid_ == null || accessaryGrid_ == null) return;

		accessaries_ = accessaryGrid_.GetChildList();
		weapons_ = weaponGrid_.GetChildList();
		
		// Slots are created only when a grid has no children, so the five built on the first open
		// are reused afterwards.
		if (accessaries_.Count == 0)
		{
			for(int i = 0; i < 5; i++)
			{	
				GameObject accessarySlotObject = ClientGameDefine.CreateDynamicObject(accessaryPrefab_, accessaryGrid_.transform);
                accessarySlotObject.SetActive(true);

                EquipmentSlot accessarySlot = accessarySlotObject.GetComponent<EquipmentSlot>();
				if(accessarySlot)
				{
					accessarySlot.Initialize();
				}
				
				accessaries_.Add(accessarySlot.transform);

			}
		}
		
		if (weapons_.Count == 0)
		{
			for(int i = 0; i < 5; i++)
			{	
				GameObject weaponSlotObject = ClientGameDefine.CreateDynamicObject(weaponPrefab_, weaponGrid_.transform);
                weaponSlotObject.SetActive(true);

                MainEquipmentSlot weaponSlot = weaponSlotObject.GetComponent<MainEquipmentSlot>();
				if(weaponSlot)
				{
					weaponSlot.Initialize();
				}

				weapons_.Add(weaponSlot.transform);
			}
		}

		// Both grids are laid out and rescaled before slots are shown or hidden below; each grid
		// object needs an IconScaleModifier component.
		weaponGrid_.Reposition();
		accessaryGrid_.Reposition();

		IconScaleModifier weaponScaleMod = weaponGrid_.gameObject.GetComponent<IconScaleModifier>();
        weaponScaleMod.UpdateScale();

		weaponScaleMod = accessaryGrid_.gameObject.GetComponent<IconScaleModifier>();
		weaponScaleMod.UpdateScale();

		// Each position shows exactly one of its two slots: key 0 leaves an empty weapon slot, a
		// weapon key fills the weapon slot, and any other item type fills the accessory slot.
		for(int i = 0; i < 5; i++)
		{
			EquipmentSlot accessarySlot = accessaries_[i].GetComponent<EquipmentSlot>();
			if(accessarySlot)
			{
				accessarySlot.Initialize();
			}

			MainEquipmentSlot weaponSlot = weapons_[i].GetComponent<MainEquipmentSlot>();
			if(weaponSlot)
			{
				weaponSlot.Initialize();
			}

			if (uniqueKeies[i] == 0)
			{
				accessaries_[i].gameObject.SetActive(false);
				weapons_[i].gameObject.SetActive(true);
			}
			else
			{
				ItemDataManager.ItemInfo info = ItemDataManager.Instance.GetItemInfo(uniqueKeies[i]);
				if(info.type == TypeEQUIPTYPE.EQUIP_TYPE.EQUIP_WEAPON)
				{
					accessaries_[i].gameObject.SetActive(false);
					weapons_[i].gameObject.SetActive(true);
					weaponSlot.Display(info, false);
				}
				else
				{
					accessaries_[i].gameObject.SetActive(true);
					weapons_[i].gameObject.SetActive(false);
					accessarySlot.Display(info, false);
				}
			}
		}
	}

	public void OnConfirm()
	{
		// The cost is read back from the label set in OpenWindow; NumberStyles.Integer allows
		// surrounding whitespace and a leading sign, and any other text makes int.Parse throw.
		int cost = int.Parse(enchantCost_.text, System.Globalization.NumberStyles.Integer);
		// With too little gold a message is shown and the popup stays open without calling back.
		if(AccountDataManager.gold < cost)
		{
			ClientGameDefine.MsgNotify("MSG_GOLD_SHORTAGE", true);
			return;
		}

		if(confirmFunc == null)
		{
			this.Hide();
		}
		else{
			confirmFunc();
			this.Hide();
		}
	}
}
