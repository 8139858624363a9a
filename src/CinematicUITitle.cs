/*
 * Shows a chapter title card over a blurred capture of the screen, then releases the PlayMaker
 * action that requested it. The flow runs in a set order. Play fills the labels, starts the
 * fade-in tweens and activates the object. OnFinishTween waits playTime seconds and then calls
 * FsmStateActionFinish, which starts this object's own fade tween. OnFinishDisplayTitle hides the
 * card and calls Finish on the stored action.
 */
using UnityEngine;

public class CinematicUITitle : MonoBehaviour
{
    protected const float blurDepth_ = 9f;              // Blur 깊이

    public UITexture blurTexture;                       // Blur UI 텍스처

    public GameObject title;

    public UILabel chapterLabel;
    public UILabel titleLabel;
    public UILabel sceneLabel;

    private float playTime;

    private HutongGames.PlayMaker.FsmStateAction fsmStateAction;

    /// <summary>
    /// Runs on every activation, so the blur is recaptured each time Play switches the inactive
    /// object on.
    /// </summary>
    void OnEnable()
    {
        if (blurTexture != null)
        {
            blurTexture.mainTexture = ISingletonDontDestroy<BackgroundBlur>.Instance.CreateBlurImage(blurDepth_, null);
        }
    }

    public void Play(HutongGames.PlayMaker.FsmStateAction _fsmStateAction, string _chapter, string _title, string _scene, bool _isEnd, float _playTime)
    {
        fsmStateAction = _fsmStateAction;

        playTime = _playTime;

        chapterLabel.text = Localization.Get(_chapter);
        titleLabel.text = Localization.Get(_title);

        TweenAlpha tweenAlpha = title.GetComponentInChildren<TweenAlpha>();
        TweenAlpha sceneTweenAlpha = sceneLabel.GetComponent<TweenAlpha>();

        // A normal title fades in both the title and the scene label. An ending skips the title
        // fade and shows the "EndScene" text.
        if (_isEnd == false)
        {
            if (tweenAlpha != null && sceneTweenAlpha != null)
            {
                tweenAlpha.enabled = true;
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();

                sceneTweenAlpha.enabled = true;
                // The scene fade copies the title's duration so both labels finish together.
                sceneTweenAlpha.duration = tweenAlpha.duration;
                sceneTweenAlpha.ResetToBeginning();
                sceneTweenAlpha.PlayForward();
            }

            sceneLabel.text = Localization.Get(_scene);
        }
        else
        {
            if (tweenAlpha != null && sceneTweenAlpha != null)
            {
                sceneTweenAlpha.enabled = true;
                sceneTweenAlpha.duration = tweenAlpha.duration;
                sceneTweenAlpha.ResetToBeginning();
                sceneTweenAlpha.PlayForward();
            }

            sceneLabel.text = Localization.Get("EndScene");
        }

        gameObject.SetActive(true);

        if (blurTexture)
        {
            blurTexture.width = (int)(1380f);
            blurTexture.height = (int)(820f);
        }
    }

    public void OnFinishTween()
    {
        // Invoke looks the method up by name, so renaming FsmStateActionFinish silently cancels
        // the delay step.
        Invoke("FsmStateActionFinish", playTime);
    }

    /// <summary>
    /// Despite its name, this does not finish the FSM action; it only starts the fade on this
    /// object. OnFinishDisplayTitle is the step that finishes it.
    /// </summary>
    public void FsmStateActionFinish()
    {
        TweenAlpha tweenAlpha = gameObject.GetComponent<TweenAlpha>();

        if (tweenAlpha != null)
        {
            tweenAlpha.enabled = true;
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }
    }

    public void OnFinishDisplayTitle()
    {
        gameObject.SetActive(false);

        if (fsmStateAction != null)
        {
            fsmStateAction.Finish();
        }
    }
}
