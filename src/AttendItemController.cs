/*
 * Fills one cell of the attendance reward board. AttendItemSet stores the reward category and id,
 * then writes the day number and a caption of name plus amount. It also picks the icon and sets
 * the already-checked overlay and today's stamp. SetItemIcon chooses the sprite by reward type
 * and, for some types, asks AtlasManager to load a missing atlas. When the material atlas loads,
 * AtlasLoaded reapplies the sprite from the stored fields, so those fields must be set before
 * SetItemIcon runs. TweenEnd starts the stamp effect's scale and alpha tweens.
 */
using UnityEngine;
using System.Text;

public class AttendItemController : MonoBehaviour {

	public  UISprite ItemSprite;
	public  UILabel  DayCountText;
	public  UILabel  ItemDescText;
	public  GameObject NowDayCheck;
	public  GameObject AlreadyCheckedBlindObject;
	public  UISlider MySlider;

	public TweenScale TS;
	public TweenPosition TP;
	public GameObject StampEffect;

	/// <summary>
	/// Kept for AtlasLoaded, which gets no reward arguments of its own.
	/// </summary>
	TypeREWARDTYPE.REWARD_TYPE	MyItemCategory;
	ushort				ItemType;
	
	public void TweenEnd()
	{
		StampEffect.SetActive(true);
		StampEffect.GetComponent<TweenScale>().PlayForward();
		StampEffect.GetComponent<TweenAlpha>().PlayForward();
		
	}
	
	/// <summary>
	/// AttendManager calls this for each day cell; AlreadyedCheck blinds a past day, and isCheck
	/// marks the current day.
	/// </summary>
	public void AttendItemSet( int DayIndex, TypeREWARDTYPE.REWARD_TYPE GetMyItemCategory, ushort GetItemType, uint ItemCount ,bool AlreadyedCheck =false, bool isCheck =false)
	{	
		StringBuilder stringBuilder = new StringBuilder();
		// Assigned before SetItemIcon, because that call may register AtlasLoaded, which reads
		// these two fields.
		MyItemCategory = GetMyItemCategory;
		ItemType = GetItemType;

		stringBuilder.Remove(0, stringBuilder.Length);
		
		DayCountText.text =DayIndex.ToString();
		
		SetItemIcon(MyItemCategory, ItemType);
		stringBuilder.Append(GetItemName(MyItemCategory, ItemType));
		stringBuilder.Append(" ");
		// The n0 format adds group separators and drops decimals; for example, 12000 becomes
		// "12,000" under an English culture, so the caption reads the name, a space, then
		// "12,000".
		stringBuilder.Append(string.Format("{0:n0}", ItemCount));
		ItemDescText.text = stringBuilder.ToString();
		if (AlreadyedCheck)
		{
			AlreadyCheckedBlindObject.SetActive(true);
		}
		else
		{
			AlreadyCheckedBlindObject.SetActive(false);
		}
		
		if (isCheck)
		{
			
			// On today's cell, a state of 0 shows the cell as already checked with no stamp,
			// overriding AlreadyedCheck. Any other state shows the stamp and plays its scale and
			// position tweens.
			if (AccountDataManager.AttendanceState == 0)
			{
				NowDayCheck.SetActive(false);
				AlreadyCheckedBlindObject.SetActive(true);
			}
			else
			{
				NowDayCheck.SetActive(true);
				TS.PlayForward();
				TP.PlayForward();
				
			}
		}
		else
		{
			NowDayCheck.SetActive(false);
			
			
		}
		
		
	}
	
