/*
 * Swaps sprites on paired image slots and tints an optional label while a pointer presses the
 * button, then restores them on release or exit. Pointer down records the event's selected object,
 * and pointer enter reapplies the pressed look only when that object is this button, so dragging
 * out and back in keeps it pressed. Pointer up clears the record; exit restores the look but keeps
 * it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UICommonMenuButton : UIBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler 
{
	public Color					textsPressColor = new Color(1.0f, 0.8901961f, 0.74509805f);
	public Image[] 					changeImages;
	public Sprite[]					normalImages;
	public Sprite[]					pressImages;
	public Text						buttonText;
	
	/// <summary>
	/// Captured in Awake from the label's starting color so that pointer up and exit can restore
	/// it.
	/// </summary>
	private Color					textsNormalColor;
	private GameObject 				pressObj;

	protected override void Awake()
	{
		if (buttonText)
			textsNormalColor = buttonText.color;
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		pressObj = eventData.selectedObject;
		
		// The count comes from pressImages while changeImages is read with the same index, so
		// changeImages needs at least as many slots; empty slots are skipped.
		for(int i = 0; i < pressImages.Length; ++i)
		{
			if (changeImages[i])
				changeImages[i].sprite = pressImages[i];
		}
			
		if (buttonText)
			buttonText.color = textsPressColor;
	}
	
	public void OnPointerEnter(PointerEventData eventData)
	{
		if (pressObj == gameObject)
		{
			for(int i = 0; i < pressImages.Length; ++i)
			{
				if (changeImages[i])
					changeImages[i].sprite = pressImages[i];
			}
				
			if (buttonText)
				buttonText.color = textsPressColor;
		}
	}
		
	public void OnPointerUp(PointerEventData eventData)
	{
		pressObj = null;
		
		// Same pairing as the pressed loop, bounded by normalImages instead.
		for(int i = 0; i < normalImages.Length; ++i)
		{
			if (changeImages[i])
				changeImages[i].sprite = normalImages[i];
		}
			
		if (buttonText)
			buttonText.color = textsNormalColor;
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		for(int i = 0; i < normalImages.Length; ++i)
		{
			if (changeImages[i])
				changeImages[i].sprite = normalImages[i];
		}
			
		if (buttonText)
			buttonText.color = textsNormalColor;
	}
}
