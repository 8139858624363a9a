/*
 * PlayMaker action that, when its state is entered, ends the tutorial through TutorialManager if
 * one exists, then finishes at once.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Camera)]
    [Tooltip("튜토리얼 종료")]
    public class TutorialEnd : FsmStateAction
    {
        public override void OnEnter()
        {
            if (TutorialManager.Instance != null)
                TutorialManager.Instance.EndTutorial();

            Finish();
        }
    }
}
