/*
 * A directional popup that opens at a given transform's world position with the given direction
 * and hides on confirm.
 */
using UnityEngine;

public class MainEquipAttributeinfoPopup : LobbyDirectnalPopup
{
    public Transform position_;
 
    public void OpenWindow(Transform pos, DirectionalEnumType.DirectnalPosition directionType)
    {
        currentDirection_ = directionType;
        gameObject.transform.position = pos.position;

        gameObject.SetActive(true);
    }

    public void OnConfirm()
    {
        gameObject.SetActive(false);
    }
}
