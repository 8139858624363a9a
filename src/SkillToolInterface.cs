/*
 * Lets a UI slider scrub the test unit's current skill animation by hand. On each LateUpdate it
 * reads the slider as a fraction of the clip, poses the unit at that point with a one-off sample,
 * and leaves the clip disabled. A slider value of zero leaves normal playback alone. Other scripts
 * reach it through the static Instance to reset the slider or to use its voice controller.
 */
using UnityEngine;

public class SkillToolInterface : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it stays null until this component has started.
    /// </summary>
    public static SkillToolInterface Instance;

    void Start()
    {
        Instance = this;
    }

	void Update () 
	{
	}
	
    /// <summary>
    /// Runs after every Update, so the scrubbed pose is applied late in the frame.
    /// </summary>
    void LateUpdate()
    {
        UpdateSkillAnimationSlider();
    }

    public UIToggle pauseToggle;
    public UISlider skillAnimationSlider;
    public UIPopupList skillPopupList;
    public SkillToolVoiceControler skillToolVoiceControler;

    public void UpdateSkillAnimationSlider()
    {
        if (SkillToolManager.Instance == null)
            return;

        UnitBase unit = SkillToolManager.Instance.testUnit;
        if ((unit == null) || (unit.modelAnimation == null) || (skillAnimationSlider == null))
            return ;

        // Zero means no scrubbing is under way. PlayTestSkill, PlayEvent and a popup change all
        // set the slider back to zero, which hands the unit back to normal play.
        if (skillAnimationSlider.value == 0f)
            return;

        // Set Skill
        if (unit.model.GetSkill() == null)
            unit.SetSkill(skillPopupList.value);

        // Set State Attack
        if (unit.State != UnitBase.UnitState.Attack)
            unit.State = UnitBase.UnitState.Attack;

        SkillBase skill = unit.GetSkill(skillPopupList.value);
        if (skill == null)
            return;

        AnimationState animationState = unit.modelAnimation[skill.animName];
        if (animationState == null)
            return;

        UnitBase targetUnit = SkillToolManager.Instance.testUnit;
        if (targetUnit == null)
            return;

        unit.State = UnitBase.UnitState.TestMode;
        targetUnit.State = UnitBase.UnitState.TestMode;

		unit.modelAnimation.Stop();
		animationState.weight = 1f;
		animationState.normalizedTime = 0f;
		// Time is set after normalizedTime, so the slider value wins and is read as a 0..1
		// fraction of the clip length.
		animationState.time = skillAnimationSlider.value * animationState.length;
		animationState.enabled = true;
		// Sample poses the model at the set time while the state is enabled, and disabling it
		// afterwards keeps the clip from advancing. For example, with a 2 s clip and a slider at
		// 0.25, the unit holds its pose at 0.5 s.
		unit.modelAnimation.Sample();
		animationState.enabled = false;
    }

    public void OnChangeSkillAnimationSlider()
    {
        UnitBase unit = SkillToolManager.Instance.testUnit;
        if (unit == null)
            return ;

        SkillBase skill = unit.GetSkill(skillPopupList.value);
        if (skill == null)
            return ;

        AnimationState animationState = unit.modelAnimation[skill.animName];
        if (animationState == null)
            return ;

    }
}
