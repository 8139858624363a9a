/*
 * Shows one hero skill in a slot. Display maps the hero's unique key to its table ID, takes the
 * skill ID for a slot index from the hero's ServerStat, and then loads the icon and fills the
 * level text and the active or passive mark. DisplayClientDataOnly does the same from table data,
 * taking the skill ID from the hero table. Icon loading passes through CheckIconTexture, which
 * decides whether the current texture must be replaced, and GetSkillIcon starts the load coroutine
 * only when the slot is active. OnClick opens a skill info popup when SetClickType chose
 * OpenSimplePopup.
 */
using UnityEngine;
using System.Collections;

public class HeroSkillSlot : BaseSkillSlot
{
    public enum ClickType
    {
        None,

        OpenSimplePopup,
    }

    public UILabel skillLV_;
    public GameObject lockChek_;

    public Transform upgradeEffectPosition_;
    public UIGrid rankGrid_;

    public UISprite typeMark;
    /// <summary>
    /// Reads lockChek_ directly, so that object must be assigned.
    /// </summary>
    public bool IsLocked { get { return lockChek_.activeSelf; } }

    /// <summary>
    /// Numeric level saved by the display methods, and only when the skillLV_ label exists.
    /// </summary>
    private int skilLV_;
    public int SkilLV { get { return skilLV_; } }

    private int _heroUID;
    public int HeroUID { get { return _heroUID; } }
    
    private long _heroUniqueKey;
    public long HeroUniqueKey { get { return _heroUniqueKey; } }
    
    private int lockRank_;

    private Hero_Skill.FLAG skillType_;
    public Hero_Skill.FLAG SkillType { get { return skillType_; } }

    private ClickType clickType_ = ClickType.None;

    private GameObject popupPos_;

    /// <summary>
    /// Hides the level label, lock mark and type mark. Both display methods call this first, so
    /// every redisplay starts blank.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        if (skillLV_ != null) skillLV_.gameObject.SetActive(false);
        if (lockChek_ != null) lockChek_.gameObject.SetActive(false);
        if (typeMark != null) typeMark.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns whether a new icon must be loaded and stores the same answer in iconUpdate_. With no
    /// icon widget it returns false. If the skill is not in the table for this attribute, it hides
    /// the icon and returns false. With no texture yet it returns true. A texture already named as
    /// the expected icon returns false; any other texture returns true.
    /// </summary>
    protected override bool CheckIconTexture()
    {
        if (skillIcon_ == null)
        {
            iconUpdate_ = false;
            return false;
        }

        if (!ClientTableDataBaseDefine.Skill.Check((uint)uniqueID_,attributeType))
        {
            iconUpdate_ = false;
            skillIcon_.gameObject.SetActive(false);
            return false;
        }

        if (skillIcon_.mainTexture == null)
        {
            iconUpdate_ = true;
            skillIcon_.gameObject.SetActive(true);
            return true;
        }

        string iconName = ClientGameDefine.GetHeroSkillIconName(uniqueID_, attributeType);
        if (skillIcon_.mainTexture.name == iconName)
        {
            iconUpdate_ = false;
            skillIcon_.gameObject.SetActive(true);
            return false;
        }

        iconUpdate_ = true;
        skillIcon_.gameObject.SetActive(true);
        return true;
    }

