/*
 * A LobbyPopup subclass that adds no members of its own.
 */
using UnityEngine;

public class EquipCombinationPopup : LobbyPopup 
{    
}
