/*
 * Gives a UIToggle's label the highlight color and an outline while on, and its captured normal
 * color without an effect while off.
 */
using UnityEngine;

public class UIToggleEX : UIToggle
{
	private bool isInitialized = false;
	
	public UILabel buttonLabel = null;
	
	private Color normalLabelColor = Color.white;
	public Color highlightLabelColor = Color.white;
	public Color outlineLabelColor = Color.white;
	
	
	protected override void Start ()
	{
		base.Start();
		
		// Whichever of Start or Set runs first records the normal color, before any highlight is
		// applied. The flag stops the other from recording an already highlighted color as the
		// normal one.
		if(buttonLabel != null && !isInitialized)
			normalLabelColor = buttonLabel.color;
			
		isInitialized = true;
	}
	
	public override void Set (bool state)
	{
		base.Set(state);
		
		//Awake 에서 normarLabelColor 를 얻지 못 하기 때문에 Set 이 호출되는 시점에 다시 얻어본다!
		if(!isInitialized)
		{
			if(buttonLabel != null)
				normalLabelColor = buttonLabel.color;
				
			isInitialized = true;
		}
		
		if(state)
		{
			// 버튼 강조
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
			if (buttonLabel != null) 
			{
				buttonLabel.color = normalLabelColor;
				buttonLabel.effectStyle = UILabel.Effect.None;
			}
		}
	}
}
