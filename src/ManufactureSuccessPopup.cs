/*
 * Holds a result item sprite and a description label and adds no behaviour to LobbyPopup.
 */
using UnityEngine;

public class ManufactureSuccessPopup : LobbyPopup
{
    public UISprite resultItem;
    public UILabel descLabel;
}
