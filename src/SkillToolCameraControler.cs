/*
 * Lists a skill's camera works in a popup as numbered AE_CameraWork_ entries and, on click, works
 * out the chosen skill's animation clip and camera-work index for the test unit.
 */
using UnityEngine;

public class SkillToolCameraControler : MonoBehaviour
{
    public UIPopupList cameraWorkPopupList;
    
    /// <summary>
    /// Attack1 and Attack2 map to attack clips; Active and Passive skills with the same number
    /// share skill01 or skill02; any other name gives an empty string.
    /// </summary>
    private string GetSkillAnimationName(string _skillName)
    {
        if (_skillName == "Attack1")
        {
            return "attack01";
        }

        if (_skillName == "Attack2")
        {
            return "attack02";
        }

        if (_skillName == "Active1")
        {
            return "skill01";
        }

        if (_skillName == "Active2")
        {
            return "skill02";
        }

        if (_skillName == "Passive1")
        {
            return "skill01";
        }

        if (_skillName == "Passive2")
        {
            return "skill02";
        }

        return string.Empty;
    }

    public void RefreshSkillCameraWorkList()
    {
        if (SkillToolManager.Instance == null)
        {
            return;
        }

        UnitBase testUnit = SkillToolManager.Instance.testUnit;

        if (testUnit == null)
        {
            return;
        }

        // The popup is cleared before the skill lookup, so a missing skill, or one with no camera
        // works, leaves only the Camera Work placeholder.
        this.cameraWorkPopupList.Clear();

        SkillBase skillInfo = testUnit.GetSkill(SkillToolInterface.Instance.skillPopupList.value);

        if (skillInfo == null)
        {
            this.cameraWorkPopupList.value = "Camera Work";
            return;
        }

        if (skillInfo.cameraWork.Length == 0)
        {
            this.cameraWorkPopupList.value = "Camera Work";
            return;
        }

        // One entry per camera-work element, numbered from 0, with the first selected: three
        // elements give AE_CameraWork_0 to AE_CameraWork_2.
        for (int i = 0; i < skillInfo.cameraWork.Length; ++i)
        {
            if (i == 0)
            {
                this.cameraWorkPopupList.value = "AE_CameraWork_" + i;
            }

            this.cameraWorkPopupList.AddItem("AE_CameraWork_" + i);
        }
    }

    #region Event Listener - UIButton
    public void OnClick()
    {
        if (SkillToolManager.Instance == null)
        {
            return;
        }

        UnitBase testUnit = SkillToolManager.Instance.testUnit;
        UnitBase testTarget = SkillToolManager.Instance.testUnit;

        if (testUnit == null || testTarget == null)
        {
            return;
        }

        SkillBase skillInfo = testUnit.GetSkill(SkillToolInterface.Instance.skillPopupList.value);

        if (skillInfo == null)
        {
            return;
        }

        string animationName = GetSkillAnimationName(SkillToolInterface.Instance.skillPopupList.value);
        // The selection must be an AE_CameraWork_ entry; the placeholder text leaves a non-numeric
        // string, and int.Parse throws FormatException.
        string cameraWorkIdxText = this.cameraWorkPopupList.value.Replace("AE_CameraWork_", string.Empty);
        int cameraWorkIdx = int.Parse(cameraWorkIdxText);

        // An unknown skill name gives an empty clip name, so the lookup finds no state and the
        // method returns.
        AnimationState targetAnimationState = testUnit.modelAnimation[animationName];
        if (targetAnimationState == null)
        {
            return;
        }
    }
    #endregion
}
