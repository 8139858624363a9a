/*
 * A skill slot for monsters. Display looks up the monster's skill and attribute for a slot index,
 * marks the skill as active or passive, and requests the icon. GetSkillIcon starts the asset
 * bundle load only when CheckIconTexture reports that the icon needs updating and the object is
 * active in the hierarchy. OnClick opens the shared skill info popup for this monster skill.
 */
using UnityEngine;
using System.Collections;

public class MonsterSkillSlot : BaseSkillSlot
{
	public UISprite typeMark;

    private int monsterUID;

    public override void Initialize()
    {
        base.Initialize();

        if (typeMark != null)
            typeMark.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns whether the icon must be loaded and mirrors that in iconUpdate_. The result is false
    /// with no icon widget or an unknown skill (the icon is hidden), true when no texture is set
    /// yet, and false only when the current texture's name already matches the table's icon name.
    /// </summary>
    protected override bool CheckIconTexture()
    {

        if (skillIcon_ == null)
        {
            iconUpdate_ = false;
            return false;
        }

        if (ClientTableDataBaseDefine.Skill_Monster.Check((uint)uniqueID_) == false)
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

        string icon = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn((uint)uniqueID_, FieldSkillMonster.FIELD.ICON, false);
        if (skillIcon_.mainTexture.name == icon)
        {
            iconUpdate_ = false;
            skillIcon_.gameObject.SetActive(true);
            return false;
        }

        iconUpdate_ = true;
        skillIcon_.gameObject.SetActive(true);
        return true;
    }

    protected override IEnumerator SetSkillIcon(ABFunctionUITexture func = null)
    {
        // Reads the icon and bundle names from the monster skill table, then waits for the bundle
        // load, which passes the loaded asset to InstancIcon.
        uint _uSkillID = (uint)uniqueID_;

        string iconName = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn(_uSkillID, FieldSkillMonster.FIELD.ICON, false);
        string bundleName = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn(_uSkillID, FieldSkillMonster.FIELD.ABNAME, false);
        skillIcon_.gameObject.SetActive(true);

        yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName,
            iconName, InstancIcon, SafeInstantiater.InstantiateType.UI, false, ABLoadingType.None));
    }

    public override void GetSkillIcon()
    {
        if (!CheckIconTexture())
        {
            return;
        }

        // Coroutines cannot start on an inactive object, so an inactive slot keeps its old icon.
        if (!gameObject.activeSelf || !gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(SetSkillIcon());
    }

	public void Display(int _monsterUID, int skillSlotIndex)
    {
        // Initialize runs first, so the type mark is hidden even when the monster ID is unknown
        // and the method returns early.
        Initialize();

        if (ClientTableDataBaseDefine.Monster.Check(_monsterUID) == false)
            return;

        monsterUID = _monsterUID;

        uniqueID_ = ClientTableDataBaseDefine.Monster.GetSkillWithSkillIndex(monsterUID, skillSlotIndex);

        skillIndex_ = skillSlotIndex;

        attributeType = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Monster.GetintColumn(monsterUID, FieldMonster.FIELD.ATTRIBUTE_TYPE);

        // 스킬 아이콘 설정.
        if (skillIcon_ == null)
            return;

        DisplayType(uniqueID_);

        skillIcon_.gameObject.SetActive(true);

        // 스킬 아이콘
        GetSkillIcon();
    }


    private void DisplayType(int _skillID)
    {

        // A skill ID of 0 leaves the mark hidden. Types other than active and passive keep the
        // sprite name the mark already had but still show it.
        if (typeMark == null || _skillID == 0)
            return;

        TypeSKILLSKILL.SKILL_SKILL skillType = (TypeSKILLSKILL.SKILL_SKILL)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn((uint)_skillID, FieldSkillMonster.FIELD.TYPE);

        if (skillType == TypeSKILLSKILL.SKILL_SKILL.ACTIVE)
        {
            typeMark.spriteName = "Lobby_icon_active";
        }
        else if (skillType == TypeSKILLSKILL.SKILL_SKILL.PASSIVE)
        {
            typeMark.spriteName = "Lobby_icon_passive";
        }

        typeMark.gameObject.SetActive(true);
    }

    public void OnClick()
	{
        // Both IDs stay 0 until a Display call gets past the monster check, so clicks before that
        // do nothing.
        if (monsterUID == 0 || uniqueID_ == 0)
            return;

		GameObject go = UIPageManager.GetPage("SkillInfoPopup", "UI_Popup");

        if (go == null)
            return;

        SkillInfoPopup popup = go.GetComponent<SkillInfoPopup>();

        if (popup == null)
            return;

        int _skillLV = ClientTableDataBaseDefine.Skill_Monster.GetIntColumn((uint)uniqueID_, FieldSkillMonster.FIELD.SKILL_LEVEL);

        popup.OpenWindow(this.transform, ClientGameDefine.UnitType.Monster, monsterUID, uniqueID_, skillIndex_, _skillLV.ToString());
	}
}
