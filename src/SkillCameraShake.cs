/*
 * Defines a serializable camera-shake setting and a player that applies it as a smooth random
 * offset. Play converts frames to seconds, records the start time and picks the first random
 * point. Each LateUpdate measures elapsed time against the duration. Within every period of
 * playTime / shakeCount seconds it eases from the previous random point to the next one. It scales
 * the result by the frequency curve and lays it along the main camera's axes. The offset goes to
 * this component's own transform, which returns to zero when the duration ends.
 */
using UnityEngine;

[System.Serializable]
public class CameraShake
{
    public enum ShakeAxis
    {
        X = 0,
        Y,
        Z,
        XY,
        XYZ
    }

    /// <summary>
    /// Per-axis strength curves, read only by UpdateShake.
    /// </summary>
    public AnimationCurve x = AnimationCurve.EaseInOut(0, 0, 1, 0.05f);
    public AnimationCurve y = AnimationCurve.EaseInOut(0, 0, 1, 0.05f);
    public AnimationCurve z = AnimationCurve.EaseInOut(0, 0, 1, 0.05f);

    [Tooltip("진동 수 Curve")]
    public AnimationCurve frequency = AnimationCurve.EaseInOut(0, 0, 1, 0.05f);     // 진동 수

    [Tooltip("진폭")]
    public float amplitude = 1f;
    public bool duplicateFromX = false;
    
    [Tooltip("카메라 Shaking이 Play되는 프레임 수(1초 = 30프레임)")]
    public float playFrameCount = 5;

    public ShakeAxis shakeAxis;

    [HideInInspector]
    public float playTime;

    /// <summary>
    /// Number of random points over the duration, e.g. playTime 1 s with shakeCount 4 picks a new
    /// point every 0.25 s.
    /// </summary>
    public int shakeCount = 1;

    /// <summary>
    /// Converts frames to seconds at 30 per second, with 0 replaced by 30; the default 5 frames
    /// last about 0.167 s.
    /// </summary>
    public void RefreshFrameToTime()
    {
        if (playFrameCount == 0)
            playFrameCount = 30.0f;

        playTime = playFrameCount / 30f;
    }
}

public class CameraShakePlayer : MonoBehaviour
{
    CameraShake cameraShake;
    float startTime;
    float currentTime;
    bool isPlay = false;
    int counter = 0;
    float timeRate;
    Vector3 shakeVector = Vector3.zero;
    Vector3 originalPos = Vector3.zero;
    float frequencyInterpolate = 1;
    Vector3 startPos;
    Vector3 currPos;
    Vector3 currRandomPos;
    float currTime;
    float shakeTime;
    int shakeFrameCount;

    public void Play(CameraShake _cameraShake)
    {
        cameraShake = _cameraShake;
        cameraShake.RefreshFrameToTime();

        currentTime = 0f;
        startTime = Time.time;
        isPlay = true;
        counter = 0;

        originalPos = Camera.main.transform.localPosition;
        timeRate = CalculateTimeRate();

        startPos = currPos = Vector3.zero;
        UpdateRandom(out currRandomPos);
        currTime = 0.0f;
        shakeTime = cameraShake.playTime / cameraShake.shakeCount;
    }

    /// <summary>
    /// True only after a started shake has run its full duration.
    /// </summary>
    public bool IsEnd()
    {
        if (!isPlay && timeRate >= 1.0f)
            return true;
        return false;
    }

