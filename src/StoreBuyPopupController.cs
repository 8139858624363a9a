/*
 * Purchase confirmation popup. InitCard fills the title, description and warning texts and stores
 * the item id. BuyItem rejects an empty or "0" id with a failure dialog and otherwise shows the
 * wait indicator. Both paths close the popup. CancelBuyItem hides the wait indicator, closes the
 * popup and shows a failure notice.
 */
using System;
using UnityEngine;

public class StoreBuyPopupController : MonoBehaviour
{
    public UILabel TitleText;
    public UILabel DescText;
    public UILabel WarningText;

    public UISprite[] GoodsIcon = new UISprite[2];

    public string MyItemID = string.Empty;

    public void InitCard(string GetItemID, string ItemTitle, string ItemDesc, string WarningMent)
    {
        MyItemID = GetItemID;
        TitleText.text = ItemTitle;
        DescText.text = ItemDesc;
        WarningText.text = WarningMent;
    }


    public void BuyItem()
    {
        // An id of "0" is treated the same as no item.
        if (string.IsNullOrEmpty(MyItemID) || MyItemID == "0")
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("msg_Store_Buy_Failed"), Localization.Get("msg_Store_NotBuy"));
            gameObject.SetActive(false);
            return;
        }

        ISingletonDontDestroy<Main>.Instance.ShowWait();

        gameObject.SetActive(false);
    }

    public void CancelBuyItem()
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();
        gameObject.SetActive(false);
        ClientGameDefine.MsgNotify("msg_Store_Buy_Failed", true);
    }
}
