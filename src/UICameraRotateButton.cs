/*
 * Camera-rotate button. Pressing swaps its images to the pressed sprites and sets
 * BattleController's rotate flag with a zero input value. Releasing rotates the camera in the
 * direction given by swipeType, restores the normal sprites and clears the flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UICameraRotateButton : UIBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public Image[]					changeImages;

	public Sprite[] 				normalImages;
	public Sprite[]					pressImages;

    public EasyTouch.SwipeType      swipeType = EasyTouch.SwipeType.Left;

	#region IPointerClickHandler implementation
    public void OnPointerDown (PointerEventData eventData)
    {
        BattleUI.Instance.UIClickCheck();

        BattleUI.Instance.ignoreActionInput = false;
        // changeImages is indexed by each sprite array's length, so it must be at least as long as
        // both.
        for (int i = 0; i < pressImages.Length; i++)
        {
			if(changeImages[i])
			{
            changeImages[i].sprite = pressImages[i];
			}
        }

		BattleController.rotateCamera = true;
		BattleController.rotateInputVal = 0.0f;
	}

    public void OnPointerUp (PointerEventData eventData)
    {
        if (swipeType == EasyTouch.SwipeType.Left)
        {
            BattleController.Instance.CameraRotation(false);
        }
        else if (swipeType == EasyTouch.SwipeType.Right)
        {

            BattleController.Instance.CameraRotation(true);
        }
        for (int i = 0; i < normalImages.Length; i++)
        {
			if(changeImages[i])
			{
            changeImages[i].sprite = normalImages[i];
			}
        }

		BattleController.rotateCamera = false;
	}

    #endregion
}
