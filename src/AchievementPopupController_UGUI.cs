/*
 * Slides a popup in, waits 3 seconds, then slides it out. The CanvasGroup alpha is driven from the
 * z component of whichever position tween is current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementPopupController_UGUI : MonoBehaviour
{
	const float WaitTime = 3f;
	public TweenPosition _StartTween;
	public TweenPosition _EndTween;
	public CanvasGroup _MyGroup;

    public byte _isAlpha;
	
	public void ShowAchievementUI()
	{
		_StartTween.ResetToBeginning();
		_StartTween.PlayForward();
		
		_StartTween.eventReceiver	= gameObject;
		_StartTween.callWhenFinished	= "OnComplete";


        // 1 means alpha follows the start tween. EndReady sets it to 0 so alpha follows the end
        // tween.
        _isAlpha = 1;
	}
	
	void OnComplete()
	{
		// Stops any earlier timer so that only one countdown to EndReady runs.
		StopAllCoroutines();
		StartCoroutine("Timer");
	}
	
	IEnumerator Timer()
	{
		yield return new WaitForSeconds(WaitTime);
		EndReady();
	}
    void FixedUpdate()
    {

        if (_isAlpha == 1)
        {
            _MyGroup.alpha = _StartTween.value.z;

        }
        else
        {
            _MyGroup.alpha = _EndTween.value.z;
        }

    }
	
	
	void EndReady()
	{
		_EndTween.ResetToBeginning();
		_EndTween.PlayForward();
		
		_EndTween.eventReceiver	= gameObject;
		_EndTween.callWhenFinished	= "OnEnd";

        _isAlpha = 0;
	}
	
	void OnEnd()
	{
		// Unlike the NGUI popup, this one does not deactivate its own object here.
		ISingletonDontDestroy<AchievementPopupManager>.Instance.AnimEnd();
	}
}
