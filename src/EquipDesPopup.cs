/*
 * An item detail popup that shows one item in a slot widget, along with its name, description and
 * option list. OpenWindow reads the equipment type from the Equipment table and sends the item to
 * the main or regular equip slot; OpenWindowMaterial shows a material slot and hides both option
 * grids. Each slot kind is made once under slotPosition_ on first use and reused after that.
 * Showing one kind deactivates the other two, so a switch leaves only that slot visible. Name and
 * description come from the Equipment table or the Material table, depending on the path taken.
 */
using UnityEngine;

public class EquipDesPopup : LobbyPopup
{
    public Transform slotPosition_;
    public GameObject mainSlotPrefab_;
    public GameObject equipSlotPrefab_;
    public GameObject materialSlotPrefab_;

    public UILabel defaultItemName_;
    public UILabel defaultItemDesc_;

    public UIGrid optionTypes_;
    public UIGrid currentOptionValues_;

    MainEquipmentSlot mainSlot_;
    EquipmentSlot equipSlot_;
    MaterialSlot materialSlot_;

    public void OpenWindow(ItemDataManager.ItemInfo itemInfo)
    {
        int uniqueID = itemInfo.uniqueID;
        // The item's type is read from the table by its uniqueID, not taken from itemInfo.
        int slotType = ClientTableDataBaseDefine.Equipment.GetintColumn(uniqueID, FieldEquipment.FIELD.Type);

        // Types other than MAIN and EQUIP update no slot, yet the grids and popup are still
        // activated with whatever was shown before.
        switch ((TypeEQUIPTYPE.EQUIP_TYPE)slotType)
        {
            case TypeEQUIPTYPE.EQUIP_TYPE.MAIN:
                CreateMainEquipSlot(itemInfo);
                break;

            case TypeEQUIPTYPE.EQUIP_TYPE.EQUIP:
                CreateEquipSlot(itemInfo);
                break;
        }

        optionTypes_.gameObject.SetActive(true);
        currentOptionValues_.gameObject.SetActive(true);

        gameObject.SetActive(true);
    }

    public void OpenWindowMaterial(ItemDataMaterialManager.ItemMaterialInfo itemInfo, int materialID)
    {
        CreateMaterialSlot(itemInfo, materialID);

        // Materials have no option lists, so both grids are hidden here and turned back on only by
        // OpenWindow.
        optionTypes_.gameObject.SetActive(false);
        currentOptionValues_.gameObject.SetActive(false);

        gameObject.SetActive(true);
    }

    void CreateMainEquipSlot(ItemDataManager.ItemInfo itemInfo)
    {
        if (mainSlot_ == null)
        {
            // create instance
            GameObject instance = ClientGameDefine.CreateDynamicObject(mainSlotPrefab_, slotPosition_, SafeInstantiater.InstantiateType.None);

            mainSlot_ = instance.GetComponent<MainEquipmentSlot>();
            // The scale modifier is refreshed only when a new slot is added under slotPosition_,
            // not on reuse.
            slotPosition_.GetComponent<IconScaleModifier>().UpdateScale();
        }

        if (equipSlot_)
            equipSlot_.gameObject.SetActive(false);

        if (materialSlot_)
            materialSlot_.gameObject.SetActive(false);

        mainSlot_.Display(itemInfo, false);
        mainSlot_.gameObject.SetActive(true);

        // Options are read from the slot's own info_ after Display has run, not from the itemInfo
        // passed in.
        RefreshEquipItemEnchantInfo(mainSlot_.info_);
    }

    void CreateEquipSlot(ItemDataManager.ItemInfo itemInfo)
    {
        if (equipSlot_ == null)
        {
            // create instance
            GameObject instance = ClientGameDefine.CreateDynamicObject(equipSlotPrefab_, slotPosition_, SafeInstantiater.InstantiateType.None);

            equipSlot_ = instance.GetComponent<EquipmentSlot>();
            slotPosition_.GetComponent<IconScaleModifier>().UpdateScale();
        }

        if (mainSlot_)
            mainSlot_.gameObject.SetActive(false);

        if (materialSlot_)
            materialSlot_.gameObject.SetActive(false);

        equipSlot_.Display(itemInfo, false);
        equipSlot_.gameObject.SetActive(true);

        RefreshEquipItemEnchantInfo(equipSlot_.info_);
    }

    void CreateMaterialSlot(ItemDataMaterialManager.ItemMaterialInfo itemInfo, int materialID)
    {
        if (materialSlot_ == null)
        {
            // create instance
            GameObject instance = ClientGameDefine.CreateDynamicObject(materialSlotPrefab_, slotPosition_, SafeInstantiater.InstantiateType.None);

            materialSlot_ = instance.GetComponent<MaterialSlot>();
            slotPosition_.GetComponent<IconScaleModifier>().UpdateScale();
        }

        if (mainSlot_)
            mainSlot_.gameObject.SetActive(false);

        if (equipSlot_)
            equipSlot_.gameObject.SetActive(false);

        // With a count of zero or less, the slot is drawn from materialID alone instead of from
        // the info object.
        if (itemInfo.count > 0)
            materialSlot_.Display(itemInfo, false);
        else
            materialSlot_.Display(materialID, false);

        materialSlot_.gameObject.SetActive(true);

        RefreshMaterialItemEnchantInfo(materialID);
    }

    void RefreshEquipItemEnchantInfo(ItemDataManager.ItemInfo itemInfo)
    {
        // Without an option grid nothing is refreshed, including name and description.
        if (optionTypes_ == null)
            return;

        // Name and description change only when GetItemOption returns true; otherwise the earlier
        // text stays.
        if (ClientGameDefine.GetItemOption(itemInfo, optionTypes_, currentOptionValues_, true))
        {
            defaultItemName_.text = ClientTableDataBaseDefine.Equipment.GetStringColumn(itemInfo.uniqueID, FieldEquipment.FIELD.name, true);
            defaultItemDesc_.text = ClientTableDataBaseDefine.Equipment.GetStringColumn(itemInfo.uniqueID, FieldEquipment.FIELD.Description, true);
        }
    }

    void RefreshMaterialItemEnchantInfo(int _uniquID)
    {
        if (optionTypes_ == null)
            return;

        // An ID of zero or less leaves the previous name and description in place.
        if (_uniquID <= 0)
            return;

        defaultItemName_.text = ClientTableDataBaseDefine.Material.GetStringColumn(_uniquID, FieldMaterial.FIELD.name, true);
        defaultItemDesc_.text = ClientTableDataBaseDefine.Material.GetStringColumn(_uniquID, FieldMaterial.FIELD.Description, true);
    }
}
