/*
 * Called by MailSystemManager for a claimed mail that is neither a hero nor a currency: Open shows
 * the popup, picks icon and name by the mail's reward category, and OnClickConfirm only hides it
 * again.
 */
using UnityEngine;

/// <summary>
/// Shows the one thing a claimed mail gave when it is not a currency: its icon and
/// "received [name] x count".
/// </summary>
public class MailReceivePopup_NoCurrency : LobbyPopup
{
	public UISprite itemIcon;
	public UILabel itemText;

	public void Open(MailSystemManager.Mail _mail)
	{
		gameObject.SetActive(true);

		string itemName = string.Empty;
		// The category byte picks where icon and name come from; receive_Item_Type is the row id
		// in that table.
		switch ((TypeREWARDTYPE.REWARD_TYPE)_mail.receive_Item_Category)
		{
		case TypeREWARDTYPE.REWARD_TYPE.EQUIP:
			ClientGameDefine.GetEquipmentSprite(_mail.receive_Item_Type, itemIcon, false);
			itemName = ClientTableDataBaseDefine.Equipment.GetStringColumn(_mail.receive_Item_Type, FieldEquipment.FIELD.Name, true);
			break;
		case TypeREWARDTYPE.REWARD_TYPE.MATERIAL:
			ClientGameDefine.GetMaterialSprite(_mail.receive_Item_Type, itemIcon, false);
			itemName = ClientTableDataBaseDefine.Material.GetStringColumn(_mail.receive_Item_Type, FieldMaterial.FIELD.NameText, true);
			break;
		case TypeREWARDTYPE.REWARD_TYPE.ITEM:
			itemIcon.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.PRODUCT);
			itemIcon.spriteName = "Item_0053";
			itemName = ClientTableDataBaseDefine.Gacha.GetStringColumn(_mail.receive_Item_Type, FieldGacha.FIELD.NameText, true);
			break;
		// Unknown categories keep the current atlas and leave the name empty.
		default:
			itemIcon.spriteName = "x";
			break;
		}

		// "{0:n0}" groups digits, so a count of 12345 reads "12,345" under an English culture.
		itemText.text = string.Format(Localization.Get("mail_popup_received"), itemName, string.Format("{0:n0}", _mail.receive_Item_Count));
	}

	public void OnClickConfirm()
	{
		gameObject.SetActive(false);
	}
}
