/*
 * Hides the popup when OnConfirm is called. Its OnDisable then also hides parentPopup, if one is
 * set, after the base logic runs.
 */
using UnityEngine;

public class EquipAcquirePopup : LobbyPopup
{
    public GameObject parentPopup;

    public void OnConfirm()
    {
        gameObject.SetActive(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (parentPopup != null)
        {
            parentPopup.SetActive(false);
        }
    }
}
