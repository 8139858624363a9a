/*
 * Plays the skill, pattern skill or event selected in a popup on the skill test unit when clicked.
 * Each popup label is mapped to an animation name or to pattern indices and passed to
 * SkillToolManager. A voice plays only when that call succeeds. Changing the selection zeroes the
 * scrub slider and refreshes the camera work list, and a camera work skill restores the camera
 * before it plays.
 */
using UnityEngine;
using System.Text;

public class SkillToolSkillControler : MonoBehaviour
{
    public SkillToolCameraControler SkillToolCameraControler;

    public UIPopupList skillPopupList;

    /// <summary>
    /// Zeroing the slider ends any scrubbing in SkillToolInterface, so the newly chosen skill plays
    /// normally.
    /// </summary>
    public void OnChangeSkillPopupList()
    {
        if (SkillToolInterface.Instance == null)
            return ;
        
        SkillToolInterface.Instance.skillAnimationSlider.value = 0f;

        SkillToolCameraControler.RefreshSkillCameraWorkList();
    }

	public void OnClick()
	{
        // Runs before the test unit check, so the camera is stored and restored even when no unit
        // exists yet.
        if (SkillToolManager.Instance.IsCameraWorkSkill(skillPopupList.value))
        {
            CameraControler.prevPos = UnityEngine.Camera.main.transform.position;

            CameraControler.RestoreCamera();
        }
        UnitBase unit = SkillToolManager.Instance.testUnit;
        if (unit == null)
            return ;

        // Labels map to animation names: attack1 and attack2 to attack01 and attack02, and
        // activeSkill1 to activeSkill4 to skill01 to skill04. skill04 uses the second skill voice;
        // the others use the first attack or skill voice.
        if (skillPopupList.value == "attack1")
        {
            if (SkillToolManager.Instance.PlayTestSkill("attack01"))
            {
                unit.PlayVoice(VoiceType.Attack_1, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "attack2")
        {
            if (SkillToolManager.Instance.PlayTestSkill("attack02"))
            {
                unit.PlayVoice(VoiceType.Attack_1, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "activeSkill1")
        {
            if (SkillToolManager.Instance.PlayTestSkill("skill01"))
            {
                unit.PlayVoice(VoiceType.Skill_1, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "activeSkill2")
        {
            if (SkillToolManager.Instance.PlayTestSkill("skill02"))
            {
                unit.PlayVoice(VoiceType.Skill_1, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "activeSkill3")
        {
            if (SkillToolManager.Instance.PlayTestSkill("skill03"))
            {
                unit.PlayVoice(VoiceType.Skill_1, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "activeSkill4")
        {
            if (SkillToolManager.Instance.PlayTestSkill("skill04"))
            {
                unit.PlayVoice(VoiceType.Skill_2, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "patternSkill1")
        {
            int _patternIdx = 0;
            int _arrIdx = 0;
            StringBuilder _animationSb = new StringBuilder();
            // The pattern and array indices are zero based while the animation name counts from
            // one, so this builds phase01_skill01.
            _animationSb.AppendFormat("phase0{0}_skill0{1}", _patternIdx + 1, _arrIdx + 1);

            if (SkillToolManager.Instance.PlayTestPatternSkill(_animationSb.ToString(), _patternIdx, _arrIdx))
            {
                unit.PlayVoice(VoiceType.Skill_1, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "patternSkill2")
        {
            int _patternIdx = 0;
            int _arrIdx = 1;
            StringBuilder _animationSb = new StringBuilder();
            _animationSb.AppendFormat("phase0{0}_skill0{1}", _patternIdx + 1, _arrIdx + 1);

            if (SkillToolManager.Instance.PlayTestPatternSkill(_animationSb.ToString(), _patternIdx, _arrIdx))
            {
                unit.PlayVoice(VoiceType.Skill_2, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "patternSkill3")
        {
            // patternSkill3 uses pattern 1 and entry 0, which gives phase02_skill01. Odd pattern
            // labels use the first skill voice and even ones the second.
            int _patternIdx = 1;
            int _arrIdx = 0;
            StringBuilder _animationSb = new StringBuilder();
            _animationSb.AppendFormat("phase0{0}_skill0{1}", _patternIdx + 1, _arrIdx + 1);

            if (SkillToolManager.Instance.PlayTestPatternSkill(_animationSb.ToString(), _patternIdx, _arrIdx))
            {
                unit.PlayVoice(VoiceType.Skill_1, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "patternSkill4")
        {
            int _patternIdx = 1;
            int _arrIdx = 1;
            StringBuilder _animationSb = new StringBuilder();
            _animationSb.AppendFormat("phase0{0}_skill0{1}", _patternIdx + 1, _arrIdx + 1);

            if (SkillToolManager.Instance.PlayTestPatternSkill(_animationSb.ToString(), _patternIdx, _arrIdx))
            {
                unit.PlayVoice(VoiceType.Skill_2, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "patternSkill5")
        {
            int _patternIdx = 2;
            int _arrIdx = 0;
            StringBuilder _animationSb = new StringBuilder();
            _animationSb.AppendFormat("phase0{0}_skill0{1}", _patternIdx + 1, _arrIdx + 1);

            if (SkillToolManager.Instance.PlayTestPatternSkill(_animationSb.ToString(), _patternIdx, _arrIdx))
            {
                unit.PlayVoice(VoiceType.Skill_1, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "patternSkill6")
        {
            int _patternIdx = 2;
            int _arrIdx = 1;
            StringBuilder _animationSb = new StringBuilder();
            _animationSb.AppendFormat("phase0{0}_skill0{1}", _patternIdx + 1, _arrIdx + 1);

            if (SkillToolManager.Instance.PlayTestPatternSkill(_animationSb.ToString(), _patternIdx, _arrIdx))
            {
                unit.PlayVoice(VoiceType.Skill_2, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "passiveSkill1")
        {
            // PlayTestSkill returns false for passive01 and passive02 after starting their
            // animation, so these branches return without playing a voice.
            if (SkillToolManager.Instance.PlayTestSkill("passive01"))
            {
                unit.PlayVoice(VoiceType.Skill_1, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "passiveSkill2")
        {
            if (SkillToolManager.Instance.PlayTestSkill("passive02"))
            {
                unit.PlayVoice(VoiceType.Skill_2, SoundGroups.System);
            }
            else
                return ;
        }
        else if (skillPopupList.value == "respawn" ||
                 skillPopupList.value == "die" ||
                 skillPopupList.value == "phase2" ||
                 skillPopupList.value == "phase3" ||
                 skillPopupList.value == "phase4" ||
                 skillPopupList.value == "phase5")
        {
            // CheckPlayEvent tests whether the unit has an effect for the event before PlayEvent
            // starts it in a coroutine; without one, nothing plays.
            if (SkillToolManager.Instance.CheckPlayEvent(skillPopupList.value))
            {
                SkillToolManager.Instance.PlayEvent(skillPopupList.value);
            }
            else
                return ;
        }
	}
}
