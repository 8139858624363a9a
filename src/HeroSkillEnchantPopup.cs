/*
 * Shows a confirmation popup for enchanting one hero's skill. SetInfo fills a hero slot and four
 * skill slots from a ServerStat, writes the cost, and stores a callback. ClickConfirm hides the
 * popup and then runs that callback. The hero slot and skill slots are created on the first
 * SetInfo and reused on later calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroSkillEnchantPopup : LobbyPopup
{
    public GameObject heroPrefab_;
    public GameObject skillPrefab_;

    public UISprite heroSelectPos_;

    public UILabel costLabel;

    public Transform[] SkillPos;

    private HeroSkillSlot[] skillSlots_;

    public UILabel[] labelLevel;

    private HeroSlot _selectHeroSlot;

    /// <summary>
    /// Callback stored by SetInfo. Each call replaces it, so passing null drops an earlier callback
    /// and ClickConfirm then only hides.
    /// </summary>
    private System.Action funk;

    List<HeroSlot> heroMaterialList = new List<HeroSlot>();

    public void SetInfo(ServerStat stat, int cost = 0, System.Action calBack = null)
    {
        gameObject.SetActive(true);
        funk = calBack;

        // The hero slot is instantiated under heroSelectPos_ only while none exists, and that
        // placeholder sprite is then disabled. Later calls only redisplay the existing slot.
        if (_selectHeroSlot == null && heroMaterialList.Count <= 0)
        {
            GameObject temp = ClientGameDefine.CreateDynamicObject(heroPrefab_, heroSelectPos_.transform, SafeInstantiater.InstantiateType.None);
            _selectHeroSlot = temp.GetComponent<HeroSlot>();
            heroSelectPos_.enabled = false;
        }
        _selectHeroSlot.Display(stat.uniqueKey);

        if ((bool)costLabel)
        {
            // The "n0" format adds group separators and no decimals, e.g. 12500 becomes "12,500"
            // under an English culture.
            costLabel.text = string.Format("{0:n0}", cost);
        }

        TypeATTRIBUTE.ATTRIBUTE attribute = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Hero
            .GetintColumn(stat.uniqueID, FieldHero.FIELD.ATTRIBUTE);


        // SkillPos and labelLevel must hold at least four entries, one per skill slot. Only reused
        // slots get SetChecked(false) to clear a check left from an earlier showing.
        if (skillSlots_ == null)
        {
            skillSlots_ = new HeroSkillSlot[4];

            for (int i = 0; i < 4; i++)
            {
                GameObject skillObj = ClientGameDefine.CreateDynamicObject(skillPrefab_, SkillPos[i],
                    SafeInstantiater.InstantiateType.None);

                skillSlots_[i] = skillObj.gameObject.GetComponent<HeroSkillSlot>();
                skillSlots_[i].Display(stat.uniqueKey, i, true, true);
                skillSlots_[i].ShowLevel(false);
                if (stat != null)
                {
                    // The popup's own labels show current over max level, e.g. "3/10", while each
                    // slot's built-in level label is hidden by ShowLevel(false).
                    labelLevel[i].text = stat.SkillLevelBySlotNumber(i) + "/" + stat.SkillMaxLevelBySlotNumber(i);
                }
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                skillSlots_[i].Display(stat.uniqueKey, i, true, true);
                skillSlots_[i].SetChecked(false,BaseSkillSlot.SkillCheckType.Default);
                skillSlots_[i].ShowLevel(false);
                if (stat != null)
                {
                    labelLevel[i].text = stat.SkillLevelBySlotNumber(i) + "/" + stat.SkillMaxLevelBySlotNumber(i);
                }
            }
        }
    }

    public void ClickConfirm()
    {
        // Hide runs before the callback, so the callback runs with the popup already closed.
        Hide();
        if (funk != null)
        {
            funk();
        }
    }

    public void ClickCancel()
    {
        Hide();
    }

    public override void RefreshAll()
    {
        Hide();
    }	
}
