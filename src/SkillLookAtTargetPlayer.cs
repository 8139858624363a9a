/*
 * Blends a CharacterLookAt toward a target over a set time. PlayAnimation assigns the target and
 * links it. Update then samples the curve by elapsed time over LookAtAnimation.time, and at the
 * end drops the weight to 0 and reverts the link.
 */
using UnityEngine;

[System.Serializable]
public class LookAtAnimation
{
    public float time;
    public AnimationCurve	aniCurve;
}

public class SkillLookAtTargetPlayer : MonoBehaviour{

    private LookAtAnimation lookAtAnimation;
    private float currTime;
    private bool isPlaying;
    CharacterLookAt charLookAt;

    public void PlayAnimation(CharacterLookAt _cla, LookAtAnimation _laa, Transform _target)
    {
        charLookAt = _cla;
        lookAtAnimation = _laa;

        currTime = 0f;
        isPlaying = true;

        // Playback stays off if either argument is null, but a non-null look-at still gets its
        // target and ChangeLink.
        if (charLookAt == null || lookAtAnimation == null)
        {
            isPlaying = false;
        }

        if (charLookAt != null)
        {
            charLookAt.target = _target;
            charLookAt.ChangeLink();
        }
    }

    void Update()
    {
        if (isPlaying)
        {
            currTime += Time.deltaTime;

            // With time 2 and currTime 1, t is 0.5 and the curve is sampled at its middle.
            float t = Mathf.Clamp01(currTime / lookAtAnimation.time);
            float interpolation = lookAtAnimation.aniCurve.Evaluate(t);

            // On the last frame the weight is forced to 0 before it is applied, so the look-at
            // ends released whatever the curve's end value is.
            if (currTime > lookAtAnimation.time)
            {
                isPlaying = false;
                interpolation = 0f;
                charLookAt.RevertLink();
            }

            charLookAt.SetInterpolate(interpolation);
        }
    }
}
