/*
 * Previews the equipment chosen for sale, one item per placeholder, shows the gold total and hands
 * the previewed keys back when the player confirms. SetInfo destroys the previous previews. It
 * then builds a weapon or accessory preview under each placeholder for the leading keys and
 * records those keys. ClickConfirm passes the recorded list to the stored callback and hides the
 * popup. Cancel and refresh only call Hide.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroGachaBuyPopup : LobbyPopup
{
    /// <summary>
    /// Takes the list by reference, so a handler may replace the popup's recorded key list.
    /// </summary>
    public delegate void ConfirmCallBack(ref List<long> lstItemUniqueKeys);

    public GameObject _weaponPrefab;
    public GameObject _accessaryPrefab;
    /// <summary>
    /// Set by the three-argument SetInfo and invoked only from ClickConfirm.
    /// </summary>
    private ConfirmCallBack _confirmCallBack = null;

    /// <summary>
    /// Placeholder sprites, one per preview slot. Their count caps how many keys are shown, and
    /// each one is hidden while a preview sits over it.
    /// </summary>
    public UISprite[] emptyPos;
    private List<MainEquipmentSlot> _weaponSellList = new List<MainEquipmentSlot>();
    private List<EquipmentSlot> _accessarySellList = new List<EquipmentSlot>();
    /// <summary>
    /// Keys that were actually given a preview, in order. This list, not the caller's list, is what
    /// confirm hands back.
    /// </summary>
    private List<long> _lstSellUniqueKeys = new List<long>();
    public UILabel goldLabel;

    /// <summary>
    /// Only shows the popup. Previews, gold and callback are left as the previous call set them.
    /// </summary>
    public void SetInfo()
    {
        this.gameObject.SetActive(true);
    }

    public void SetInfo(List<long> lstEquipmentUniqueKeys, int gold, ConfirmCallBack calBack)
    {
        // Cleared first so that keys from an earlier call are not returned if this call stops
        // early.
        _lstSellUniqueKeys.Clear();
        if (lstEquipmentUniqueKeys.Count < 0)
            return;

        this.gameObject.SetActive(true);
        _confirmCallBack = calBack;

        GameObject equipmentPrefab = null;

        // Previews from the previous call are destroyed before new ones are built under the same
        // placeholders.
        if (_weaponSellList.Count > 0)
        {
            for(int i = 0; i < _weaponSellList.Count; ++i)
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

        // Keys beyond the placeholder count are ignored. With 7 keys and 5 placeholders, only the
        // first 5 are previewed and recorded.
        for (int i = 0; i < emptyPos.Length; ++i)
        {
            if (lstEquipmentUniqueKeys.Count > 0 && lstEquipmentUniqueKeys.Count > i)
            {
                ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(lstEquipmentUniqueKeys[i]);
                // An unknown key ends the method here, which leaves later placeholders and the
                // gold label as they were.
                if (itemInfo == null)
                    return;

                // The equipment table row for the item's uniqueID decides which prefab is used.
                TypeEQUIPTYPE.EQUIP_TYPE equipmentMainType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.EQUIP_TYPE);

                switch (equipmentMainType)
                {
                    // Armor uses the weapon prefab and its MainEquipmentSlot. Every other type
                    // uses the accessory prefab.
                    case TypeEQUIPTYPE.EQUIP_TYPE.ARMOR:
                        {
                            equipmentPrefab = ClientGameDefine.CreateDynamicObject(_weaponPrefab, emptyPos[i].transform, SafeInstantiater.InstantiateType.None);
                            MainEquipmentSlot mainEquipmentSlot = equipmentPrefab.GetComponent<MainEquipmentSlot>();
                            _weaponSellList.Add(mainEquipmentSlot);
                            mainEquipmentSlot.Display(itemInfo, false);
                        }
                        break;
                    case TypeEQUIPTYPE.EQUIP_TYPE.ITEMS:
                        {
                            equipmentPrefab = ClientGameDefine.CreateDynamicObject(_accessaryPrefab, emptyPos[i].transform, SafeInstantiater.InstantiateType.None);
                            EquipmentSlot equipmentSlot = equipmentPrefab.GetComponent<EquipmentSlot>();
                            _accessarySellList.Add(equipmentSlot);
                            equipmentSlot.Display(itemInfo, false);
                        }
                        break;
                    default:
                        {
                            equipmentPrefab = ClientGameDefine.CreateDynamicObject(_accessaryPrefab, emptyPos[i].transform, SafeInstantiater.InstantiateType.None);
                            EquipmentSlot equipmentSlot = equipmentPrefab.GetComponent<EquipmentSlot>();
                            _accessarySellList.Add(equipmentSlot);
                            equipmentSlot.Display(itemInfo, false);
                        }
                        break;
                }

                // Sets the scale to 1.2 times unit scale, replacing the prefab's own scale.
                equipmentPrefab.transform.localScale = Vector3.one * 1.2f;
                equipmentPrefab.SetActive(true);

                emptyPos[i].enabled = false;
                _lstSellUniqueKeys.Add(lstEquipmentUniqueKeys[i]);
            }
            else
            {
                emptyPos[i].enabled = true;
            }
        }

        if (goldLabel)
        {
            // Formats with group separators, so 12500 becomes 12,500 under an English culture.
            goldLabel.text = string.Format("{0:n0}", gold);        
        }
    }

    public void ClickCancel()
    {
        this.Hide();
    }

    /// <summary>
    /// Passes the recorded keys, then hides the popup by deactivating it directly rather than
    /// through Hide.
    /// </summary>
    public void ClickConfirm()
    {
        if (_confirmCallBack != null)
        {
            _confirmCallBack(ref _lstSellUniqueKeys);
        }

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does not call the base refresh. It only hides the popup.
    /// </summary>
    public override void RefreshAll()
    {

        this.Hide();
    }
}