	public void SetItemIcon(TypeREWARDTYPE.REWARD_TYPE MyType, ushort ItemType)
	{
		
		switch(MyType )
		{
		// Each currency reward maps to a cost-type icon with the same pairing GetItemName uses for
		// names, so icon and caption agree.
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE1:
			ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE1, ItemSprite);
			break;
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE4:
			ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE5, ItemSprite);
			break;
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE3:
			ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE4, ItemSprite);
			break;
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE5:
			ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE6, ItemSprite);
			break;
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE2:
			ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE3, ItemSprite);
			break;
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE0:
			ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE2, ItemSprite);
			break;
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE6:
			ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE7, ItemSprite);
			break;
			
		// Gacha rewards use one fixed sprite from the Lobby atlas, whatever the item id.
		case TypeREWARDTYPE.REWARD_TYPE.GACHA:		
			ItemSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.Lobby);
			ItemSprite.spriteName = "Item_0053";
			break;
		
		case TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT:
			UIAtlas Atlas2 = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.EQUIPMENT);
			
			// With the atlas present, the sprite is set at once. Otherwise the load is requested
			// with no callback, and this cell's sprite is left as it was.
			if (Atlas2)
			{
				 ClientGameDefine.GetEquipmentSprite(ItemType, ItemSprite, false);
			}
			else
			{
				ISingletonDontDestroy<AtlasManager>.Instance.LoadEquipmentAtlas(ABLoadingType.Lobby, null);
			}
			break;
		
		case TypeREWARDTYPE.REWARD_TYPE.MATERIAL:
			// The material table's icon-index column is cast straight to an atlas id to choose
			// which atlas to check.
			UIAtlas Atlas4 = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas((TypeATLAS.ATLAS)ClientTableDataBaseDefine.Material.GetintColumn(ItemType, FieldMaterial.FIELD.ICONINDEX));
			
			if (Atlas4)
			{
				ClientGameDefine.GetMaterialSprite(ItemType, ItemSprite, false);
			}
			else
			{
				// AtlasLoaded is passed so the sprite gets set once the atlas arrives.
				ISingletonDontDestroy<AtlasManager>.Instance.LoadMaterialAtlas(ABLoadingType.Lobby, AtlasLoaded);
			}	
			break;	
		
		
		case TypeREWARDTYPE.REWARD_TYPE.HERO:
			UIAtlas Atlas1 = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas((TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn(ItemType, FieldHero.FIELD.UNIT_ICONTINDEX));
			if (Atlas1)
			{
			}
			else
			{
				ISingletonDontDestroy<AtlasManager>.Instance.LoadHeroAtlas(ABLoadingType.Lobby, null);
			}
			// The hero sprite is requested whether or not the atlas was found, after any load
			// request.
			ClientGameDefine.GetHeroSprite(ItemType, ItemSprite);
			break;
		}
		
		
		
	}
	
	
	/// <summary>
	/// Load callback. It dispatches on the category saved by AttendItemSet, ignores both arguments
	/// and always returns true.
	/// </summary>
	bool AtlasLoaded(Object obj, int tdbId)
	{	
		switch(MyItemCategory)
		{
		case TypeREWARDTYPE.REWARD_TYPE.HERO:
			ClientGameDefine.GetEquipmentSprite(ItemType, ItemSprite, false);
			break;
		case TypeREWARDTYPE.REWARD_TYPE.MATERIAL:
			ClientGameDefine.GetMaterialSprite(ItemType, ItemSprite, false);
			break;		
		case TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT:
			ClientGameDefine.GetEquipmentSprite(ItemType, ItemSprite, false);
			break;
		default:
			break;
		}
		return true;
	}
	// 데이터에  따른 정보 출력. 함수로 따로  만들어  여기저기에서 쓰이도록함.
	public string GetItemName(TypeREWARDTYPE.REWARD_TYPE MyType, ushort ItemType)
	{
		// Currency rewards use localization keys named after their mapped cost type, and
		// table-backed rewards read a name column. Any other type falls through to a fixed string.
		switch(MyType )
		{
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE1:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE1.ToString());
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE4:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE5.ToString());
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE3:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE4.ToString());
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE5:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE6.ToString());
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE2:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE3.ToString());
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE0:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE2.ToString());
		
		case TypeREWARDTYPE.REWARD_TYPE.COSTTYPE_TYPE6:
			return Localization.Get(TypeCOSTTYPE.COST_TYPE.COSTTYPE_TYPE7.ToString());
			
		case TypeREWARDTYPE.REWARD_TYPE.GACHA:		
			return ClientTableDataBaseDefine.Gacha.GetStringColumn( ItemType, FieldGacha.FIELD.NAME , true );
		
		case TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT:			
			return ClientTableDataBaseDefine.Equipment.GetStringColumn( ItemType, FieldEquipment.FIELD.NAME , true );
		
		case TypeREWARDTYPE.REWARD_TYPE.MATERIAL:			
			return ClientTableDataBaseDefine.Material.GetStringColumn( ItemType, FieldMaterial.FIELD.SHORTNAME , true );	
		
		
		case TypeREWARDTYPE.REWARD_TYPE.HERO:			
			return ClientTableDataBaseDefine.Hero.GetStringColumn( ItemType, FieldHero.FIELD.NAME , true );
		default:
			break;
		}
		
		return "없음";
	
	}

	
}
