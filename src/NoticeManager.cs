/*
 * Shows a notice label on a persistent object for ShowTime seconds. Calling InitText again cancels
 * the pending hide, replaces the text and restarts the countdown, and Awake publishes the latest
 * instance.
 */
using UnityEngine;

public class NoticeManager : MonoBehaviour {

	static NoticeManager _Instance = null;

	public GameObject NoticeObject;
	public UILabel MyNoticeLabel;
	public UISprite MyNoticeBackground;
	public float ShowTime;

	public static NoticeManager Instance { get { return _Instance; } }

	void Awake()
	{
		DontDestroyOnLoad(this);
		_Instance = this;
	}

	public void InitText(string DescText)
	{
		CancelInvoke ("HideText");
		NoticeObject.SetActive (true);
		MyNoticeLabel.text = DescText;
		Invoke ("HideText", ShowTime);

	}

	void HideText()
	{
		NoticeObject.SetActive (false);
	}
}
