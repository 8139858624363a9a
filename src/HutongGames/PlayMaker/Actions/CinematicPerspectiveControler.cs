/*
 * Animates the vertical lens shift of the main camera's CameraPerspectiveEditor during
 * OnLateUpdate. It moves from the value on entry to lensShiftVertical over playTime seconds, along
 * a linear curve. The state finishes on the frame after the end value is written, or at once if no
 * editor is found.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("CameraPerspectiveEditor Control")]
    public class CinematicPerspectiveControler : FsmStateAction
    {
        public float playTime = 1f;
        public float lensShiftVertical = -0.46f;
        
        AnimationCurve aniCurve = AnimationCurve.Linear(0, 0, 1, 1);

        bool isPlay = false;
        CameraPerspectiveEditor  cameraPerspectiveEditor;
        float currentTime = 0f;
        float deltaShiftVertical = 0f;

        float lensShiftVerticalFrom = -0.46f;

        public override void OnEnter()
        {
            isPlay = true;

            currentTime = 0;
            cameraPerspectiveEditor = Camera.main.gameObject.GetComponent<CameraPerspectiveEditor>();
            if (cameraPerspectiveEditor == null)
            {
                Finish();
                return;
            }
            lensShiftVerticalFrom = cameraPerspectiveEditor.lensShift.y;
            // The delta is taken from the value on entry. For example, going from 0 to −0.46 gives
            // a delta of −0.46, so halfway through playTime the shift is −0.23.
            deltaShiftVertical = lensShiftVertical - cameraPerspectiveEditor.lensShift.y;
        }

        public override void OnLateUpdate()
        {
            if(isPlay == false || cameraPerspectiveEditor == null)
            {
                Finish();
                return;
            }
            currentTime += Time.deltaTime;

            float per = 1f;
            float value = 0f;

            if ( currentTime < playTime )
            {
                per = currentTime / playTime;
            }
            else
            {
                // At or after playTime, the exact target value is written and isPlay is cleared,
                // so the next LateUpdate finishes the state.
                cameraPerspectiveEditor.lensShift.y = lensShiftVertical;
                isPlay = false;
                return;
            }

            value = aniCurve.Evaluate(per);
            cameraPerspectiveEditor.lensShift.y = lensShiftVerticalFrom + value * deltaShiftVertical;
        }
    }
}
