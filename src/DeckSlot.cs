/*
 * Base deck slot holding a server deck type; RefreshDeck does nothing unless it is overridden.
 */
using UnityEngine;

public class DeckSlot : MonoBehaviour 
{
	public EN_SERVER_COMMON.__DECK__ deckType;

    public virtual void RefreshDeck(int _addedHeroID=0)
    {
    
    }
}
