/*
 * Opens and closes a panel with a set of UITweeners. OnOpen activates the object and restarts
 * every tweener from its beginning. StopTween disables them and snaps this transform to each
 * tween's end value.
 */
using UnityEngine;

public class TweenManager : MonoBehaviour
{
	public UITweener[]		tweener;

	public virtual void OnOpen()
	{
		gameObject.SetActive(true);
        OnTweenAnimation();
	}

	public virtual void OnClose()
	{
		gameObject.SetActive(false);
	}

	public void StopTween()
	{
		for(int i = 0; i < tweener.Length; i++)
		{
			tweener[i].enabled = false;

			string tweenType = tweener[i].GetType().FullName;
			// Only TweenScale, TweenPosition and TweenAlpha are snapped, matched by exact full
			// type name; alpha applies only when a UISprite is on this object.
			if(tweenType == "TweenScale")
			{
				transform.localScale = ((TweenScale)tweener[i]).to;
			}
			else if(tweenType == "TweenPosition")
			{
				if (((TweenPosition)tweener[i]).worldSpace)
				{
					transform.position = ((TweenPosition)tweener[i]).to;
				}
				else
				{
					transform.localPosition = ((TweenPosition)tweener[i]).to;
				}
			}
			else if(tweenType == "TweenAlpha")
			{
				UISprite	sprite = transform.GetComponent<UISprite>();
				if(sprite)
				{
					sprite.alpha = ((TweenAlpha)tweener[i]).to;
				}
			}
				
		}
	}

    public void TweenEnable(bool enable)
    {
        for (int i = 0; i < tweener.Length; ++i )
        {
            tweener[i].enabled = enable;
        }
    }


	public void OnTweenAnimation()
	{
		for(int i = 0; i < tweener.Length; i++)
		{
			tweener[i].enabled = true;
			tweener[i].ResetToBeginning();
			tweener[i].PlayForward();
		}
	}
}
