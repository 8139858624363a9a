/*
 * Tags a tutorial step object with the step it stands for. TutorialBattle reads _currentStep to
 * pick the step's scripted action and its completion check.
 */
using UnityEngine;

public class TutorialBattleStepComponent : MonoBehaviour
{
    public TutorialBattleStepComponent.BattleTutorialStep _currentStep;

    /// <summary>
    /// Values count from 0 in order. TutorialBattle casts them to int to index its step array, so
    /// reordering changes which object is used.
    /// </summary>
    public enum BattleTutorialStep
    {
        eFullInfoStep1,
        eFullInfoStep2,
        eFullInfoStep3,
        eFullInfoStep4,
        eMoveStep5,
        eMoveCancleStep6,
        eMoveStep7,
        eAttackInfoStep8,
        eAttackBtnStep9,
        eAttackBtnStep10,
        eAttributeInfoStep11,
        eHeightInfoStep12,
        eDetailShowStep13,
        eDetailShowFreeStep14,
        eSemiAutoStep15,
        eSemiAutoStep16,
        eFinishAttackStep17,
        eFinishAttackStep18,
        eFinishAttackStep19,
        eLobbyBtnStep20,
    }
}
