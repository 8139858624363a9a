using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
    /// 튜토리얼에서 메세지를 보여주는 부분
	/// </summary>
	[ActionCategory(ActionCategory.Camera)]
	[Tooltip("튜토리얼 메세지")]
	public class TutorialMessage : FsmStateAction
	{
        public string message;

        CinematicUICutscene cutsceneUI;

        public override void OnEnter()
        {
            // The cutscene UI comes from CinematicUI when present and falls back to the manager's.
            if (CinematicUI.Instance != null)
                cutsceneUI = CinematicUI.Instance.cutsceneUI;
            else
                if (TutorialManager.Instance != null)
                    cutsceneUI = TutorialManager.Instance.cutsceneUI;

            // The message field is a localization key, not display text; it is shown only
            // when a TutorialManager instance exists.
            if (TutorialManager.Instance != null)
                TutorialManager.Instance.SetMessage(true, Localization.Get(message));
        }

        public override void OnUpdate()
        {
            // Any single finished touch closes the message and advances the FSM.
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    OnTouch();
            }
        }

        public void OnTouch()
        {
            if (TutorialManager.Instance != null)
                TutorialManager.Instance.SetMessage(false, null);
            Finish();
        }
    }
}
