/*
 * Fills an NGUI item-info popup for a reward shown in chat. InitItemInfo checks the reward against
 * its table with ItemCheck, sets the icon and name through SetItemIcon, and builds a description
 * only for equipment. That description combines the table text, the fixed options from
 * GetItemOption and the random options passed in. The two option-list fields are passed by
 * reference and emptied at the end of each equipment call. The wait indicator shown on entry is
 * hidden on every path that returns or reaches the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using TypeCOSTTYPE	;
using TypeREWARDTYPE;
using TypeEQUIPMENT;
using TypeATLAS;

public class ChatItemInfo : LobbyPopup {

	public UILabel ItemName;
	public UILabel ItemDesc;
	public GameObject _ItemIconGuide;
    bool _isMainEquip;
    List<int> _OptionType = new List<int>();
    List<int> _OptionValue = new List<int>();
    public UISprite ItemSprite;
	StringBuilder sb;
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}
		
	public void InitItemInfo( REWARD_TYPE MyItemType, int _ItemTDBID, List<int>_ROptionType, List<int> _ROptionValue)
	{
		Main.Instance.ShowWait ();
		gameObject.SetActive (true);
		// When the lookup fails, the popup is hidden and the fields below are not filled.
		if (!ItemCheck (MyItemType, _ItemTDBID)) {	//연결된 아이템 DB가 없을경우
			Main.Instance.PopupDialogDefault (PopupDialog.Type.ConfirmButton,
				Localization.Get ("Notice"), Localization.Get ("msg_LoadFail"));
			Main.Instance.HideWait ();
			gameObject.SetActive (false);
			return;
		}
		sb = new StringBuilder ();
		sb.Remove (0, sb.Length);
		SetItemIcon (MyItemType,_ItemTDBID);
		// Every reward other than equipment gets an empty description, because sb holds nothing
		// yet when it is assigned here.
		if (MyItemType != REWARD_TYPE.INC_RP_EQUIP) {
			ItemDesc.text = sb.ToString ();
			Main.Instance.HideWait ();
			return;
		}

		sb.AppendLine (ClientTableDataBaseDefine.Equipment.GetStringColumn(_ItemTDBID, FieldEquipment.FIELD.DESCRIPTION, true));
		sb.AppendLine();
		ItemDesc.text = sb.ToString ();
	

		// GetItemOption fills _OptionType and _OptionValue by reference as parallel lists, and
		// this popup always passes false as its last argument.
		if (ClientGameDefine.GetItemOption (_ItemTDBID, ref _OptionType, ref _OptionValue,false) == false) {
			Main.Instance.PopupDialogDefault (PopupDialog.Type.ConfirmButton,
				Localization.Get ("Notice"), Localization.Get ("msg_LoadFail"));
			OnClick_CloseButton ();
		}

		// Each fixed option becomes one line: the option code is cast to
		// FieldEquipmentStatus.FIELD and its enum name is the localization key, followed by a tab
		// and the value. For example, type 3 with value 120 gives the localized name of the member
		// equal to 3, then 120.
		for (int i = 0; i < _OptionType.Count; i++) {
			sb.Append (Localization.Get((FieldEquipmentStatus.FIELD)_OptionType[i]+""));
			sb.Append ("\t  ");
			sb.Append (_OptionValue [i].ToString ());
			sb.AppendLine ();
		}

		// The random lists are read together by index, and type 0 entries are skipped. Every other
		// type is looked up in the random status table, and its NAME column is cast to
		// FieldEquipmentRandomStatus.FIELD to form the key.
		if (_ROptionType.Count > 0) {
			for (int i = 0; i < _ROptionType.Count; i++) {
				if (_ROptionType [i] == 0)
					continue;
				// The opening NGUI color tag and the closing [-] set each random option apart in
				// color from the fixed options above.
				sb.Append ("[ffd52d]");
				sb.Append (Localization.Get((FieldEquipmentRandomStatus.FIELD)ClientTableDataBaseDefine.EquipmentRandomStatus.GetintColumn(_ROptionType[i], FieldEquipmentRandomStatus.FIELD.NAME
					)+""));
				sb.Append ("\t  ");
				sb.Append (_ROptionValue[i].ToString ());
				sb.Append ("[-]");
				sb.AppendLine ();
			}
		}
		ItemDesc.text = sb.ToString ();
		// Emptying the shared lists lets the next call start without this call's options.
		_OptionType.Clear ();
		_OptionValue.Clear ();
		Main.Instance.HideWait ();
	}

	public void OnClick_CloseButton()
	{
		gameObject.SetActive (false);
	}
	public override void RefreshAll()
	{
		base.RefreshAll ();
		gameObject.SetActive (false);
	}
		
	/// <summary>
	/// Currency-like rewards always pass. Keys, equipment and materials pass only when their ID
	/// exists in the matching table. Heroes and any unlisted type fail, so InitItemInfo never
	/// reaches the hero branch of SetItemIcon.
	/// </summary>
	public bool ItemCheck(REWARD_TYPE MyType, int ItemType)
	{
		switch (MyType) {
		case REWARD_TYPE.INC_ARENA_POINT:	//아레나 포인트
			return true;
		case REWARD_TYPE.INC_GUILD_POINT:
			return true;
		case REWARD_TYPE.INC_GEM:	//젬
			return true;
		case REWARD_TYPE.INC_SOCIAL_ACT_POINT:
			return true;
		case REWARD_TYPE.INC_ACP:	//AP
			return true;
		case REWARD_TYPE.INC_GOLD:	//골드
			return true;
		case REWARD_TYPE.INC_RP_RAID_STONE:
			return true;
		case REWARD_TYPE.INC_RP_KEY:	//열쇠
			return ClientTableDataBaseDefine.Gacha.Check(ItemType);
		case REWARD_TYPE.INC_RP_EQUIP:	//장비
			return ClientTableDataBaseDefine.Equipment.Check(ItemType);
		case REWARD_TYPE.INC_RP_MATERIAL:	//아이템
			return ClientTableDataBaseDefine.Material.Check(ItemType);
		case REWARD_TYPE.INC_RP_HERO:	//영웅
			return false;
		}
		return false;
	}

	/// <summary>
	/// Currencies use the goods icon and their COST_TYPE name as the localization key, and social
	/// act points map to FRIEND_POINT. Keys use a fixed sprite in the gacha atlas. Equipment,
	/// materials and heroes first load their atlas from the lobby bundle when GetAtlas returns
	/// nothing, then assign the sprite and the table name.
	/// </summary>
	public void SetItemIcon(REWARD_TYPE MyType, int ItemType) {
		
		switch (MyType) {
		case REWARD_TYPE.INC_ARENA_POINT:
			ClientGameDefine.GetGoodsIcon (COST_TYPE.ARENA_POINT, ItemSprite);
			ItemName.text = Localization.Get (COST_TYPE.ARENA_POINT+"");
			break;

		case REWARD_TYPE.INC_GUILD_POINT:
			ClientGameDefine.GetGoodsIcon (COST_TYPE.GUILD_POINT, ItemSprite);
			ItemName.text = Localization.Get (COST_TYPE.GUILD_POINT+"");
			break;
		case REWARD_TYPE.INC_GEM:	//젬
			ClientGameDefine.GetGoodsIcon (COST_TYPE.GEM, ItemSprite);
			ItemName.text = Localization.Get (COST_TYPE.GEM+"");
			break;
		case REWARD_TYPE.INC_SOCIAL_ACT_POINT:
			ClientGameDefine.GetGoodsIcon (COST_TYPE.FRIEND_POINT, ItemSprite);
			ItemName.text = Localization.Get (COST_TYPE.FRIEND_POINT+"");
			break;
		case REWARD_TYPE.INC_ACP:	//AP
			ClientGameDefine.GetGoodsIcon (COST_TYPE.AP, ItemSprite);
			ItemName.text = Localization.Get (COST_TYPE.AP+"");
			break;
		case REWARD_TYPE.INC_GOLD:	//골드
			ClientGameDefine.GetGoodsIcon (COST_TYPE.GOLD, ItemSprite);
			ItemName.text = Localization.Get (COST_TYPE.GOLD+"");
			break;
		case REWARD_TYPE.INC_RP_RAID_STONE:
			ClientGameDefine.GetGoodsIcon (COST_TYPE.RAID_STONE, ItemSprite);
			ItemName.text = Localization.Get (COST_TYPE.RAID_STONE+"");
			break;
		case REWARD_TYPE.INC_RP_KEY:	//열쇠
			ItemSprite.atlas = AtlasManager.Instance.GetAtlas (ATLAS.GACHA);
			ItemSprite.spriteName = "Item_0053";
			ItemName.text = ClientTableDataBaseDefine.Gacha.GetStringColumn (ItemType, FieldGacha.FIELD.NAME, true);
			break;
		case REWARD_TYPE.INC_RP_EQUIP:
				// Loading the equipment atlas only when GetAtlas finds none makes it available to
				// the sprite lookup that follows.
				UIAtlas uas = AtlasManager.Instance.GetAtlas(ATLAS.EQUIPMENT);
				if (uas) {
				} else {
					AtlasManager.Instance.LoadEquipmentAtlas (ABLoadingType.Lobby);
				}
				ClientGameDefine.GetEquipmentSprite(ItemType, ItemSprite,false);
				ItemName.text = ClientTableDataBaseDefine.Equipment.GetStringColumn(ItemType, FieldEquipment.FIELD.NAME, true);
				break;
		case REWARD_TYPE.INC_RP_MATERIAL:
				UIAtlas uam = AtlasManager.Instance.GetAtlas ((ATLAS)ClientTableDataBaseDefine.Material.GetintColumn (ItemType,FieldMaterial.FIELD.ICON_ATLAS));
				if (uam) {
				} else {
					AtlasManager.Instance.LoadMaterialAtlas (ABLoadingType.Lobby);
				}
				ClientGameDefine.GetMaterialSprite (ItemType, ItemSprite,false);
				ItemName.text = ClientTableDataBaseDefine.Material.GetStringColumn (ItemType, FieldMaterial.FIELD.NAME, true);
				break;
		case REWARD_TYPE.INC_RP_HERO:
				UIAtlas uah = AtlasManager.Instance.GetAtlas ((ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn(ItemType, FieldHero.FIELD.ICON_ATLAS));
				if (uah) {
				} else {
					AtlasManager.Instance.LoadHeroAtlas (ABLoadingType.Lobby);
				}
				ClientGameDefine.GetHeroSprite (ItemType, ItemSprite);
				ItemName.text = ClientTableDataBaseDefine.Hero.GetStringColumn (ItemType, FieldHero.FIELD.NAME, true);
			break;
		}
	}
}
