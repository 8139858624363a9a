/*
 * Shows the materials needed to craft ManufactureItemID, which the caller sets before activating
 * the popup. Clicking a material hides the popup and opens the item shortcut popup for that
 * material.
 */
using UnityEngine;

public class ManufacturePopup : LobbyPopup
{
    public BaseItemSlot[] materialItem;
    public UILabel[] currentCountLabel;
    public UILabel[] requireCountLabel;
    public UILabel costLabel;
    public UISprite resultItem;
    public UIButtonEX manufactureButton;

    /// <summary>
    /// Static, so ManufacturePage can set it before the popup object is activated.
    /// </summary>
    public static int ManufactureItemID
    {
        get;
        set;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        RefreshAll();
    }

    public override void RefreshAll()
    {
        base.RefreshAll();
    }

    private void DisplayMaterialItem(int _itemID, int _requireCount, BaseItemSlot _materialItem, UILabel _currentCountLabel, UILabel _requireCountLabel)
    {
        // Skips the slot when any of its three UI parts is missing.
        if (_materialItem == null || _currentCountLabel == null || _requireCountLabel == null)
        {
            return;
        }

        _materialItem.Display(_itemID);
        _requireCountLabel.text = _requireCount.ToString();
    }

    public void OnClickManufacture()
    {
    }

    public void OnClickMaterialItem(int _itemID)
    {
        Hide();

        ISingletonDontDestroy<AdventurerAssociationManager>.Instance.SelectMaterialItemID = _itemID;
        ISingletonDontDestroy<AdventurerAssociationManager>.Instance.ShowItemShortcutPopup(true);
    }
}
