/*
 * Animates an Image's fill toward a target on a 0–100 percent scale and can first sweep through
 * full loops. The seven-argument SetGaugeInfo turns value/max pairs into percentages, sets the
 * fill and percent text at once, and sets the speed so that one full 0–100 sweep takes _time
 * seconds. While startAnimation is true, Update advances currentValue, wraps it to 0 past 100 as
 * long as loops remain, and then stops at destValue. The four-argument overload stores the raw
 * values without converting them to percentages.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UIGaugeAnimation : MonoBehaviour 
{	
	public Image uiGauge { get; set; }	

	public bool startAnimation { get; set; }
	public float currentValue { get; set; }
	public float destValue { get; set; }
	public float maxValue { get; set; }

	public int loopCount { get; set; }
	public float animationSpeed = 2.0f;

	public Text	percentText;
	public Text	currentValueText;

    private StringBuilder sb = new StringBuilder();

	private void Awake()
	{
		if(uiGauge == null)
		{
			uiGauge = GetComponent<Image>();
			
			if(uiGauge == null)
			{
				return;
			}
		}
	}
		
	public void SetGauge(float _fillAmount)
	{
		if(uiGauge == null)
		{
			uiGauge = GetComponent<Image>();
			
			if(uiGauge == null)
			{
				return;
			}
		}
				
		uiGauge.fillAmount = _fillAmount;
	}
		
	public void SetGaugeInfo(uint _currentValue, uint _destValue, uint _maxValue, float _time = 1.0f)
	{
		if(uiGauge == null)
		{
			uiGauge = GetComponent<Image>();

			if(uiGauge == null)
			{
				return;
			}
		}

		currentValue	= _currentValue;
		destValue		= _destValue;
		maxValue		= _maxValue;

		// Units per second needed to get from current to dest in _time seconds, for example 20 to
		// 80 over 2 seconds gives 30.
		animationSpeed	= (destValue - currentValue) / _time;
	}

	public void SetGaugeInfo(uint _currentValue, uint _currentMaxValue, uint _destValue, uint _destMaxValue, int _loopCount, float _time = 1.0f, bool _directPlay = false)
	{
		if(uiGauge == null)
		{
			uiGauge = GetComponent<Image>();
			
			if(uiGauge == null)
			{
				return;
			}
		}

		// A zero max is treated as an empty gauge, which avoids dividing by zero.
		if(_currentMaxValue == 0)
		{
			SetGauge(0);
			currentValue	= 0;
		}
		else
		{
			SetGauge((float)_currentValue / (float)_currentMaxValue);
			// Example: 30 of 120 gives a fill of 0.25 and a currentValue of 25.
			currentValue	= ((float)_currentValue / (float)_currentMaxValue) * 100.0f;
		}

		SetPercentText((int)currentValue);
		
		if(_destMaxValue == 0)
		{
			destValue		= 0;
		}
		else
		{
			destValue		= ((float)_destValue / (float)_destMaxValue) * 100.0f;
		}
			
		loopCount		= _loopCount;
		// Example: a _time of 0.5 gives 200 per second, so each full loop takes half a second.
		animationSpeed	= 100.0f / _time;

		if(_directPlay)
		{			
			startAnimation	= true;
		}
	}

	public void SetPercentText(int _percentRate)
	{
		if(percentText)
		{
            sb.Remove(0, sb.Length);
			sb.AppendFormat("{0}%", _percentRate);
			percentText.text = sb.ToString();
        }
	}

	public void SetCurrentValue(int _value)
	{
		if(currentValueText)
		{
			currentValueText.text = _value.ToString();
        }
	}


	private void Update()
	{
		if(startAnimation)
		{
			currentValue	+= Time.deltaTime * animationSpeed;
			
			if(loopCount > 0)
			{
				// Any overshoot past 100 is dropped when the value wraps. Example: start at 25
				// with one loop and a dest of 40; the value climbs past 100, wraps to 0 and drops
				// the loop count to 0, then climbs to 40 and stops.
				if(currentValue > 100)
				{	
					currentValue	= 0;
					
					--loopCount;
				}
			}
			else
			{
				if(currentValue > destValue)
				{
					// The final frame is clamped to the exact target, so the text and fill never
					// show more than destValue.
					startAnimation	= false;
					currentValue	= destValue;
				}
			}
				
			float fillAmount = currentValue / 100.0f;

			SetPercentText((int)currentValue);				
			SetCurrentValue((int)currentValue);

			if(uiGauge)
			{
				uiGauge.fillAmount = fillAmount;
			}
		}
	}
}
