/*
 * Shows the latest chat line with its sender, coloured for a channel message or a whisper, and
 * hides it once _hideTimeSecond passes with no new message. SetText records the time and activates
 * the parent, and Update checks that time every frame.
 */
using UnityEngine;

public class MiniChatWindow : MonoBehaviour
{
    public GameObject _ChatUIParent;
    public UILabel _text;
    public UILabel _userName;

    public Color _ChannelChatColor;
    public Color _WhisperColor;

    public float _hideTimeSecond;

    float _lastMessageTime = 0f;

    void Update()
    {
        // Example: with a hide time of 5 and a last message at 10 seconds, the window hides on the
        // first frame after 15.
        if (Time.time - _lastMessageTime > _hideTimeSecond && _ChatUIParent.activeSelf == true)
        {
            _ChatUIParent.SetActive(false);
        }
    }

    public void SetChannelText(string username, string text)
    {
        SetText(username, text);

        // The colour is set after SetText, so it applies to the text just shown.
        _text.color = _ChannelChatColor;
    }

    public void SetWhisperText(string username, string text)
    {
        SetText(username, text);
        _text.color = _WhisperColor;
    }

    public void Hide()
    {
        if (_ChatUIParent.activeSelf == true)
            _ChatUIParent.SetActive(false);
    }

    void SetText(string username, string text)
    {
        _lastMessageTime = Time.time;

        _userName.text = username;
        _text.text = text;

        if (_ChatUIParent.activeSelf == false)
            _ChatUIParent.SetActive(true);
    }

    public void OnPopupUserInfo()
    {
        // Opens a default confirm dialog with fixed text, not with data about the sender.
        Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "SAMPLE" , "USER INFO");
    }
}