    /// <summary>
    /// InstancIcon receives the loaded icon asset, which is requested with the UI instantiate type.
    /// </summary>
    protected override IEnumerator SetSkillIcon(ABFunctionUITexture func = null)
    {
        string iconName = ClientGameDefine.GetHeroSkillIconName(uniqueID_,attributeType);
        string bundleName = ClientGameDefine.GetHeroSkillBundleName(uniqueID_, attributeType);
        
        skillIcon_.gameObject.SetActive(true);
        yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(
            bundleName, iconName, InstancIcon, SafeInstantiater.InstantiateType.UI, false,ABLoadingType.None));
    }

    public override void GetSkillIcon()
    {
        if (!CheckIconTexture())
            return;

        // Unity can't start coroutines on an inactive object, so an inactive slot skips the load.
        if (!this.gameObject.activeSelf || !this.gameObject.activeInHierarchy)
            return;

        StartCoroutine(SetSkillIcon(null));
    }

    public void Display(long uniqueKey, int skillSlotIndex, bool lockCheck = false, bool activeLv = true)
    {
        Initialize();

        _heroUniqueKey = uniqueKey;
        // If the hero's table ID has no hero table row, the method stops right after Initialize
        // and the slot stays blank.
        _heroUID = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitUniqueID(_heroUniqueKey);

        if(!ClientTableDataBaseDefine.Hero.Check(_heroUID))
            return;

        attributeType = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Hero.GetintColumn(_heroUID, FieldHero.FIELD.ATTRIBUTE);

        skillIndex_ = skillSlotIndex;
        
        ServerStat stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(_heroUniqueKey);
        // Without a server stat, a new ServerStat initialised from the key is used, so the level
        // text below is still read from a stat object.
        if (stat == null)
        {
            stat = new ServerStat();
            stat.Init(_heroUniqueKey);
        }
        // slotIndex indexes the stat's skillIndex array and must be within its bounds.
        uniqueID_ = stat.skillIndex[skillSlotIndex];

        // Without an icon widget, the method stops before the skill type, level text and type mark
        // are set.
        if (skillIcon_ == null)
        {
            return;
        }

        skillIcon_.gameObject.SetActive(true);
        GetSkillIcon();

        skillType_ = ClientGameDefine.GetSkillType(skillSlotIndex);

        if (skillLV_)
        {
            skillLV_.gameObject.SetActive(true);
            // The text is written, then visibility is set from activeLv, so a hidden label still
            // holds current text, e.g. "2/5" for level 2 of 5.
            skillLV_.text = stat.SkillLevelBySlotNumber(skillIndex_) + "/" + stat.SkillMaxLevelBySlotNumber(skillIndex_);
            skillLV_.gameObject.SetActive(activeLv);

            skilLV_ = stat.SkillLevelBySlotNumber(skillIndex_);
        }

        // A skill ID of zero or less is an empty slot. Initialize hides the level label and marks
        // again, including the text set just above.
        if (uniqueID_ <= 0)
        {
            Initialize();
        }
        else
        {
            DisplayType(uniqueID_);
        }
    }

    /// <summary>
    /// ACTIVE and PASSIVE choose the mark sprite. Any other skill kind leaves the mark shown with
    /// its previous sprite name.
    /// </summary>
    private void DisplayType(int _skillID)
    {
        if(typeMark == null) return;

        if (typeMark != null)
        {
            typeMark.gameObject.SetActive(true);
        }

        TypeSKILLSKILL.SKILL_SKILL type = (TypeSKILLSKILL.SKILL_SKILL)ClientTableDataBaseDefine.Skill.GetIntColumn((uint)_skillID, attributeType, TypeSKILL.SKILL.SKILL);

        if (type == TypeSKILLSKILL.SKILL_SKILL.ACTIVE)
            typeMark.spriteName = "Lobby_icon_active";
        else if (type == TypeSKILLSKILL.SKILL_SKILL.PASSIVE)
            typeMark.spriteName = "Lobby_icon_passive";
    }

    /// <summary>
    /// uniqueKey serves as both hero key and table ID. The level text comes from a new ServerStat
    /// built by InitClientDataOnly with 1 and 4, not from owned-hero data. DisplayType is not
    /// called here, so the type mark stays hidden from Initialize.
    /// </summary>
    public void DisplayClientDataOnly(int uniqueKey, int skillSlotIndex, bool lockCheck = false, bool activeLv = true)
    {
        Initialize();

        _heroUniqueKey = (long)uniqueKey;
        _heroUID = uniqueKey;

        if (!ClientTableDataBaseDefine.Hero.Check(_heroUID))
            return;

        attributeType = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Hero.GetintColumn(_heroUID, FieldHero.FIELD.ATTRIBUTE);
        uniqueID_ = ClientTableDataBaseDefine.Hero.GetSkillWithSkillIndex(_heroUID, skillSlotIndex);
        skillIndex_ = skillSlotIndex;

        ServerStat stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(_heroUniqueKey);

        stat = new ServerStat();
        stat.InitClientDataOnly(_heroUniqueKey, _heroUID, 1, 4);

        if (skillIcon_ == null)
        {
            return;
        }

        skillIcon_.gameObject.SetActive(true);
        GetSkillIcon();

        skillType_ = ClientGameDefine.GetSkillType(skillSlotIndex);

        if (skillLV_)
        {
            skillLV_.gameObject.SetActive(true);
            skillLV_.text = stat.SkillLevelBySlotNumber(skillIndex_) + "/" + stat.SkillMaxLevelBySlotNumber(skillIndex_);
            skillLV_.gameObject.SetActive(activeLv);

            skilLV_ = stat.SkillLevelBySlotNumber(skillIndex_);
        }
    }

    public void SetClickType(ClickType type, Transform pos = null)
    {
        clickType_ = type;
        if (pos != null) popupPos_ = pos.gameObject;
    }

    /// <summary>
    /// Clicks do nothing with ClickType.None, the default.
    /// </summary>
    public void OnClick()
    {
        switch (clickType_)
        {
            case ClickType.OpenSimplePopup:
                OnClickPopup();
                break;
        }
    }

    /// <summary>
    /// Returns quietly if the skill is not in the table or the SkillInfoPopup page or component is
    /// missing. skillLV_.text is passed on, so the level label must be assigned.
    /// </summary>
    void OnClickPopup()
    {
        if (!ClientTableDataBaseDefine.Skill.Check((uint)uniqueID_, attributeType))
        {
            return;
        }

        GameObject popup = UIPageManager.GetPage("SkillInfoPopup", "UI_Popup");
        if (popup == null)
            return;

        SkillInfoPopup skillpopup = popup.GetComponent<SkillInfoPopup>();
        if (skillpopup == null)
            return;

        skillpopup.OpenWindow(this.transform, ClientGameDefine.UnitType.Hero, HeroUID, UniqueID, skillIndex_,skillLV_.text);
    }

    /// <summary>
    /// Changes only the label's visibility; the stored level is kept.
    /// </summary>
    public void ShowLevel(bool enable)
    {
		if(skillLV_ != null)
        skillLV_.gameObject.SetActive(enable);
    }
}
