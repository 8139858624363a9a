/*
 * Shows a promotion confirmation popup for a weapon, with the item in a top slot, up to five
 * weapon materials in a grid, the cost, and a row of stars for the item's grade. OpenWindow
 * activates the popup first, then fills the slots and stars and keeps the callback that OnConfirm
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentPromotionPopup : LobbyPopup
{
	public GameObject weaponPrefab_;
	public Transform equipSlotPos_;
	public UIGrid starGrid_;
	public UIGrid weaponGrid_;
	public UILabel enchantCost_;

	List<Transform> weapons_;
	
	MainEquipmentSlot weaponSlot_;
	long[] registereddSlotKey_;
	ClientGameDefine.CallFunc confirmFunc;
	
	public void OpenWindow(ItemDataManager.ItemInfo info, long[] uniqueKeies, ClientGameDefine.CallFunc confirmCallback, string enchantCost)
	{
		this.gameObject.SetActive (true);

		CreateWeaponSlot(info);
		enchantCost_.text = enchantCost;
		InitRegistedSlot(uniqueKeies);
		
		confirmFunc = confirmCallback;

		List<Transform> stars = starGrid_.GetChildList();
		
		for (int i = 0; i < stars.Count; i++)
		{
			stars[i].gameObject.SetActive(false);

			// Star i is lit when the grade is at least i, so grade g lights stars 0 through g;
			// grade 1 with five stars shows the first two.
			if (info.GetGrade() >= i)
			{
				stars[i].gameObject.SetActive(true);
			}
		}
	}

	void CreateWeaponSlot(ItemDataManager.ItemInfo info)
	{
		if (weaponSlot_ == null)
		{
			GameObject weaponSlotObject = ClientGameDefine.CreateDynamicObject(weaponPrefab_, equipSlotPos_);
			
			weaponSlot_ = weaponSlotObject.GetComponent<MainEquipmentSlot>();
		}
		
		weaponSlot_.Display(info, false);
		weaponSlot_.gameObject.SetActive (true);
	}
	
	void InitRegistedSlot(long[] uniqueKeies)
	{
		
		if(weaponGrid_ == null) return;

		// With hideInactive off, GetChildList also returns slots hidden on an earlier open, so the
		// five existing slots are found and reused instead of new ones being created.
		weaponGrid_.hideInactive = false;

		weapons_ = weaponGrid_.GetChildList();

		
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

		for(int i = 0; i < 5; i++)
		{

			MainEquipmentSlot weaponSlot = weapons_[i].GetComponent<MainEquipmentSlot>();
			if(weaponSlot)
			{
				weaponSlot.Initialize();
			}
			
			// Positions with key 0 or a non-weapon item are hidden; only weapon keys are
			// displayed.
			if (uniqueKeies[i] == 0)
			{
				weapons_[i].gameObject.SetActive(false);
			}
			else
			{
				ItemDataManager.ItemInfo info = ItemDataManager.Instance.GetItemInfo(uniqueKeies[i]);
				if(info.type == TypeEQUIPTYPE.EQUIP_TYPE.EQUIP_WEAPON)
				{
					weapons_[i].gameObject.SetActive(true);
					weaponSlot.Display(info, false);
				}
				else
				{
					weapons_[i].gameObject.SetActive(false);
				}
			}
		}

		// Turned back on before Reposition so that hidden positions take no space in the grid.
		weaponGrid_.hideInactive = true;
		weaponGrid_.Reposition();
        IconScaleModifier weaponScaleMod = weaponGrid_.gameObject.GetComponent<IconScaleModifier>();
        weaponScaleMod.UpdateScale();
	}
	
	public void OnConfirm()
	{
		// Hide is called only when no callback is set.
		if(confirmFunc == null)
		{
			this.Hide();
		}
		else{
			confirmFunc();
		}
	}
}
