/*
 * Shows battle unit info. Show(true) fills portrait, name, title, HP, buff icons, battle power and
 * stats for the unit set through SetCurrentDisplayUnit, focuses the camera beside it and picks the
 * skill or pattern panel. Show(false) clears the detail toggle, hides the unit's ranges and
 * forgets the unit. While active, LateUpdate keeps the info icon over the unit's top link node.
 * SetDisplay switches between three panels, and the detail-stat panel is the only one not
 * remembered, so ReturnDispaly goes back to the last skill or pattern panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIUnitInfoWindow : MonoBehaviour
{
    public enum DisplayState
    {
        SkillInfo = 0,
        PatternPhaseInfo = 1,
        UnitStatDetailInfo = 2,
    }

    public BattleUnitPortrait unitPortrait;
	public Text unitName;
    public Text unitTitle;
    public Text unitHP;
    public Image unitHPGauge;
    public OverheadFxIcon unitFxIconGroup;
	public GameObject uiBaseUnitStatInfo;
	public Text unitPow;
    public Text unitMoveRange;
    public Text unitAttackRange;
    public UISkillInfo uiSkillInfo;
    public UIPatternInfo uiPatternInfo;
    public UIStatDatailInfo uiStatDetailInfo;
    public Toggle detailStatusButton;
    public Transform unitInfoIcon;

    public UnitBase currentDisplayUnit { get; set; }
    /// <summary>
    /// Last skill or pattern panel chosen; SetDisplay never stores UnitStatDetailInfo here.
    /// </summary>
    public DisplayState informationState;

    public void SetCurrentDisplayUnit(UnitBase _unit)
    {
        currentDisplayUnit = _unit;
    }

    void LateUpdate()
    {
        if(unitInfoIcon)
        {
            Transform pos = currentDisplayUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top);

            // Skips the frame when the unit has no top link node.
            if(pos == null)
                return;

            Vector3 camPos = BattleController.Instance.WorldToScreenPoint(pos.position);
            // Maps the screen position to canvas local units measured from the screen centre.
            // Example: on a 1920x1080 screen with a canvas height of 720 the ratio is 0.667, so a
            // point at (1460, 540) lands at about (333, 0).
            float canvasScaleRatio = BattleUI.Instance.layerUICanvas.rect.height / Screen.height;

            unitInfoIcon.localPosition = new Vector3(
                (camPos.x - Screen.width * 0.5f) * canvasScaleRatio,
                (camPos.y - Screen.height * 0.5f) * canvasScaleRatio,
                0f);
        }
    }

    public void Show(bool _show)
    {
        gameObject.SetActive(_show);
			
        // Showing fills everything from the current unit; SetUnitInfo does nothing if no unit is
        // set.
        if(_show)
        {
            SetUnitInfo();
        }
        else
        {
            // Hiding turns the detail toggle off, so the next show starts on the skill or pattern
            // panel.
            if(detailStatusButton)
                detailStatusButton.isOn = false;

            if(currentDisplayUnit)
                currentDisplayUnit.HideAllRange();

            currentDisplayUnit = null;
        }
    }

    public void SetDisplay(DisplayState _state)
    {
        switch(_state)
        {
            case DisplayState.SkillInfo:
            {
                //대기실에서 넘어오면 skillinfo와 statinfo만 true 이기 때문에 PatternPhaseInfo와 UnitStatDetailInfo를 꺼줌
                uiSkillInfo.gameObject.SetActive(true);
                uiBaseUnitStatInfo.gameObject.SetActive(true);
                uiPatternInfo.gameObject.SetActive(false);
                uiStatDetailInfo.gameObject.SetActive(false);
                informationState = _state;
            }
            break;
            case DisplayState.PatternPhaseInfo:
            {
                uiPatternInfo.gameObject.SetActive(true);
                uiBaseUnitStatInfo.gameObject.SetActive(true);
                uiSkillInfo.gameObject.SetActive(false);
                uiStatDetailInfo.gameObject.SetActive(false);
                informationState = _state;
            }
            break;
             // The detail view hides the base stat block and leaves informationState untouched, so
             // ReturnDispaly restores the previous panel.
             case DisplayState.UnitStatDetailInfo:
            {
                uiStatDetailInfo.gameObject.SetActive(true);
                uiBaseUnitStatInfo.gameObject.SetActive(false);
                uiSkillInfo.gameObject.SetActive(false);
                uiPatternInfo.gameObject.SetActive(false);
            }
            break;
        }
    }

    public void ReturnDispaly()
    {
        SetDisplay(informationState);
    }

    /// <summary>
    /// Coroutine started by SetUnitInfo. It waits 0.2 seconds, pushes the movement component's move
    /// range into the battle core as SPEED, and shows that value. It then shows and draws the range
    /// of the chosen skill, basic attack by default, and clears the battle controller's skill
    /// target tile and lists.
    /// </summary>
    public IEnumerator DisplayUnitAttackRange(UnitBase _unit, Hero_Skill_Slot.FLAG _skillSlot = Hero_Skill_Slot.FLAG.BASIC_ATTACK)
    {
        yield return new WaitForSeconds(0.2f);

        if(_unit.Movement)
            DllBattleCore.Core.SetHeroTotalState(_unit.battleId, (int)TypeUNITSTATUS.UNIT_STATUS.SPEED, _unit.Movement.applyMoveRange);
			
        unitMoveRange.text = currentDisplayUnit.GetStatusValue(TypeUNITSTATUS.UNIT_STATUS.SPEED).ToString();
        // Stays 0 unless the unit has an attack component with a current skill.
        unitAttackRange.text = "0";

        if(_unit.Attack)
        {
            _unit.Attack.ChangeCurrentSkill(_skillSlot);
            _unit.Attack.DllShowAddSkillRange();

            if(_unit.Attack.CurrentSkill)
                unitAttackRange.text = _unit.Attack.CurrentSkill.GetSkillRange().ToString();           
        }

        BattleController.skillTargetTile = null;
        BattleController.ClearSkillTargetLists();
    }
		 
    public void SetUnitInfo()
    {
        if(currentDisplayUnit == null)
            return;

        StartCoroutine(DisplayUnitAttackRange(currentDisplayUnit));

        Vector3 pos = currentDisplayUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Damage).position;
        // The focus point is the damage link node shifted two units to the camera's right.
        pos += Camera.main.transform.right * 2f;
        BattleController.PlayFocus(pos, false);

        int heroUniqueId = currentDisplayUnit.uniqueId;
        unitPortrait.SetUnitFace(currentDisplayUnit.faceIcon);

        int attributeValue = (int)currentDisplayUnit.AttributeType;
        unitPortrait.SetUnitAttribute(attributeValue);

        SetUnitHP(currentDisplayUnit.Health.HP, currentDisplayUnit.Health.MaxHP);
        unitFxIconGroup.SetFxIcon(ref currentDisplayUnit.Health.applyBuffLists, ref currentDisplayUnit.Health.applyCCLists);
        unitPow.text = currentDisplayUnit.battlePower.ToString();

        unitPortrait.SetStarRank(currentDisplayUnit.starRank);
        unitPortrait.SetUnitLV(currentDisplayUnit.level);

        uiStatDetailInfo.SetStatData(currentDisplayUnit);

        int classMarkIndex = 0;
        string nameId = string.Empty;

        if(currentDisplayUnit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.HERO)
        {
            nameId = ClientTableDataBaseDefine.Hero.GetStringColumn(heroUniqueId, FieldHero.FIELD.NAME_ID);
            // The mark index is the class column minus 1, clamped below to the array: class 3
            // gives 2, and class 0 gives -1, which is clamped to 0.
            classMarkIndex = ClientTableDataBaseDefine.Hero.GetintColumn(heroUniqueId, FieldHero.FIELD.CLASS) - 1;
            unitTitle.text = ClientTableDataBaseDefine.Hero.GetStringColumn(heroUniqueId, FieldHero.FIELD.TITLE_STRING, true);
        }
        else
        {
            nameId = ClientTableDataBaseDefine.Monster.GetStringColumn(heroUniqueId, FieldMonster.FIELD.NAME_ID);
            classMarkIndex = ClientTableDataBaseDefine.Monster.GetintColumn(heroUniqueId, FieldMonster.FIELD.MONSTER_CLASS) - 1;
            unitTitle.text = string.Empty;
        }

        unitName.text = Localization.Get(nameId);
        classMarkIndex = Mathf.Clamp(classMarkIndex, 0, BattleUI.Instance.resourceContainer.unitClassMark.Length - 1);
        unitPortrait.SetUnitClass(BattleUI.Instance.resourceContainer.unitClassMark[classMarkIndex]);

        // Units with pattern skills show the pattern panel and others the skill panel; an active
        // detail toggle then overrides either.
        if(currentDisplayUnit.IsPatternSkill())
        {
            uiPatternInfo.SetPatternInfoDisplayData(currentDisplayUnit);
            SetDisplay(DisplayState.PatternPhaseInfo);
        }
        else
        {
            uiSkillInfo.SetSkillInfoDisplayData(currentDisplayUnit);
            SetDisplay(DisplayState.SkillInfo);
        }

        if(detailStatusButton && detailStatusButton.isOn)
            SetDisplay(DisplayState.UnitStatDetailInfo);
    }

    public void SetUnitHP(int _hp, int _maxHP)
    {
        System.Text.StringBuilder textBuf = new System.Text.StringBuilder();
        textBuf.AppendFormat("{0}/{1}", _hp, _maxHP);
        unitHP.text = textBuf.ToString();
        // The gauge fill is the HP ratio; for example, 30 of 120 HP gives 0.25.
        unitHPGauge.fillAmount = (float)_hp / (float)_maxHP;
    }
}
