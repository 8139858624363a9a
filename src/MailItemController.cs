/*
 * Fills one reusable mail row from a mail's raw fields and the server clock. InitlizeItem stores
 * the mail key, then builds the title, sender description, reward icon and remaining-time labels
 * from client table lookups and localized strings. AchivementType, GetItemName, GetAttributeColor
 * and TimeCalc each turn a code into display text. TimeCalc also sets _ColorType, which
 * InitlizeItem reads right after calling it. The sender portrait either uses an atlas already in
 * memory or requests one and is finished in AtlasHeroLoadDone. OnClick_ReceiveThisItem later uses
 * the stored key and reward type to check inventory room and send the single-mail claim request.
 */
using UnityEngine;
using System;
using System.Text;
using TypeInstall;

public class MailItemController : MonoBehaviour {

	public UILabel _MailTypeLabel;
	public UILabel _MailDescriptionLabel;
	public UILabel _MailRemainingTimeLabel;
	public UISprite _tempCurrency;
	public UISprite _SenderPictureSprite;

	public GameObject _ItemParent_Material;
	public GameObject _ItemParent_Equip;
    public GameObject _ItemParent_MainEquip;
    public GameObject _HeroParent_Hero;
	
	public GameObject CreatedItem;
	public GameObject ItemParent;
	
	public long _MailUniqueKey;
	
	/// <summary>
	/// Seconds left until expiry, computed in InitlizeItem and read by TimeCalc.
	/// </summary>
	private uint MyExpireTime = 0;
    /// <summary>
    /// Set by TimeCalc to 0 when a day or more is left or the period is indefinite, to 1 when under
    /// a day is left, and to 2 when under a minute is left; InitlizeItem picks the time label's
    /// color tag from it.
    /// </summary>
    private byte _ColorType = 0;

	/// <summary>
	/// Reward category from the previous InitlizeItem call; it starts at the enum's zero value. The
	/// next call compares against it, and OnClick_ReceiveThisItem uses it to pick the inventory
	/// check.
	/// </summary>
	private TypeREWARDTYPE.REWARD_TYPE MyRewardType = new TypeREWARDTYPE.REWARD_TYPE();
	/// <summary>
	/// Hero table row of the sender NPC, found from the mail type; it is kept so AtlasHeroLoadDone
	/// can set the portrait once an async atlas load completes.
	/// </summary>
	private int _SenderNPCTDBID = 0;
    private string _ParseDate = string.Empty;

