/*
 * Closes the cinematic dialog at the chosen position when the cinematic UI exists, and finishes at
 * once either way, so the state never waits here.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.Camera)]
    [Tooltip("시나리오 연출 대사창 닫기")]
    public class CinematicCloseDialog : FsmStateAction {
        [Tooltip("닫을 대화창의 위치")]
        public CinematicDialogPosition position;

        public override void OnEnter() {
            if (CinematicUI.Instance != null) {
                CinematicUI.Instance.CloseDialog(position);
            }

            Finish();
        }
    }
}
