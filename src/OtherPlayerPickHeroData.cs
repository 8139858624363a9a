/*
 * Holds one hero picked by another player: its key, ID, slot, star rank and level. Set overwrites
 * all five fields, and Reset returns each to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherPlayerPickHeroData
{
	public long		heroKey = 0;
	public int		heroID = 0;
	public int		slotNumber = 0;
	public int 	starRank = 0;
	public int 	level = 0;	
	
	public void Reset()
	{
		heroKey = 0;
		heroID = 0;
		slotNumber = 0;
		starRank = 0;
		level = 0;
	}
	
	public void Set( long _heroKey, int _heroID, int _slotNumber, int _starRank, int _level )
	{
		heroKey = _heroKey;
		heroID = _heroID;
		slotNumber = _slotNumber;
		starRank = _starRank;
		level = _level;
	}
	
	
	
}
