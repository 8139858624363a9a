/*
 * Pushes the popup onto LobbyPage's popup stack when enabled, before base setup, and pops it after
 * base teardown when disabled, only while a LobbyPage instance exists.
 */
using UnityEngine;

public class LobbyPopup : BasePopup 
{
    protected override void OnEnable()
    {
        if (LobbyPage.Instance != null)
        {
			LobbyPage.PushPopupWindow(this) ;
        }

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (LobbyPage.Instance != null)
        {
            LobbyPage.PopPopupWindow() ;
        }
    }
}
