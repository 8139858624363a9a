/*
 * Shows a message over a background sprite that fades in, holds, fades out, then hides or starts
 * again. OnMsg stores the timing and toggles the object off and on so that OnEnable runs
 * BlendingReset with the new values. Update then steps blendingState from 0 (fade-in) to 1 (hold)
 * to 2 (fade-out) as blendingRemain counts down.
 */
using UnityEngine;

public class SimpleField : MonoBehaviour 
{

	public enum MessageType
	{
		Log,
		Log_Debug,
		Log_Error,
		Log_Notify,
		Max
	}
	
	public bool blendingLoop = false;
	public float fadeInTime = 0.2f;
	public float fadeOutTime = 0.5f;
	public float blendingTime = 1f;
	private float blendingkeepTime = 0f;
	private float blendingRemain = 0f;
	private int blendingState = 0;
	
	public UILabel msgLabel;
	public UISprite backSprite;
	
	// 초기화
	void Start()
	{

	}
	
	void OnEnable()
	{
		BlendingReset();
	}
	
	public void OnMsg(string msg, MessageType type = MessageType.Log, float blending = 2f, float fadeIn = 0.2f, float fadeOut = 0.5f)
	{
		switch(type)
		{
			// Only Log_Error changes the text color, to red.
			case MessageType.Log:
			msgLabel.color = Color.white;
			break;
			
			case MessageType.Log_Debug:
			msgLabel.color = Color.white;
			break;
			
			case MessageType.Log_Error:
			msgLabel.color = Color.red;
			break;
			
			case MessageType.Log_Notify:
			msgLabel.color = Color.white;
			break;
		}
		
		blendingTime = blending;
		fadeInTime = fadeIn;
		fadeOutTime = fadeOut;
		
		// 액티브 껐다가 다시 키고.. 메시지 갱신 + 블랜딩 리셋
		this.gameObject.SetActive(false);
		// The timing fields are set first because the OnEnable this triggers reads them.
		this.gameObject.SetActive(true);
		msgLabel.text = msg;
		
		if(blending == 0)
		{
			// 블랜딩이 0이면 즉시(다시) 표시
			msgLabel.alpha = 1;
			backSprite.alpha = 1;
		}
	}
	
	private void BlendingReset()
	{	
		if(blendingTime > 0)
		{
			// With OnMsg's defaults of 2, 0.2 and 0.5 seconds, the hold is 1.3 and blendingRemain
			// starts at 2.0.
			blendingkeepTime = blendingTime - fadeInTime - fadeOutTime;
			
			// If the fades exceed the total, the hold time is clamped to zero and both fades
			// still run in full.
			if(blendingkeepTime < 0) {
				blendingkeepTime = 0f;
			}
			blendingRemain = fadeInTime + blendingkeepTime + fadeOutTime;
			
			if(fadeInTime > 0)
			{
				msgLabel.alpha = 0f;
				backSprite.alpha = 0f;
			}
			
			blendingState = 0;
		}
	}

	// 매 프레임마다 호출
	void Update() 
	{
		DoBlending();
	}
	
	// Blending 처리
	private void DoBlending()
	{
		if(blendingRemain > 0)
		{
			blendingRemain -= Time.deltaTime;
			
			if(blendingState == 0)
			{
				// FadeIn 처리
				float state1Time = blendingRemain - blendingkeepTime - fadeOutTime;
				if(state1Time >= 0)
				{
					// In that example, fade-in runs while blendingRemain exceeds 1.8. Each frame
					// moves alpha toward 1 by the fraction 1 - state1Time/fadeInTime.
					float elapseValue = state1Time/fadeInTime;
					float nextAlpha = (1f*(1f-elapseValue) + backSprite.alpha*elapseValue);
					backSprite.alpha = nextAlpha;
					msgLabel.alpha = nextAlpha;
				}
				else
				{
					blendingState = 1;
				}
			}
			else if(blendingState == 1)
			{
				// Keep
				float state1Time = blendingRemain - fadeOutTime;
				if(state1Time < 0)
				{
					blendingState = 2;
				}
			}
			else if(blendingState == 2)
			{
				// FadeOut
				float state2Time = (blendingRemain);
				if(state2Time >= 0)
				{
					// Scales the current alpha by blendingRemain/fadeOutTime, so it falls toward
					// 0. The frame where blendingRemain goes negative takes the else branch
					// instead.
					float elapseValue = state2Time/fadeOutTime;
					float nextAlpha = (0f*(1f-elapseValue) + backSprite.alpha*elapseValue);
					backSprite.alpha = nextAlpha;
					msgLabel.alpha = nextAlpha;
				}
				else
				{

					if(blendingLoop)
					{
						BlendingReset();
					}
					else
					{
						this.gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
