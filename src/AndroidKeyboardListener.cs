using UnityEngine;

/// <summary>
/// Forwards keyboard text to the chat input set through SetInput; the On handlers need it to be set
/// first.
/// </summary>
public class AndroidKeyboardListener : MonoBehaviour
{
    //받아올 인풋창
    private ChatUIInputEx MyInput;

    //채팅창 전송창 구분하려고
    private bool _SendBoxCheck; 

    //Instance
    private static AndroidKeyboardListener _Instance;
    public static AndroidKeyboardListener Instance
    {
        get
        {
            return _Instance;
        }
    }

    void Awake()
    {
        // The last instance to wake replaces any earlier one.
        _Instance = this;
    }

    public void SetInput(ref ChatUIInputEx GetInput, bool isSendBox)
    {
        MyInput = GetInput;
        _SendBoxCheck = isSendBox;
    }

    //지금 칠때마다 갱신이 되므로 최신 갱신을 통한 구동 가능
    private void OnTextChanged(string GetNowInputText)
    {
        MyInput.value = GetNowInputText;
    }

    //완료버튼을 눌렀을때
    private void OnInputComplete(string GetInputEndText)
    {
        MyInput.value = GetInputEndText;

        //만약 닫는대 Send 버튼이 아닌
        //리턴키라면 전송해준다.
        if (_SendBoxCheck == true)
        {
            // Sends on completion only when the input is the send box, then empties the field.
            ChatManager._instance.TextInput(GetInputEndText);
            MyInput.value = "";
        }
    }

    //안드로이드 뒤로가기 버튼을 눌렀을때
    private void OnInputCanceled(string AbortText)
    {
        MyInput.value = AbortText;
    }
}
