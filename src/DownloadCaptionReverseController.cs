/*
 * Counts down a time set by SetTimer, then plays its tween in reverse to fade it out; a time of
 * zero means idle.
 */
using UnityEngine;

public class DownloadCaptionReverseController : MonoBehaviour
{
	public TweenAlpha _tween;

	private float _time;

	public void SetTimer(float time)
	{
		_time = time;
	}

	private void Update()
	{
		if (!(_time == 0f))
		{
			_time -= Time.deltaTime;
			if (_time <= 0f)
			{
				_time = 0f;
				_tween.PlayReverse();
			}
		}
	}
}
