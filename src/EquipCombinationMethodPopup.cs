/*
 * Whenever this popup is disabled, it hides parentPopup, if one is set, before running
 * LobbyPopup's own disable logic.
 */
using UnityEngine;

public class EquipCombinationMethodPopup : LobbyPopup
{
    public GameObject parentPopup;

    protected override void OnDisable()
    {
        if (parentPopup != null)
        {
            parentPopup.SetActive(false);
        }
        base.OnDisable();
    }
}
