/*
 * Submits chat text. Only the component marked as the send box registers itself as Instance in
 * Awake, and on submit it passes the field's text to ChatManager and then clears it.
 */
using UnityEngine;
public class ChattingInputFieldEvent : MonoBehaviour {

	public GameObject _MovingObject;

	public UISprite _Bar;
	public UISprite _Background;
	public bool _SendBox = false;
	public static ChattingInputFieldEvent Instance = null;
	public UIInput _This;

	public bool _isOpenKeyboard;
    
    private string resultText;

	// Use this for initialization
	void Awake()
	{
		if (_SendBox) {
			Instance = GetComponent<ChattingInputFieldEvent>();
			_isOpenKeyboard = false;
		}
	}

	public void OnClick()
	{
		// In client-only mode, clicks and selects return at once.
		if (ClientGlobalDefine.clientOnly)
			return;

		if (Application.platform == RuntimePlatform.Android) {
		}
	}
	public void OnSelect(bool isSelect)
	{
		if (ClientGlobalDefine.clientOnly)
			return;

		if (Application.platform == RuntimePlatform.Android) {
		}
	}


	public void OnSubmit()
	{
		if (!this._SendBox)
		{
			return;
		}
		ChatManager._instance.TextInput(_This.value);
		_This.value = string.Empty;
	}
}