	//0=ALL 1=Attendance_Mail 2=Mission 3=Acievement 4=Quest 5=Arena 6=Arena Rank 7= FirstMail 8= StoreBuy Mail
	public void InitlizeItem(long _GetMailUniqueID, byte _GetMailType, byte _ItemCategory, ushort _ItemTDBID, uint _ItemCount, uint _RemainingTime, uint _ServerTime) {
		// The row object is reused for different mails, so every label and sprite is overwritten
		// here; one builder is cleared and reused for both the description and the time label.
		StringBuilder TempString = new StringBuilder();

		//Global Variable-Setting
		_MailUniqueKey = _GetMailUniqueID;
		// The mail type indexes the Mail_Info table to find which hero row acts as the sender.
		_SenderNPCTDBID = ClientTableDataBaseDefine.Mail_Info.GetintColumn(_GetMailType, FieldMailInfo.FIELD.Mail_Sender_NPC_TDBID);
		// Both arguments are absolute server timestamps in seconds, so their difference is the
		// remaining lifetime.
		MyExpireTime = _RemainingTime - _ServerTime;
		
		//Label-Setting
		_MailTypeLabel.text = AchivementType(_GetMailType);		
		
		TempString.Remove(0, TempString.Length);
        // NGUI color markup: the sender's TextKey is shown in square brackets inside a color tag,
        // and [-] closes the tag.
        TempString.Append("[00FFDF][");
		TempString.Append(ClientTableDataBaseDefine.Hero.GetStringColumn(_SenderNPCTDBID, FieldHero.FIELD.TextKey, true));
		TempString.Append("][-] ");
        // The localized pattern receives {0} the sender name, {1} the item name from GetItemName
        // and {2} the count with group separators. For example, 12345 becomes 12,345 in an English
        // culture.
        TempString.Append(string.Format(Localization.Get("mail_from_received_popup"), ClientTableDataBaseDefine.Hero.GetStringColumn(_SenderNPCTDBID, FieldHero.FIELD.Name, true), GetItemName(_ItemCategory, _ItemTDBID), string.Format("{0:n0}", _ItemCount)));
        _MailDescriptionLabel.text = TempString.ToString();

		//Image-Loading Setting
        UIAtlas HeroAtlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas((TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn(_SenderNPCTDBID, FieldHero.FIELD.ATLAS));
		
		//널 체크........
        if (HeroAtlas)
        {
			// The atlas is assigned before the sprite is set, so the sprite name resolves against
			// the hero's atlas.
			_SenderPictureSprite.atlas = HeroAtlas;
            ClientGameDefine.GetHeroSprite(_SenderNPCTDBID, _SenderPictureSprite ); 
		}
		else {
            // The atlas is not loaded yet, so it is requested in the Lobby loading group;
            // AtlasHeroLoadDone applies the portrait when the load finishes.
            ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas((TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn(_SenderNPCTDBID, FieldHero.FIELD.ATLAS), ABLoadingType.Lobby, new ABFunctionTDBID(AtlasHeroLoadDone));
		}
		
		//Delete
		if(MyRewardType != (TypeREWARDTYPE.REWARD_TYPE)_ItemCategory) {
			// CreatedItem is destroyed only when the reward category differs from the previous
			// call on this row; a row that shows the same category again keeps it.
			GameObject.Destroy(CreatedItem);
		}
		
		MyRewardType = (TypeREWARDTYPE.REWARD_TYPE)_ItemCategory;
		// The sprite name is reset to a fixed value first, so a category with no case below does
		// not keep the icon of the mail this row showed before.
		_tempCurrency.spriteName = "x";
		// Currency-like rewards use the large goods icon of the matching cost type. EQUIP,
		// MATERIAL and HERO use the item's own table id, and MAINEQUIP shows the purple bullion
		// goods icon.
		switch((TypeREWARDTYPE.REWARD_TYPE)_ItemCategory) {
			case TypeREWARDTYPE.REWARD_TYPE.TICKET_100CP : 
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.TICKET_CP100, _tempCurrency);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.TICKET_NORMALGACHA: 
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.TICKET_NORMALGACHA, _tempCurrency);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.EQUIP: 
                ClientGameDefine.GetEquipmentSprite(_ItemTDBID, _tempCurrency, false);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.CONTENT_POINT: 
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.CONTENT_POINT, _tempCurrency);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.BATTLE_COIN: 
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.BATTLE_COIN, _tempCurrency);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.MATERIAL: 
                ClientGameDefine.GetMaterialSprite(_ItemTDBID, _tempCurrency, false);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.ITEM: 
				// ITEM rewards always show the same product-atlas sprite, whatever _ItemTDBID is.
				_tempCurrency.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.PRODUCT); 
				_tempCurrency.spriteName = "Item_0053";
				break;
			case TypeREWARDTYPE.REWARD_TYPE.SOUL_POINT: 
				ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.SOUL_POINT, _tempCurrency);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.SKILL : 
				ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.EXP_SKILL, _tempCurrency);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.HERO: 	
				ClientGameDefine.GetHeroSprite(_ItemTDBID, _tempCurrency);
				break;
			case TypeREWARDTYPE.REWARD_TYPE.MAINEQUIP :	
				ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.BULLION_PURPLE, _tempCurrency);
				break;
			default: 
				break;
		}
		
		// TimeCalc must run before the branches below, because it sets _ColorType as a side
		// effect.
		_ParseDate = TimeCalc();
		// Only type 0 gets the first color tag; types 1 and 2 both use the same second tag.
		if(_ColorType == 0) {
			TempString.Remove(0, TempString.Length);
			TempString.Append("[80E156]");
			TempString.Append(_ParseDate);
			TempString.Append("[-]");
			_MailRemainingTimeLabel.text = TempString.ToString();
		}
		else if(_ColorType == 1) {
			TempString.Remove(0, TempString.Length);
			TempString.Append("[FFFFFFFF]");
			TempString.Append(_ParseDate);
			TempString.Append("[-]");
			_MailRemainingTimeLabel.text = TempString.ToString();
		}
		else {
			TempString.Remove(0, TempString.Length);
			TempString.Append("[FFFFFFFF]");
			TempString.Append(_ParseDate);
			TempString.Append("[-]");
			_MailRemainingTimeLabel.text = TempString.ToString();
		}
	}

	/// <summary>
	/// Maps a mail type code to its localized title wrapped in square brackets. For example,
	/// MISSION gives the Mission_Reward text in brackets. Max and any unlisted code return the
	/// literal [TypeMAIL.MAIL.Max].
	/// </summary>
	private string AchivementType(byte _MyAchivement) {
		StringBuilder TempString1 = new StringBuilder();

		//0=ALL 1=Attendance_Mail 2=Mission 3=Acievement 4=Quest 5=Arena 6=Arena Rank
		switch((TypeMAIL.MAIL)_MyAchivement) {
			case TypeMAIL.MAIL.ATTENDANCE : 
				TempString1.Remove(0, TempString1.Length);
				TempString1.Append("[");
				TempString1.Append(Localization.Get("Attendance_Check"));
				TempString1.Append("]");
				return TempString1.ToString();
			case TypeMAIL.MAIL.MISSION : 
				TempString1.Remove(0, TempString1.Length);
				TempString1.Append("[");
				TempString1.Append(Localization.Get("Mission_Reward"));
				TempString1.Append("]");
				return TempString1.ToString();
			case TypeMAIL.MAIL.ACHIEVEMENT : 
				TempString1.Remove(0, TempString1.Length);
				TempString1.Append("[");
				TempString1.Append(Localization.Get("Achievement_Battle"));
				TempString1.Append("]");
				return TempString1.ToString();
			case TypeMAIL.MAIL.ARENA_RERANK : 
				TempString1.Remove(0, TempString1.Length);
				TempString1.Append("[");
				TempString1.Append(Localization.Get("Arena_First_Rank_Up_Reward"));
				TempString1.Append("]");
				return TempString1.ToString();
			case TypeMAIL.MAIL.FIRST : 
				TempString1.Remove(0, TempString1.Length);
				TempString1.Append("[");
				TempString1.Append(Localization.Get("Hive_First_Login"));
				TempString1.Append("]");
				return TempString1.ToString();
			case TypeMAIL.MAIL.STORE : 
				TempString1.Remove(0, TempString1.Length);
				TempString1.Append("[");
				TempString1.Append(Localization.Get("Store_Buy"));
				TempString1.Append("]");
				return TempString1.ToString();
			case TypeMAIL.MAIL.QUEST :
				TempString1.Remove(0, TempString1.Length);
				TempString1.Append("[");
				TempString1.Append(Localization.Get("GuideQuest_Reward"));
				TempString1.Append("]");
				return TempString1.ToString();
			case TypeMAIL.MAIL.ARENARANK :
				TempString1.Remove(0, TempString1.Length);
				TempString1.Append("[");
				TempString1.Append(Localization.Get("Arena_Rank_Reward"));
				TempString1.Append("]");				
				return TempString1.ToString();
			case TypeMAIL.MAIL.PUSH_REWARD :
				TempString1.Remove(0, TempString1.Length);
				TempString1.Append("[");
				TempString1.Append(Localization.Get("push_reward"));
				TempString1.Append("]");
				return TempString1.ToString();
			case TypeMAIL.MAIL.Max : 
				return "[TypeMAIL.MAIL.Max]";
			default :
				return "[TypeMAIL.MAIL.Max]";
		}
	}

	/// <summary>
	/// Builds the reward name that goes into the description. Currency-style categories localize
	/// the cost-type enum name. EQUIP, HERO, ITEM and MATERIAL read names from their tables by
	/// _ItemTDBID. Max and unknown categories fall back to the mail_fail_unknow_error text.
	/// </summary>
	private string GetItemName(byte _ItemCategory, ushort _ItemTDBID) {
		string strLevel = string.Empty;
		string strNumber = string.Empty;
		string strName = string.Empty;

		switch((TypeREWARDTYPE.REWARD_TYPE)_ItemCategory) {
			case TypeREWARDTYPE.REWARD_TYPE.TICKET_100CP : 
				return Localization.Get(TypeCOSTTYPE.COST_TYPE.TICKET_CP100.ToString());
			case TypeREWARDTYPE.REWARD_TYPE.TICKET_NORMALGACHA : 
				return Localization.Get(TypeCOSTTYPE.COST_TYPE.TICKET_NORMALGACHA.ToString());
			case TypeREWARDTYPE.REWARD_TYPE.EQUIP : 

                // Volume is appended to string.Empty to turn it into text and becomes {0} of
                // mail_receive_equipinfo, with the equipment name as {1}.
                strLevel = ClientTableDataBaseDefine.Equipment.GetintColumn(_ItemTDBID, FieldEquipment.FIELD.Volume) + string.Empty;
				strName = ClientTableDataBaseDefine.Equipment.GetStringColumn(_ItemTDBID, FieldEquipment.FIELD.Name, true);
                return string.Format(Localization.Get("mail_receive_equipinfo"), strLevel, strName);
			case TypeREWARDTYPE.REWARD_TYPE.CONTENT_POINT : 
				return Localization.Get(TypeCOSTTYPE.COST_TYPE.CONTENT_POINT.ToString());
			case TypeREWARDTYPE.REWARD_TYPE.BATTLE_COIN : 
				return Localization.Get(TypeCOSTTYPE.COST_TYPE.BATTLE_COIN.ToString());
			case TypeREWARDTYPE.REWARD_TYPE.ITEM : 
				return ClientTableDataBaseDefine.Gacha.GetStringColumn(_ItemTDBID, FieldGacha.FIELD.NameText, true);
			case TypeREWARDTYPE.REWARD_TYPE.SOUL_POINT : 
				return Localization.Get(TypeCOSTTYPE.COST_TYPE.SOUL_POINT.ToString());
			case TypeREWARDTYPE.REWARD_TYPE.SKILL : 
				return Localization.Get(TypeCOSTTYPE.COST_TYPE.EXP_SKILL.ToString());
			case TypeREWARDTYPE.REWARD_TYPE.HERO : 
				// Here strLevel carries the colored attribute name; the pattern receives the
				// attribute, the grade and the hero name.
				strLevel = GetAttributeColor(ClientTableDataBaseDefine.Hero.GetintColumn(_ItemTDBID, FieldHero.FIELD.Attribute));
				strNumber = ClientTableDataBaseDefine.Hero.GetintColumn(_ItemTDBID, FieldHero.FIELD.Grade) + string.Empty;
				strName = ClientTableDataBaseDefine.Hero.GetStringColumn(_ItemTDBID, FieldHero.FIELD.Name, true);
				return string.Format(Localization.Get("mail_receive_heroinfo"), strLevel, strNumber, strName);
			case TypeREWARDTYPE.REWARD_TYPE.MAINEQUIP : 
				return Localization.Get(TypeCOSTTYPE.COST_TYPE.BULLION_PURPLE.ToString());
			case TypeREWARDTYPE.REWARD_TYPE.MATERIAL : 
                return ClientTableDataBaseDefine.Material.GetStringColumn(_ItemTDBID, FieldMaterial.FIELD.NameText, true);
			case TypeREWARDTYPE.REWARD_TYPE.Max :
                return Localization.Get("mail_fail_unknow_error");
			default : 
                return Localization.Get("mail_fail_unknow_error");
		}
	}
	
	/// <summary>
	/// Turns MyExpireTime into short display text and sets _ColorType. For 90000 s, 1500 minutes
	/// mod 60 is 0, 25 hours mod 24 is 1 and days is 1, so the last branch gives 1 day 1 hour with
	/// type 0. For 3700 s, days is 0, giving 1 hour 1 minute with type 1.
	/// </summary>
	private string TimeCalc() {
        StringBuilder TempString = new StringBuilder();
		TempString.Remove(0, TempString.Length);

        ulong days = 0;

      	if(MyExpireTime < 60) //60초 미만은 무조건 1분 남음이다.	//1분 뒤 만료 
		{
            // Anything under a minute, including zero, shows the one-minute text with type 2.
            _ColorType = 2;
         	return Localization.Get("1minute");
		}
		uint _Seconds = 0;
		uint _Minutes = 0;
		uint _Hours = 0;
		days = 0;

		// Each unit is first taken as a total, then reduced by the modulo below to what is left
		// over beyond the next larger unit.
		_Seconds = (uint)MyExpireTime;
		_Minutes = (uint)MyExpireTime / 60;
		_Hours = (uint)MyExpireTime / 3600;
		
		days = MyExpireTime / (60 * 60 * 24);
		
		_Seconds = _Seconds % 60;
		_Minutes = _Minutes % 60;
		_Hours = _Hours % 24;


        // More than 3650 days is shown as an indefinite period instead of a count.
        if (days > 3650)
        {
            _ColorType = 0;
            return Localization.Get("Indefinite_Period");
        }
        else if (days > 3)
        {
            // Four to 3650 days show whole days only; hours are dropped.
            _ColorType = 0;
            TempString.Append((ushort)days);
            TempString.Append(Localization.Get("day"));
            return TempString.ToString();
        }
        else if (days == 0)
        {
            // Under one day shows hours and minutes; for example, 7199 s gives 1 hour 59 minutes.
            _ColorType = 1;
            TempString.Append((ushort)_Hours);
            TempString.Append(Localization.Get("Hour"));
            TempString.Append(" ");
            TempString.Append((ushort)_Minutes);
            TempString.Append(Localization.Get("Minute"));
            return TempString.ToString();
        }
        else
        {
            // One to three days show days followed by hours.
            _ColorType = 0;
            TempString.Append((ushort)days);
            TempString.Append(Localization.Get("day"));
            TempString.Append((ushort)_Hours);
            TempString.Append(Localization.Get("Hour"));
            return TempString.ToString();
        }
	}
	
	//Item Enter with Dialog//MyOnClickItem
	public void OnClick_ReceiveThisItem() {
        // The wait indicator goes up first, so every early return below hides it again.
        ISingletonDontDestroy<Main>.Instance.ShowWait();

        // Only HERO, EQUIP and MATERIAL rewards check for inventory room before claiming; other
        // categories go straight to the request.
        switch (MyRewardType)
        {
            case TypeREWARDTYPE.REWARD_TYPE.HERO:
                if (!ISingletonDontDestroy<AcquiredUnitList>.Instance.IsAddSlotCount())
                {
                    ClientGameDefine.MsgNotify("영웅 인벤토리가 가득 찼습니다.\n\n인벤토리를 비워 주세요");
                    ISingletonDontDestroy<Main>.Instance.HideWait();
                    return;
                }
				break;
			case TypeREWARDTYPE.REWARD_TYPE.EQUIP:
				if (!ISingletonDontDestroy<ItemDataManager>.Instance.IsAddSlotCount())
				{
					ClientGameDefine.MsgNotify("장비 인벤토리가 가득 찼습니다.\n\n인벤토리를 비워 주세요");
					ISingletonDontDestroy<Main>.Instance.HideWait();
					return;
				}
				break;
			case TypeREWARDTYPE.REWARD_TYPE.MATERIAL:
		
					if (!ISingletonDontDestroy<ItemDataMaterialManager>.Instance.IsAddSlotCount())
					{
						ClientGameDefine.MsgNotify("재료 인벤토리가 가득 찼습니다.\n\n인벤토리를 비워 주세요");
						ISingletonDontDestroy<Main>.Instance.HideWait();
						return;
					}
				break;
		}

        // The handler for packet id 53 is registered before request 52 is sent, so the answer
        // reaches MailSystemManager.RecvGetSingleMail.
        Net.Instance.AddNetworkFunction(53, new _NetworkFunction(ISingletonDontDestroy<MailSystemManager>.Instance.RecvGetSingleMail));
		ClientNetwork.PacketSend SendPacket = Net.Instance.GetPacketSend(52);

        // The request carries only this row's mail key, passed by reference as Add takes it.
        SendPacket.Add(ref _MailUniqueKey);

        Net.Instance.SendPacket(SendPacket);
	}
	
	/// <summary>
	/// Wraps the localized element name in an NGUI color tag for each listed element; ALLELEMENT,
	/// MAX and unknown values return the same fixed bracketed string.
	/// </summary>
	private string GetAttributeColor(int Attribute)
	{
		switch((TypeATTRIBUTE.ATTRIBUTE)Attribute)
		{
		case TypeATTRIBUTE.ATTRIBUTE.FIRE:
            return "[D22727FF]" + Localization.Get("fire") + "[-]";
		case TypeATTRIBUTE.ATTRIBUTE.WATER:
            return "[2759D2FF]" + Localization.Get("water") + "[-]";
		case TypeATTRIBUTE.ATTRIBUTE.WIND:
            return "[42D227FF]" + Localization.Get("wind") + "[-]";
		case TypeATTRIBUTE.ATTRIBUTE.LIGHT:
            return "[D29C27FF]" + Localization.Get("light") + "[-]";
		case TypeATTRIBUTE.ATTRIBUTE.DARKNESS:
            return "[BA27D2FF]" + Localization.Get("darkness") + "[-]";
		case TypeATTRIBUTE.ATTRIBUTE.ALLELEMENT:
			return "[무]";
		case TypeATTRIBUTE.ATTRIBUTE.MAX:
			return "[무]";
		default:
			return "[무]";
		}
	}

	/// <summary>
	/// Callback for the async atlas load. It sets the sender portrait from the stored
	/// _SenderNPCTDBID, ignores both arguments and always returns true.
	/// </summary>
	private bool AtlasHeroLoadDone(UnityEngine.Object obj, int tdbId)
	{
        ClientGameDefine.GetHeroSprite(_SenderNPCTDBID, _SenderPictureSprite);
		return true;
	}	

}
