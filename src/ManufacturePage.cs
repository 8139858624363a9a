/*
 * Lists craftable items in a dynamic scroll list and shows the chosen item's icon, localized name,
 * description and nonzero stats from the equipment tables. Picking an icon stores its ID and
 * redraws only the detail panel. The manufacture button passes that ID to ManufacturePopup through
 * its static property before activating the popup. Every tab handler redraws the whole page, and
 * enabling the page resets the selection to 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManufacturePage : RevertiblePage
{
    public UILabel licenceTitleLabel;
    public UILabel rankLabel;

    public UISprite expGaugeSprite;

    public RewardItemSlot itemIcon;
    public UILabel itemNameLabel;
    public UILabel descLabel;

    public UIGrid itemOption;
    public UIGrid itemOptionValues;

    /// <summary>
    /// ID of the item shown in the detail panel; it is 0 until an icon is clicked.
    /// </summary>
    private int selectedItemID;

    private DynamicScrollList dynamicScrollList;

    /// <summary>
    /// Item IDs for the scroll rows; an entry of 0 leaves its row shown but unfilled.
    /// </summary>
    private List<int> makingList = new List<int>();

    protected override void Awake()
    {
        base.Awake();

        dynamicScrollList = GetComponentInChildren<DynamicScrollList>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        selectedItemID = 0;

        RefreshAll();
    }

    public override void RefreshAll()
    {
        base.RefreshAll();

        DisplayItemList();

        DisplaySelectedItemInfo(selectedItemID);
    }

    void DisplayItemList()
    {
        // The list is rebuilt from empty on each call.
        makingList.Clear();

        int j = 0;

        if ((dynamicScrollList.items.Count == 0) || dynamicScrollList.itemCount != makingList.Count)
        {
            dynamicScrollList.CreateItem();
        }

        // The count is stored after CreateItem, so later calls recreate the items only when the
        // count differs.
        dynamicScrollList.itemCount = makingList.Count;

        for (int i = 0; i < dynamicScrollList.items.Count; i++)
        {
            // Rows past the end of makingList are hidden rather than destroyed, so they can be
            // reused.
            if (makingList.Count <= i)
            {
                dynamicScrollList.items[i].SetActive(false);
                continue;
            }

            dynamicScrollList.items[i].SetActive(true);

            if (makingList[i] == 0)
            {
                continue;
            }

            BaseItemSlot itemIcon = dynamicScrollList.items[j].GetComponent<BaseItemSlot>();

            if (itemIcon == null)
            {
                continue;
            }
            else
            {
                j++;
            }
        }

        // Lays the table out again after rows were shown or hidden.
        dynamicScrollList.GetComponent<UITable>().Reposition();
    }

    void DisplaySelectedItemInfo(int _itemID)
    {
        // IDs missing from the equipment table leave the panel as it was.
        if (!ClientTableDataBaseDefine.Equipment.Check(_itemID))
        {
            return;
        }

        ShowItemIcon(_itemID);

        ShowName(_itemID);

        ShowStat(_itemID);

        ShowDesc(_itemID);
    }

    void ShowItemIcon(int _itemID)
    {
        itemIcon.Initialize();
        itemIcon.Display(_itemID);
    }

    void ShowName(int _itemID)
    {
        string itemName = ClientTableDataBaseDefine.Equipment.GetStringColumn(_itemID, FieldEquipment.FIELD.NAME_KEY);
        itemName = Localization.Get(itemName);
        itemNameLabel.text = itemName;
    }

    void ShowDesc(int _itemID)
    {
        string itemDesc = ClientTableDataBaseDefine.Equipment.GetStringColumn(_itemID, FieldEquipment.FIELD.EXPLANATION_KEY);
        descLabel.text = Localization.Get(itemDesc);
    }

    void ShowStat(int _itemID)
    {
        int i = 0;
        int currentStatus = 0;

        List<int> field = new List<int>();
        List<int> values = new List<int>();

        // Checks stat columns 0 to 21 and keeps only the nonzero ones, pairing each column index
        // with its value.
        for (i = 0; i <= 21; ++i)
        {
            currentStatus = ClientTableDataBaseDefine.EquipmentStat.GetintColumn(_itemID, (FieldEquipmentStatus.FIELD)i);
            if (currentStatus == 0) continue;

            field.Add(i);
            values.Add(currentStatus);
        }

        // More than six stats, or more stats than label slots, leaves the labels unchanged.
        if (field.Count > 6) return;

        List<Transform> slotField = itemOption.GetChildList();
        List<Transform> slotValue = itemOptionValues.GetChildList();

        if ((slotField == null) || (slotField.Count == 0)) return;
        if (slotField.Count < field.Count) return;

        UILabel labelField, labelValue;
        string statName = string.Empty;

        // Walks every label slot: the first field.Count slots show a stat name and value and the
        // rest are hidden. For example, 3 stats over 6 slots fill slots 0 to 2 and hide slots 3 to
        // 5.
        for (i = 0; i < slotField.Count; ++i)
        {
            Transform fSlot = slotField[i];
            Transform vSlot = slotValue[i];

            if (fSlot == null)
                continue;

            labelField = fSlot.GetComponent<UILabel>();
            labelValue = vSlot.GetComponent<UILabel>();

            if (labelField == null)
                continue;

            if (field.Count > i)
            {
                labelField.gameObject.SetActive(true);

                // The enum member name serves as the localization key for the stat name.
                statName = ((FieldEquipmentStatus.FIELD)field[i]).ToString();
                statName = Localization.Get(statName);

                labelField.text = statName;

                labelValue.gameObject.SetActive(true);

                labelValue.text = values[i].ToString();
            }
            else
            {
                labelField.gameObject.SetActive(false);
                labelValue.gameObject.SetActive(false);
            }
        }
    }

    public void OnBlacksmithingTab()
    {
        RefreshAll();
    }

    public void OnTailoringTab()
    {
        RefreshAll();
    }

    public void OnEnchantingTab()
    {
        RefreshAll();
    }

    public void OnWhiteTab()
    {
        RefreshAll();
    }

    public void OnGreenTab()
    {
        RefreshAll();
    }

    public void OnBlueTab()
    {
        RefreshAll();
    }

    public void OnVioletTab()
    {
        RefreshAll();
    }

    public void OnOrangeTab()
    {
        RefreshAll();
    }

    public void OnYellowTab()
    {
        RefreshAll();
    }

    public void OnClickManufactureButton()
    {
        // Nothing happens when the popup page is not found.
        GameObject manufacturePopup = UIPageManager.GetPage("ManufacturePopup", "UI_Popup");
        if (manufacturePopup != null)
        {
            ManufacturePopup.ManufactureItemID = selectedItemID;
            manufacturePopup.SetActive(true);
        }
    }

    void OnClickListItemIcon(GameObject _goSelectIcon)
    {
        BaseItemSlot itemSlot = _goSelectIcon.GetComponent<BaseItemSlot>();
        selectedItemID = itemSlot.uniqueID;
        // Only the detail panel is redrawn here, not the list.
        DisplaySelectedItemInfo(selectedItemID);
    }
}
