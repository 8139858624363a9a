/*
 * Press-and-hold button that, once the battle is past its start phase, swaps to its pressed image
 * and tells every player and enemy unit's overhead gauge to show effect icons. The icons stay
 * until the pointer is lifted or leaves the button, which restores the default image and hides
 * them again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UIBufDetailButton : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	public Image			defaultImage;
	public Image			pressImage;

	/// <summary>
	/// Guards OnPress so a repeated press does not resend the show call to every unit.
	/// </summary>
	private bool			onPress;
	#region IPointerClickHandler implementation

	public void OnPress()
	{
		if(defaultImage == null || pressImage == null)
		{
			return;
		}
		pressImage.gameObject.SetActive(true);
		defaultImage.gameObject.SetActive(false);

		if(!onPress)
		{
			for (int i=0; i<BattleController.Instance.PlayerTeamUnits.Count; ++i)
			{
                BattleController.Instance.PlayerTeamUnits[i].overheadGauge.ChangeViewFxIcon(true);
			}
			
			for (int i=0; i<BattleController.Instance.EnemyTeamUnits.Count; ++i)
			{
                BattleController.Instance.EnemyTeamUnits[i].overheadGauge.ChangeViewFxIcon(true);
			}
		}
		onPress = true;
	}

	public void OnRelease()
	{
		// Cleared before the image check, so a later press still broadcasts even when the images
		// are missing.
		onPress = false;

		if(defaultImage == null || pressImage == null)
		{
			return;
		}
		defaultImage.gameObject.SetActive(true);
		pressImage.gameObject.SetActive(false);

		for (int i=0; i<BattleController.Instance.PlayerTeamUnits.Count; ++i)
		{
            BattleController.Instance.PlayerTeamUnits[i].overheadGauge.ChangeViewFxIcon(false);
		}
		
		for (int i=0; i<BattleController.Instance.EnemyTeamUnits.Count; ++i)
		{
            BattleController.Instance.EnemyTeamUnits[i].overheadGauge.ChangeViewFxIcon(false);
		}
	}

	#endregion
	public void OnPointerDown (PointerEventData eventData)
	{
		if(BattleController.Phase > BattlePhase.Start)
		{
			OnPress();
		}
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		if(BattleController.Phase > BattlePhase.Start)
		{
			OnRelease();
		}
	}

	/// <summary>
	/// Dragging off the button ends the hold the same way as lifting the pointer.
	/// </summary>
	public void OnPointerExit (PointerEventData eventData)
	{
		if(BattleController.Phase > BattlePhase.Start)
		{
			OnRelease();
		}
	}
}
