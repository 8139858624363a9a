/*
 * Restyles a UIButton on state changes. After the base SetState, Pressed shows highlightIcon and
 * an outlined label in highlightLabelColor, Normal restores normalIcon and the label color read in
 * Awake, and other states change nothing.
 */
using UnityEngine;

public class UIButtonEX : UIButton
{
	public UILabel buttonLabel = null;
	public UISprite normalIcon = null;
	public UISprite highlightIcon = null;
	
	private Color normalLabelColor = Color.white;
	public Color highlightLabelColor = Color.white;
	public Color outlineLabelColor = Color.white;
	
	void Awake()
	{
		// Read once here so that the normal look can undo highlightLabelColor.
		if(buttonLabel != null)
			normalLabelColor = buttonLabel.color;
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	public override void SetState (UIButtonColor.State state, bool instant)
	{
		base.SetState(state, instant);
		
		if(state == UIButtonColor.State.Normal) 
		{
			SetHighlight(false);
		}
		else if(state == UIButtonColor.State.Pressed)
		{
			SetHighlight(true);
		}
	}

	private void SetHighlight(bool _highlight)
	{		
		if(_highlight)
		{
			// 버튼 강조
			if (normalIcon != null) normalIcon.gameObject.SetActive(false);
			if (highlightIcon != null) highlightIcon.gameObject.SetActive(true);
			if (buttonLabel != null) 
			{
				buttonLabel.color = highlightLabelColor;
				buttonLabel.effectStyle = UILabel.Effect.Outline;
				buttonLabel.effectColor = outlineLabelColor;
			}
		}
		else
		{
			// 보통
			if (normalIcon != null) normalIcon.gameObject.SetActive(true);
			if (highlightIcon != null) highlightIcon.gameObject.SetActive(false);
			if (buttonLabel != null) 
			{
				buttonLabel.color = normalLabelColor;
				// Setting None also removes any effect the label had before its first highlight.
				buttonLabel.effectStyle = UILabel.Effect.None;
			}
		}
	}
}