    /// <summary>
    /// Each axis named by shakeAxis gets a value in [-amplitude, amplitude]; the other axes stay 0.
    /// </summary>
    void UpdateRandom(out Vector3 v)
    {
        v = Vector3.zero;

        switch (cameraShake.shakeAxis)
        {
            case CameraShake.ShakeAxis.X:
                v.x = Random.Range(-cameraShake.amplitude, cameraShake.amplitude);
                break;
            case CameraShake.ShakeAxis.Y:
                v.y = Random.Range(-cameraShake.amplitude, cameraShake.amplitude);
                break;
            case CameraShake.ShakeAxis.Z:
                v.z = Random.Range(-cameraShake.amplitude, cameraShake.amplitude);
                break;
            case CameraShake.ShakeAxis.XY:
                v.x = Random.Range(-cameraShake.amplitude, cameraShake.amplitude);
                v.y = Random.Range(-cameraShake.amplitude, cameraShake.amplitude);
                break;
            case CameraShake.ShakeAxis.XYZ:
                v.x = Random.Range(-cameraShake.amplitude, cameraShake.amplitude);
                v.y = Random.Range(-cameraShake.amplitude, cameraShake.amplitude);
                v.z = Random.Range(-cameraShake.amplitude, cameraShake.amplitude);
                break;
        }
    }

    void LateUpdate()
    {
        if (isPlay == false)
            return;

        timeRate = CalculateTimeRate();

        if (timeRate >= 1)
        {
            isPlay = false;
            transform.localPosition = Vector3.zero;
        }
        else
        {
            frequencyInterpolate = cameraShake.frequency.Evaluate(timeRate);
            shakeFrameCount++;
            float shakeFrameCountMax = 1f / frequencyInterpolate;

            if (shakeFrameCount >= shakeFrameCountMax)
            {
                shakeFrameCount = 0;
            }

            currTime += Time.deltaTime;

            // The previous point becomes the start, and % keeps the leftover time so a long frame
            // does not lose the phase.
            if (currTime > shakeTime)
            {
                startPos = currRandomPos;
                UpdateRandom(out currRandomPos);

                currTime %= shakeTime;
            }

            float t = currTime / shakeTime;
            UpdateShake2(t, timeRate);
        }
    }

    /// <summary>
    /// Elapsed Time.time since Play divided by playTime, held at 1 once the duration is reached.
    /// </summary>
    float CalculateTimeRate()
    {
        float delta = 1.0f;
        currentTime = Time.time - startTime;
        if (currentTime < cameraShake.playTime)
        {
            delta = currentTime / cameraShake.playTime;
        }

        return delta;
    }

    /// <summary>
    /// Picks random values within ±curve(timeRate) per axis, scales them by amplitude, and
    /// translates the main camera in its local space, so movement builds up frame to frame.
    /// </summary>
    void UpdateShake(float _timeRate)
    {
        shakeVector.x = Random.Range(-cameraShake.x.Evaluate(_timeRate), cameraShake.x.Evaluate(_timeRate));
        shakeVector.y = Random.Range(-cameraShake.y.Evaluate(_timeRate), cameraShake.y.Evaluate(_timeRate));
        shakeVector.z = Random.Range(-cameraShake.z.Evaluate(_timeRate), cameraShake.z.Evaluate(_timeRate));

        Camera.main.transform.Translate(Vector3.right * shakeVector.x * cameraShake.amplitude);
        Camera.main.transform.Translate(Vector3.up * shakeVector.y * cameraShake.amplitude);
        Camera.main.transform.Translate(Vector3.forward * shakeVector.z * cameraShake.amplitude);
        
        counter++;
    }

    /// <summary>
    /// SmoothStep eases between the two random points by f in 0..1, and the frequency curve at the
    /// overall progress scales the result.
    /// </summary>
    void UpdateShake2(float f, float _timeRate)
    {
        Vector3 v = Vector3.zero;
        v.x = Mathf.SmoothStep (startPos.x, currRandomPos.x, f);
		v.y = Mathf.SmoothStep (startPos.y, currRandomPos.y, f);
		v.z = Mathf.SmoothStep (startPos.z, currRandomPos.z, f);

		Vector3 right = Camera.main.transform.right;
		Vector3 up = Camera.main.transform.up;
		Vector3 forward = Camera.main.transform.forward;

        float amp = cameraShake.frequency.Evaluate(_timeRate);

        right *= v.x * amp;
        up *= v.y * amp; 
        forward *= v.z * amp;

		transform.localPosition = right + up + forward;

		counter++;
    }
}
