/*
 * A lobby popup that hides itself whenever it is refreshed and leaves enabling and disabling to
 * the base popup.
 */
using UnityEngine;

public class GuideQuestCompletePopup : LobbyPopup
{

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public override void RefreshAll()
    {
        base.RefreshAll();
        this.gameObject.SetActive(false);
    }
}
