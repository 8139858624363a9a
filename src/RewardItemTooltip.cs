/*
 * Shows a tooltip for an equipment ID with the localized name, a possession count and a
 * description, placed at a given position plus a fixed offset. The class takes its single instance
 * from the ISingletonWithPrefab base.
 */
using UnityEngine;

public class RewardItemTooltip : ISingletonWithPrefab<RewardItemTooltip>
{
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel countLabel;
	public UILabel descLabel;
	public Transform tooltipTransform;
	public Vector3 offset;

	public void Show(int _itemID, int _count, Vector3 _pos)
	{
		// An ID that is not in the equipment table returns before any label or activation changes,
		// so an open tooltip keeps its earlier item.
		if (!ClientTableDataBaseDefine.Equipment.Check( _itemID))
			return;

		ShowName(_itemID);
		ShowPossessionCount(_count);
		ShowStat(_itemID);
        
		// The offset is added in world space, because the position is set rather than
		// localPosition.
		tooltipTransform.position = _pos + offset;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void ShowName(int _itemID)
    {
        string _name = ClientTableDataBaseDefine.Equipment.GetStringColumn(_itemID, FieldEquipment.FIELD.Equipment_Name);
		// The table column holds a localization key, not display text.
		nameLabel.text = Localization.Get(_name);
	}

	void ShowRequireLevel(int _level)
	{
		levelLabel.text = Localization.Get("EquipLevel") + ": " + _level.ToString();
	}

	void ShowPossessionCount(int _count)
	{
		countLabel.text = Localization.Get("PossessionCount") + ": " + _count.ToString();
	}

	void ShowStat(int _itemID)
	{
		string _desc = string.Empty;

        int nIdx = ClientTableDataBaseDefine.EquipmentStat.GetintColumn(_itemID, FieldEquipmentStatus.FIELD.Equipment_Index);

		// The text is arranged to the label's maxLineCount before it is assigned.
		ClientUtilityDefine.ArrangeTextByMaxLineCount(ref _desc, descLabel.maxLineCount);
		descLabel.text = _desc;
	}

	protected override void OnDestroy()
	{
        
	}
}
