/*
 * DeckSlot subclass that adds nothing, so its RefreshDeck stays the empty base version.
 */
using UnityEngine;

public class PlayerDeckSlot : DeckSlot
{
}
