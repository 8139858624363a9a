using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [Tooltip("카메라 Zoom")]
    [ActionCategory(ActionCategory.Camera)]
    public class CinematicCameraZoom : FsmStateAction
    {
        [RequiredField]
        public FsmAnimationCurve animCurve;
        public float zoom = 1.0f;
        public float playTime = 1.0f;

        float prevZoom;
        float deltaZoom;
        float elapseTime;
        float startTime;

        public override void OnEnter()
        {
            elapseTime = 0.0f;
            startTime = Time.time;

            // Entry size and gap are stored once, e.g. size 5 and zoom 3 give deltaZoom 2, so the
            // size at curve value 0.5 is 4.
            deltaZoom = Camera.main.orthographicSize - zoom;
            prevZoom = Camera.main.orthographicSize;
        }

        public override void OnLateUpdate()
        {
            // Game time is zero only on the first frame, and then the zoom is skipped for that
            // frame.
            if (Time.time == 0.0f)
            {
                return;
            }

            float interpolate = CalculateInterpolate();
            UpdateZoom(interpolate);
            if (elapseTime >= playTime)
            {
                Finish();
            }
        }

        float CalculateInterpolate()
        {
            float returnDelta = 1.0f;
            elapseTime = Time.time - startTime;

            // The ratio is clamped to 1, so the curve is sampled only over 0..1 and the action ends
            // once playTime has passed.
            if (elapseTime < playTime)
            {
                returnDelta = elapseTime / playTime;
            }
            else
            {
                returnDelta = 1.0f;
            }

            return animCurve.curve.Evaluate(returnDelta);
        }

        void UpdateZoom(float _interpolate)
        {
            Camera.main.orthographicSize = prevZoom - (deltaZoom * _interpolate);
        }
    }
}
