/*
 * Shows a message at full opacity for showDuration seconds, then fades the CanvasGroup out over
 * hideDuration seconds and deactivates the object. It uses unscaled time, so pause and game speed
 * don't affect it, and each Show call restarts the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINotifyMsgWindow : MonoBehaviour 
{
	private float			durationTimer;
	public float			showDuration    = 3.0f;
	public float			hideDuration    = 1.0f;
	
	private CanvasGroup		canvasGroup;
	private Text			content;
	
	public void Show(string _msg)
	{
		gameObject.SetActive(true);
	
		if(canvasGroup == null)
		{
			canvasGroup = GetComponent<CanvasGroup>();
		}
		
		if(content == null)
		{
			content = GetComponentInChildren<Text>(true);
		}
		
		durationTimer = 0.0f;
			
		if(canvasGroup)
		{
			canvasGroup.alpha = 1.0f;
        }

        if (content)
        {
            content.text = _msg;
        }
	}

	private void Update()
	{
		if(canvasGroup == null)
		{
			return;
		}
		
		durationTimer += Time.unscaledDeltaTime;

		if(durationTimer > showDuration)
		{	
			// Example: with show 3 and hide 1, a timer of 3.5 gives an alpha of 0.5.
			float alphaRate = Mathf.Min((durationTimer - showDuration) / hideDuration, 1.0f); 

			canvasGroup.alpha = 1.0f - alphaRate;
			
			if(canvasGroup.alpha <= 0)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
