/*
 * Folds or unfolds a group of buttons by playing their TweenPositions forward or in reverse with
 * staggered delays. Two sprites are swapped to show the current state. SetFold toggles the state
 * and ignores further calls until EndAnimaion is called.
 */
using UnityEngine;

public class ButtonFold : MonoBehaviour 
{
    bool isTouch = true;

    bool isFold;
    bool targetInit;

    public TweenPosition[] hideButton;
    public float delayTime;

    public UISprite nomalSprite;
    public UISprite switchSprite;

    public bool testAni = false;
    
    public void SetFold()
    {
        if (hideButton.Length == 0)
            return;

        if (isTouch == false)
            return;

        if( targetInit == false || testAni == true)
        {
            targetInit = true;
        }

        if(targetInit == false)
        {
            return;
        }

        isFold = !isFold;
        // This is cleared here and set again only by EndAnimaion, so clicks are ignored until that
        // call.
        isTouch = false;
        VisibleSprite(isFold);

        if(isFold == true)
        {
            // Folding staggers from the last button. With 3 buttons and a delayTime of 0.1, button
            // 2 starts at 0, button 1 at 0.1 and button 0 at 0.2. Unfolding in SetDelayTime starts
            // from button 0 instead.
            SetRevDelayTime();
            TweenPlay();
        }
        else
        {
            SetDelayTime();
            RevTweenPlay();
        }
    }

    void VisibleSprite(bool isFold)
    {
        if(nomalSprite)
            nomalSprite.gameObject.SetActive(!isFold);

        if (switchSprite)
            switchSprite.gameObject.SetActive(isFold);
    }

    void SetRevDelayTime()
    {
        for (int i = 0; i < hideButton.Length; i++)
        {
            hideButton[hideButton.Length - 1 - i].delay = delayTime * i;
        }
    }

    void SetDelayTime()
    {
        for (int i = 0; i < hideButton.Length; i++)
        {
            hideButton[i].delay = delayTime * i;
        }   
    }

    void TweenPlay()
    {
        for (int i = 0; i < hideButton.Length; i++)
        {
            hideButton[i].PlayForward();
        }
    }

    void RevTweenPlay()
    {
        for (int i = 0; i < hideButton.Length; i++)
        {
            hideButton[i].PlayReverse();
        }
    }

    public void EndAnimaion()
    {
        isTouch = true;
    }
}
