/*
 * Shows localized captions on a timed loop: Update passes elapsed milliseconds to UpdateCaption,
 * which finds the caption whose window holds that time, puts it on the next label in rotation,
 * fades it in and arms that label's reverse controller to fade it out.
 */
using UnityEngine;

public class DownloadCaption : MonoBehaviour
{
	public CaptionData[] _captionData;

	public UILabel[] _captionLabel;

	public TweenAlpha[] _captionAlpha;

	public DownloadCaptionReverseController[] _captionReverse;

	/// <summary>
	/// -1 means no caption is shown yet, so index 0 still counts as a new caption.
	/// </summary>
	private int _currentIndex = -1;

	private float _updateTimer;

	private int _labelIndex;

	private float _timer;

	public void UpdateCaption(int time)
	{
		bool flag = false;
		for (int i = 0; i < _captionData.Length; i++)
		{
			if (_captionData[i].startTime <= time && _captionData[i].endTime > time)
			{
				flag = true;
				if (_currentIndex == i)
				{
					break;
				}
				_currentIndex = i;
				if (_captionData[i].captionText != string.Empty)
				{
					_captionLabel[_labelIndex].text = Localization.Get(_captionData[i].captionText);
				}
				else
				{
					_captionLabel[_labelIndex].text = string.Empty;
				}
				_captionAlpha[_labelIndex].ResetToBeginning();
				_captionAlpha[_labelIndex].PlayForward();
				// The window length in milliseconds becomes seconds: start 1000 and end 3500 fade
				// the label out after 2.5 s.
				_captionReverse[_labelIndex].SetTimer((float)(_captionData[i].endTime - _captionData[i].startTime) * 0.001f);
				_labelIndex++;
				if (_captionLabel.Length <= _labelIndex)
				{
					_labelIndex = 0;
				}
				break;
			}
		}
		// Once the clock passes the last caption's window, it restarts and the sequence loops.
		if (!flag && _currentIndex == _captionData.Length - 1)
		{
			_currentIndex = -1;
			_updateTimer = 0f;
		}
	}

	private void Update()
	{
		UpdateCaption((int)(_updateTimer * 1000f));
		_updateTimer += Time.deltaTime;
	}

	private void OnDisable()
	{
		_currentIndex = -1;
	}
}
