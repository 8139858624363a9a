/*
 * Moves the main camera in a straight line from a start point to the target's position over
 * playTime seconds, shaped by an animation curve. OnEnter records the start time and both
 * positions, taking the start from the from object or, without one, from the main camera. Each
 * late update turns elapsed time into a 0..1 ratio, samples the curve and places the camera. The
 * action finishes once the time is up.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory(ActionCategory.Camera)]
    [Tooltip("카메라 이동")]
    public class CinematicCameraMove : FsmStateAction {
        [RequiredField]
        public FsmAnimationCurve animCurve;
        public float playTime = 1.0f;
        public FsmOwnerDefault from;
        public GameObject to;

        float elapseTime;
        float startTime;

        Vector3 moveFrom;
        Vector3 moveTo;

        public override void OnEnter() {
            elapseTime = 0.0f;
            startTime = Time.time;

            if (from != null) {
                GameObject go = Fsm.GetOwnerDefaultTarget(from);
                if (go != null) {
                    moveFrom = go.transform.position;
                } else {
                    moveFrom = Camera.main.gameObject.transform.position;
                }
            } else {
                moveFrom = Camera.main.gameObject.transform.position;
            }

            // Without a target the action ends at once; the start position has already been read
            // by then.
            if (to == null) {
                Finish();
                return;
            }

            moveTo = to.transform.position;
        }

        public override void OnLateUpdate() {
            // Game time is zero only on the first frame, and then the move is skipped for that
            // frame.
            if(Time.time == 0.0f) {
                return;
            }

            float interpolate = CalculateInterpolate();

            UpdateMove(interpolate);

            // The last update places the camera at the curve's value for ratio 1 before finishing.
            if (elapseTime >= playTime) {
                Finish();
            }
        }

        /// <summary>
        /// Example: playTime 2 with 1 second elapsed gives a ratio of 0.5, which a linear curve
        /// returns as 0.5. A playTime of 0 or less never divides, because the curve is then sampled
        /// at 1.
        /// </summary>
        float CalculateInterpolate() {
            float returnDelta = 1.0f;
            elapseTime = Time.time - startTime;

            if (elapseTime < playTime) {
                returnDelta = elapseTime / playTime;
            } else {
                returnDelta = 1.0f;
            }

            return animCurve.curve.Evaluate(returnDelta);
        }


        void UpdateMove(float _interpolate) {
            if (to == null) {
                return;
            }

            // Direction times distance equals moveTo minus moveFrom, so this is an unclamped lerp.
            // From (0,0,0) to (10,0,0) at 0.5 it gives (5,0,0), and curve values above 1 overshoot
            // the target.
            Vector3 deltaVec = moveTo - moveFrom;
            float distance = deltaVec.magnitude;
            deltaVec.Normalize();

            Camera.main.transform.position = moveFrom + (deltaVec * distance * _interpolate);
        }
    }
}
