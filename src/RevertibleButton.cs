/*
 * Switches from one page object to another on click and replays a scale tween on the button. With
 * autoCall off, only OnClickEvent switches, and it hides the resource bar first.
 */
using UnityEngine;

public class RevertibleButton : MonoBehaviour
{
	public GameObject currentPage;

	public GameObject nextPage;

	public bool autoCall = true;

	public virtual void OnClick()
	{
		if (autoCall)
		{
			DoClick();
		}
	}

	public void OnClickEvent()
	{
		if (!autoCall)
		{
			ResourceMenu.Instance.OnHide();
			DoClick();
		}
	}

	private void DoClick()
	{
		NGUITools.SetActive(currentPage, false);
		NGUITools.SetActive(nextPage, true);
		TweenScale component = base.gameObject.GetComponent<TweenScale>();
		if (!(component == null))
		{
			component.ResetToBeginning();
			component.PlayForward();
		}
	}
}
