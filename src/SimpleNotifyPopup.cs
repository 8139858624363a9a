/*
 * A directional popup that shows a message in its label when opened and hides on confirm.
 */
using UnityEngine;

public class SimpleNotifyPopup : LobbyDirectnalPopup
{
    public UILabel desc_;

    public void OpenWindow(string msg, DirectionalEnumType.DirectnalPosition directionType)
    {
        currentDirection_ = directionType;
        desc_.text = msg;

        gameObject.SetActive(true);
    }

    public void OnConfirm()
    {
        gameObject.SetActive(false);
    }
}
