/*
 * Popup for buying extra inventory slots for heroes, equipment or materials. InitExpansionPopup
 * records the store id and expansion type, then fills the title, info text, current slot count,
 * two slot-table values and the owned garnet total. Confirming shows the wait indicator, registers
 * StorePreloadManager's reply handler, sends a packet carrying the store id and hides the popup.
 * Cancel and RefreshAll close it through LobbyPopup's OnClose. The static Instance points at the
 * most recently awakened copy.
 */
using System;
using UnityEngine;
using ClientNetwork;
using TypeINVENEXPANSION;

public class StoreExpansionPopupController : LobbyPopup
{
    public UILabel TopInformationText;
    public UILabel NowSoltValueText;
    public UILabel ExpansionSlotValueText;
    public UILabel MyGarnetText;
    public UILabel CostGarnetText;
    public UILabel TitleText;
    TypeINVENEXPANSION.INVEN_EXPANSION MyExpansionType;

    static StoreExpansionPopupController _instance;

    public static StoreExpansionPopupController Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Store id set by InitExpansionPopup and written into the purchase packet.
    /// </summary>
    ushort StoreID;

    void Awake()
    {
        _instance = GetComponent<StoreExpansionPopupController>();
    }


    public void InitExpansionPopup(ushort MyStoreID, TypeINVENEXPANSION.INVEN_EXPANSION GetExpansionType, bool isExpiredErrorPopup = false)
    {
        // Any other type shows a failure dialog and closes the popup, then the method goes on to
        // fill the labels anyway.
        if (GetExpansionType != INVEN_EXPANSION.IE_EQUIPMENT && GetExpansionType != INVEN_EXPANSION.IE_HERO
            && GetExpansionType != INVEN_EXPANSION.IE_MATERIAL)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("msg_Store_Buy_Failed"), Localization.Get("msg_Store_Buy_Failed"));
            OnClick_CancelButton();
        }

        StoreID = MyStoreID;
        MyExpansionType = GetExpansionType;

        TopInformationText.text = GetTopInformationText(isExpiredErrorPopup);
        NowSoltValueText.text = GetMyNowSlotCount().ToString();

        // The same table lookup with false fills this label and with true fills the cost label.
        ExpansionSlotValueText.text = ClientTableDataBaseDefine.Inven_Slot_Expansion.GetNextSlot(MyExpansionType, false).ToString();
        // Paid and free garnets are shown as one total. The N00 format means zero decimals with
        // group separators, so 12345 becomes "12,345" under an English culture.
        MyGarnetText.text = string.Format("{0:N00}", AccountDataManager.garnet + AccountDataManager.freegarnet);
        CostGarnetText.text = ClientTableDataBaseDefine.Inven_Slot_Expansion.GetNextSlot(MyExpansionType, true).ToString();


    }

    /// <summary>
    /// Sets TitleText as a side effect and returns the info text. In each case both ErrorPopup
    /// branches return the same key. An unknown type leaves the title unchanged.
    /// </summary>
    string GetTopInformationText(bool ErrorPopup)
    {
        switch (MyExpansionType)
        {
            case INVEN_EXPANSION.IE_HERO:
                TitleText.text = Localization.Get("Hero_ExpandSlot");
                if (ErrorPopup)
                {
                    return Localization.Get("msg_Hero_ExpandIvenSlot");
                }
                else
                {
                    return Localization.Get("msg_Hero_ExpandIvenSlot");
                }

            case INVEN_EXPANSION.IE_MATERIAL:
                TitleText.text = Localization.Get("Material_ExpandSlot");
                if (ErrorPopup)
                {
                    return Localization.Get("msg_Material_ExpandIvenSlot");
                }
                else
                {
                    return Localization.Get("msg_Material_ExpandIvenSlot");
                }

            case INVEN_EXPANSION.IE_EQUIPMENT:
                TitleText.text = Localization.Get("Equipment_ExpandSlot");
                if (ErrorPopup)
                {
                    return Localization.Get("msg_Equipment_ExpandIvenSlot");
                }
                else
                {
                    return Localization.Get("msg_Equipment_ExpandIvenSlot");
                }

            default:
                return Localization.Get("msg_Store_Buy_Failed");
        }
    }

    /// <summary>
    /// Reads the current slot count from the manager for the type, or returns -1 for any other
    /// type, which is shown as it is.
    /// </summary>
    int GetMyNowSlotCount()
    {
        switch (MyExpansionType)
        {
            case INVEN_EXPANSION.IE_HERO:
                return ISingletonDontDestroy<AcquiredUnitList>.Instance.GetCurrentSlotCount();
            case INVEN_EXPANSION.IE_EQUIPMENT:
                return ISingletonDontDestroy<ItemDataManager>.Instance.GetCurrentSlotCount();
            case INVEN_EXPANSION.IE_MATERIAL:
                return ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetCurrentSlotCount();
            default:
                return -1;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    /// <summary>
    /// The reply handler is registered before the packet is sent, so it is in place when the answer
    /// comes back. The popup hides at once without waiting for that answer.
    /// </summary>
    public void OnClick_ConfirmButton()
    {
        ISingletonDontDestroy<Main>.Instance.ShowWait();

        Net.Instance.AddNetworkFunction(59, ISingletonDontDestroy<StorePreloadManager>.Instance.RecvBuyExpansionItemRecv);
        ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend(58);
        packet.Add(ref StoreID);
        Net.Instance.SendPacket(packet);

        gameObject.SetActive(false);
    }

    public void OnClick_CancelButton()
    {
        OnClose();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void OnClose()
    {        
        base.OnClose();
    }

    /// <summary>
    /// After the base cleanup, clears blurTexture inherited from LobbyPopup.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        blurTexture.mainTexture = null;
    }

    public override void OnOpen()
    {
        base.OnOpen();
    }

    /// <summary>
    /// A refresh closes this popup instead of updating its labels.
    /// </summary>
    public override void RefreshAll()
    {
        base.RefreshAll();

        OnClick_CancelButton();
    }

    public override void Show()
    {
        base.Show();
    }
}
