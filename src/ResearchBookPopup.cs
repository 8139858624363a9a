/*
 * Shows a recipe's result equipment: its name coloured by rank, its description, its nonzero base
 * stats in paired label grids, and as many random-option rows as its rank allows. RefreshAll reads
 * the recipe and result item IDs from private fields. The two shortcut buttons close the popup and
 * switch to the combine page or the enchant page.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResearchBookPopup : LobbyPopup
{
    public RecipeSlot recipeIcon;

    public UILabel defaultItemName_;
    public UILabel defaultItemDesc_;

    public UIGrid optionTypes_;
    public UIGrid currentOptionValues_;

    public UILabel[] randomOptionLabel;
    
	public GameObject equipInfoType;

	public GameObject enchantType;

    private int recipeID = 0;

    private int resultItemID = 0;

    public override void RefreshAll()
    {
        base.RefreshAll();
        recipeIcon.Set(recipeID, false, true, false);
        int i = 0;
        int optionValue = 0;
        List<int> hasOptionTypes = new List<int>();
        List<int> hasOptionValues = new List<int>();

        Color nameColor = Color.white;

        ClientGameDefine.GetEquipmentRankColor(resultItemID, ref nameColor);
        defaultItemName_.color = nameColor;

        defaultItemName_.text = ClientTableDataBaseDefine.Equipment.GetStringColumn(resultItemID, FieldEquipment.FIELD.ITEM_NAME, true);
        defaultItemDesc_.text = ClientTableDataBaseDefine.Equipment.GetStringColumn(resultItemID, FieldEquipment.FIELD.ITEM_DESC, true);

        // 무기 경우 ATK_DMG 부터, 방어구 경우 ARMOR 부터 있음. 우선 1부터 FOR문 돌면서 셋팅됨
        for (i = 1; i <= 21; ++i)
        {
            // Stat fields are read by enum index 1 to 21; a value of zero means the item lacks
            // that stat, so only nonzero stats are kept, in field order.
            optionValue = ClientTableDataBaseDefine.EquipmentStat.GetintColumn(resultItemID,(FieldEquipmentStatus.FIELD)i);
            if (optionValue == 0)
            {
                continue;
            }
            hasOptionTypes.Add(i);
            hasOptionValues.Add(optionValue);
        }

        // More than six stats, or fewer type labels than stats, ends the refresh early and leaves
        // the grids and random-option rows as they were.
        if (hasOptionTypes.Count > 6)
        {
            return;
        }

        List<Transform> optionTypeList = optionTypes_.GetChildList();
        List<Transform> optionValueList = currentOptionValues_.GetChildList();
        if (optionTypeList == null || optionTypeList.Count == 0)
        {
            return;
        }

        if (optionTypeList.Count < hasOptionTypes.Count)
        {
            return;
        }

        UILabel tLabel = null;
        UILabel vLabel = null;
        string tString = string.Empty;
        // Row i pairs type label i with value label i, so the value grid needs at least as many
        // children as the type grid; a row whose type or value child has no UILabel is skipped.
        for (i = 0; i < optionTypeList.Count; ++i)
        {
            tLabel = optionTypeList[i].GetComponent<UILabel>();
            if (tLabel == null)
            {
                continue;
            }
            vLabel = optionValueList[i].GetComponent<UILabel>();
            if (vLabel == null)
            {
                continue;
            }

            if (hasOptionTypes.Count > i)
            {
                tLabel.gameObject.SetActive(true);
                vLabel.gameObject.SetActive(true);
                // The stat's enum name serves as the localization key for its caption.
                tString = ((FieldEquipmentStatus.FIELD)hasOptionTypes[i]).ToString();
                tString = Localization.Get(tString);
                tLabel.text = tString;
                vLabel.text = hasOptionValues[i].ToString();
            }
            else
            {
                tLabel.gameObject.SetActive(false);
                vLabel.gameObject.SetActive(false);
            }
        }

        int cntByRank = 0;
        // The number of random-option rows follows the rank: RARE gives 1, EPIC 2, LEGEND 3 and
        // any other rank 0.
        TypeITEMRANK.ITEM_RANK rank = (TypeITEMRANK.ITEM_RANK)ClientTableDataBaseDefine.Equipment.GetintColumn(resultItemID, FieldEquipment.FIELD.RANK);
        if (rank == TypeITEMRANK.ITEM_RANK.RARE)
        {
            cntByRank = 1;
        }
        else if (rank == TypeITEMRANK.ITEM_RANK.EPIC)
        {
            cntByRank = 2;
        }
        else if (rank == TypeITEMRANK.ITEM_RANK.LEGEND)
        {
            cntByRank = 3;
        }

        // For an EPIC item, rows 0 and 1 show and row 2 hides; randomOptionLabel needs at least
        // three entries.
        for (i = 0; i < 3; ++i)
        {
            if (cntByRank > i)
            {
                randomOptionLabel[i].gameObject.SetActive(true);
            }
            else
            {
                randomOptionLabel[i].gameObject.SetActive(false);
            }
        }
    }

	public void OnClickCombineFomulaButton()
	{
		gameObject.SetActive(false);

		UIPageManager.SetPage("ItemCombinePage");
	}

	public void OnClickEnchantShorcutButton()
	{
		gameObject.SetActive(false);
		
		UIPageManager.SetPage("EnchantPage");
	}
}
