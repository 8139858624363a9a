/*
 * Fills an animation popup once with the skill-tool test unit's clip names, then plays the chosen
 * clip on click after restoring the camera and resetting the animation slider.
 */
using UnityEngine;

public class SkillToolAnimationControler : MonoBehaviour
{
    public UIPopupList animationPopupList;

    private bool isLoadedAnimationList;

    /// <summary>
    /// Polls every frame because the test unit and its Animation may appear later; the flag stops
    /// further fills.
    /// </summary>
    void Update()
    {
        InitializeAnimationList();
    }

    private void InitializeAnimationList()
    {
        if (isLoadedAnimationList)
        {
            return;
        }

        UnitBase testUnit = SkillToolManager.Instance.testUnit;

        if (testUnit == null)
        {
            return;
        }

        if (testUnit.modelAnimation == null)
        {
            return;
        }

        foreach (AnimationState state in testUnit.modelAnimation)
        {
            this.animationPopupList.AddItem(state.clip.name);
        }

        // Preselects this clip name; the list itself holds only the unit's clip names.
        this.animationPopupList.value = "battlestand";
        this.isLoadedAnimationList = true;
    }

    #region Event Listener - UIButton
    void OnClick()
    {
        CameraControler.RestoreCamera();

        UnitBase testUnit = SkillToolManager.Instance.testUnit;

        if (testUnit == null)
        {
            return;
        }

        // 원하는 셋팅후 호출
        SkillToolInterface.Instance.skillAnimationSlider.value = 0;
        testUnit.PlayAnimation(animationPopupList.value, 0f);
    }
    #endregion
}
