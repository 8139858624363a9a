/*
 * Eases Time.timeScale from one value to another along a curve after a delay, and sets the
 * starting alpha of its CanvasGroup or CanvasRenderer on enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeScaleContollerComponent : MonoBehaviour
{
	private CanvasGroup _currentCanvasGroup;	
	private CanvasRenderer _currentCanvasRenderer;
	[RangeAttribute(0f, 1f)]
	public float from = 1f;
	[RangeAttribute(0f, 1f)]
	public float to = 1f;
	
	public float delay;
	public float duration = 1f;

	private float _currentTimer;

	public AnimationCurve animationCurve	= new AnimationCurve( new Keyframe( 0, 0, 0, 1 ), new Keyframe( 1, 1, 1, 0 ) );

	private bool _reversePlay = false;


	public bool IsReversePlay()
	{
		return _reversePlay;
	}
	
	void Awake() 
	{
		_currentCanvasGroup = GetComponent<CanvasGroup>();
		// A CanvasGroup is preferred; the renderer is looked up only when there is none.
		if(_currentCanvasGroup == null)
		{
			_currentCanvasRenderer = GetComponent<CanvasRenderer>();
		}
	}

	void OnEnable()
	{
		if (_currentCanvasGroup != null)
		{
			_currentCanvasGroup.alpha = animationCurve.Evaluate(from);
		}
		else if (_currentCanvasRenderer != null)
		{
			_currentCanvasRenderer.SetAlpha(from);
		}
	}

	void Start ()
	{
		_currentTimer = 0.0f;
		
		if (_currentCanvasGroup != null)
		{
			_currentCanvasGroup.alpha = animationCurve.Evaluate(from);
		}
		else if (_currentCanvasRenderer != null)
		{
			_currentCanvasRenderer.SetAlpha(from);
		}
	}
	
	void Update()
	{
		if(_currentTimer < (delay + duration))
		{
			_currentTimer += Time.deltaTime;

			if((_currentTimer - delay) != 0.0f)
			{
				// With delay 0.5 and duration 1, a timer of 1.25 gives progress 0.75, or 0.25 when
				// reversed; before the delay passes, a forward run leaves timeScale alone because
				// the progress is negative.
				float curTime =(_currentTimer - delay);
				float rateTime = curTime / duration;
				if( rateTime > 1f )
				{
					rateTime = 1f;
				}
				if(_reversePlay)
              		rateTime = 1f - rateTime;

				if( rateTime >= 0f )
				{
					float AnimTImeScale = Mathf.Lerp(from, to, animationCurve.Evaluate(rateTime) );

		    		Time.timeScale = AnimTImeScale;
				}

			}
		}
	}

	public void ReversePlay(bool flag)
	{
		_reversePlay = flag;
		// Restarts the timer, so the ease replays from the start, delay included, in the chosen
		// direction.
		_currentTimer = 0.0f;
	}
}
