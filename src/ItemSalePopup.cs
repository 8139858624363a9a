/*
 * Shows the equipment chosen for sale and hands the shown keys back to the caller on confirm.
 * SetInfo destroys the slots from the previous call, then fills each emptyPos anchor in order with
 * a weapon or accessory slot, hides that anchor's placeholder sprite and records the key; anchors
 * past the end of the key list keep the placeholder. ClickConfirm passes the recorded keys to the
 * stored callback and closes the popup; cancel and RefreshAll just call Hide. Keys beyond
 * emptyPos.Length are neither shown nor passed on.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemSalePopup : LobbyPopup
{
    public GameObject _weaponPrefab;
    public GameObject _accessaryPrefab;

    /// <summary>
    /// One anchor per shown slot; its length caps how many keys are displayed and later confirmed.
    /// </summary>
    public UISprite[] emptyPos;
    public UILabel goldLabel;
    List<MainEquipmentSlot> _weaponSellList = new List<MainEquipmentSlot>();
    List<EquipmentSlot> _accessarySellList = new List<EquipmentSlot>();

    /// <summary>
    /// The callback gets the popup's own key list by ref, not a separate list.
    /// </summary>
    public delegate void ConfirmCallBack(ref List<long> lstItemUniqueKeys);
    ConfirmCallBack _confirmCallBack;
    /// <summary>
    /// Rebuilt on each SetInfo call and holds only keys that received a slot.
    /// </summary>
    List<long> _lstSellUniqueKeys = new List<long>();

    public IconScaleModifier _linkIconScale;

    /// <summary>
    /// Only activates the popup; earlier slots, keys and callback stay as they were.
    /// </summary>
    public void SetInfo()
    {
        gameObject.SetActive(true);
    }

    public void SetInfo(List<long> lstEquipmentUniqueKeys, int gold, ConfirmCallBack calBack)
    {
        // Cleared first, so an early return leaves no keys from an earlier call.
        _lstSellUniqueKeys.Clear();
        if (lstEquipmentUniqueKeys.Count < 0)
            return;

        gameObject.SetActive(true);
        _confirmCallBack = calBack;

        // The old slot objects are destroyed and the lists emptied so repeated calls do not stack
        // slots under the anchors.
        if (_weaponSellList.Count > 0)
        {
            for (int i = 0; i < _weaponSellList.Count; ++i)
            {
                Destroy(_weaponSellList[i].gameObject);
            }
            _weaponSellList.Clear();
        }

        if (_accessarySellList.Count > 0)
        {
            for (int i = 0; i < _accessarySellList.Count; ++i)
            {
                Destroy(_accessarySellList[i].gameObject);
            }
            _accessarySellList.Clear();
        }

        GameObject slotObject;        
        for(int i = 0; i < emptyPos.Length; ++i)
        {
            // Example: 3 keys and 5 anchors fill anchors 0 to 2 and leave placeholders on 3 and 4.
            if (lstEquipmentUniqueKeys.Count > 0 && lstEquipmentUniqueKeys.Count > i)
            {
                ItemDataManager.ItemInfo itemData =
                    ItemDataManager.Instance.GetItemInfo(lstEquipmentUniqueKeys[i]);
                // A key with no item info stops the whole fill: earlier slots stay, later anchors
                // are untouched, and the gold label and icon scale are not updated, though the
                // popup is already active with the new callback.
                if (itemData == null)
                    return;
                TypeEQUIPTYPE.EQUIP_TYPE equipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(itemData.uniqueID, FieldEquipment.FIELD.EquipmentType);

                switch (equipType)
                {
                    case TypeEQUIPTYPE.EQUIP_TYPE.WEAPON:
                        {
                            slotObject = ClientGameDefine.CreateDynamicObject(_weaponPrefab, emptyPos[i].transform);
                            MainEquipmentSlot mainEquipmentSlot = slotObject.GetComponent<MainEquipmentSlot>();
                            _weaponSellList.Add(mainEquipmentSlot);
                            mainEquipmentSlot.Display(itemData, false);
                        }
                        break;
                    case TypeEQUIPTYPE.EQUIP_TYPE.ACCESSORY:
                        {
                            slotObject = ClientGameDefine.CreateDynamicObject(_accessaryPrefab, emptyPos[i].transform);
                            EquipmentSlot equipmentSlot = slotObject.GetComponent<EquipmentSlot>();
                            _accessarySellList.Add(equipmentSlot);
                            equipmentSlot.Display(itemData, false);
                        }
                        break;
                    // Any type other than WEAPON uses the accessory prefab and slot list, as
                    // ACCESSORY does.
                    default:
                        {
                            slotObject = ClientGameDefine.CreateDynamicObject(_accessaryPrefab, emptyPos[i].transform);
                            EquipmentSlot equipmentSlot = slotObject.GetComponent<EquipmentSlot>();
                            _accessarySellList.Add(equipmentSlot);
                            equipmentSlot.Display(itemData, false);
                        }
                        break;
                }
                slotObject.SetActive(true);
                emptyPos[i].enabled = false;

                _lstSellUniqueKeys.Add(lstEquipmentUniqueKeys[i]);
            }
            else
            {
                emptyPos[i].enabled = true;
            }                                        
        }        
        if (goldLabel)
            goldLabel.text = string.Format("{0:n0}", gold);

        // Runs after the slots are created so the linked icon scaling covers them.
        _linkIconScale.UpdateScale();
    }
        

    public void ClickCancel()
    {
        Hide();
    }

    /// <summary>
    /// Calls the callback only if one was set, then deactivates the GameObject directly rather than
    /// through Hide.
    /// </summary>
    public void ClickConfirm()
    {
        if (_confirmCallBack != null)
            _confirmCallBack(ref _lstSellUniqueKeys);

        gameObject.SetActive(false);
    }

    public override void RefreshAll()
    {
        Hide();
    }
}
