/*
 * Fills one received-reward card: SetCard shows the large goods icon for a cost type, plus a
 * localized mail_popup_received line with that type's localized name and the count with group
 * separators.
 */
using UnityEngine;
using System.Text;

public class MailPopupItemController : MonoBehaviour {

	public UISprite _MyItemIcon;
	public UILabel _MyItemText;
	
	
	public void SetCard(TypeCOSTTYPE.COST_TYPE ItemType, int _GetItemCount = 0) {
        StringBuilder _MyString = new StringBuilder();
        _MyString.Remove(0, _MyString.Length);
        ClientGameDefine.GetGoodsIconLarge(ItemType, _MyItemIcon);
        _MyString.Append(string.Format(Localization.Get("mail_popup_received"), Localization.Get(ItemType.ToString()), string.Format("{0:n0}", _GetItemCount)));
        //사용자에게 데이터 받았습니다 팝업메시지....
        _MyItemText.text = _MyString.ToString();
	}
	
}
