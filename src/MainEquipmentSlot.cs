/// <summary>
/// Equipment slot whose Display overloads pass straight to the base and return its result. Only the
/// heroUID overload does more: after a successful base display it reads the hero's
/// equipMaterialType_ column and hands that value, together with this slot, to
/// ClientGameDefine.SetEquipableMainItem.
/// </summary>
public class MainEquipmentSlot : EquipmentSlot
{
	public override void Initialize()
	{
		base.Initialize();
	}

	public bool Display(int heroUID, ItemDataManager.ItemInfo info, bool grayCheck = false)
	{
		if (!base.Display(info, grayCheck))
			return false;

		ClientGameDefine.SetEquipableMainItem(ClientTableDataBaseDefine.Hero.GetintColumn(heroUID,
			FieldHero.FIELD.equipMaterialType_), this);

		return true;
	}
	
	public override bool Display(ItemDataManager.ItemInfo info, bool grayCheck = false)
	{
		if (!base.Display(info, grayCheck))
			return false;

		return true;
	}

	public override bool Display(int UID, bool grayCheck = false)
	{
		if (!base.Display(UID, grayCheck))
			return false;

		return true;
	}
	
	public override bool Display(bool grayCheck = false)
	{
		if (!base.Display(grayCheck))
			return false;

		return true;
	}
}
