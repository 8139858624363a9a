/*
 * A lobby popup holding a hero icon, a time label and a start label.
 */
using UnityEngine;

public class ResearchStartPopup : LobbyPopup
{
    public HeroSlot heroIcon;
    public UILabel timeLabel;

    public UILabel researchStartLabel;
}
