using UnityEngine;

[System.Serializable]
public class CaptionData
{
	public int startTime;
	public int endTime;
	public string captionText;
}

public class TutorialCaption : MonoBehaviour 
{
	public CaptionData[] _captionData;
	public UILabel _captionLabel;

	public bool _LocalUpdate;
	float _updateTimer = 0f;

	int _currentIndex = -1;
	
	/// <summary>
	/// Time is in milliseconds; a caption shows while startTime &lt;= time &lt; endTime. The first
	/// match wins, and the label is only reset when the index changes.
	/// </summary>
	public void UpdateCaption(int time)
	{ 
		for(int captionIndex = 0; captionIndex < _captionData.Length; captionIndex++)
		{
			if(_captionData[captionIndex].startTime <= time && _captionData[captionIndex].endTime > time)
			{
				if(_currentIndex == captionIndex) return;

				_currentIndex = captionIndex;

				_captionLabel.text = Localization.Get(_captionData[captionIndex].captionText);
				return;
			}
		}

		// Between captions the label is cleared, and a caption reached again is set again.
		_currentIndex = -1;
		_captionLabel.text = string.Empty;
	}

	void Update()
	{
		if(_LocalUpdate)
		{
			// Local mode counts time from enable in milliseconds, e.g. 1.5 s gives 1500.
			UpdateCaption((int)(_updateTimer * 1000));
			_updateTimer += Time.deltaTime;		
		}
	}

	void OnDisable()
	{
		// Forces the caption to be set again, and local mode to count from 0, on the next enable.
		_currentIndex = -1;
		_updateTimer = 0f;
	}
}
