/*
 * Extends NGUI's UIInput for chat. Clicking clears the text and, on Android, sends input through a
 * native call and a keyboard listener, and select and press always pass false to the base.
 */
using UnityEngine;

//키보드 값 받아오는 Input. UI로 입력 받아서 보내줍니다.
public class ChatUIInputEx : UIInput {

    [SerializeField] public bool SendBox;

    private void OnClick()
    {
        value = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            ChatUIInputEx tempInput = GetComponent<ChatUIInputEx>();
            ISingletonDontDestroy<GlobalChattingManager>.Instance.GetJC().CallStatic("CK", "");
            // The second argument is false only for the object named WhisperTargetInput.
            AndroidKeyboardListener.Instance.SetInput( ref tempInput, gameObject.name.Equals("WhisperTargetInput") ? false : true);
        }
    }

    protected override void OnSelect(bool isSelected)
    {
        base.OnSelect(false);
    }

    protected override void OnPress(bool isPressed)
    {
        base.OnPress(false);
    }

}
