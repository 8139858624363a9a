/*
 * Shows a hero's level and star rank from its server stats, and keeps a checked state through a
 * cover sprite whose active flag is the checked value.
 */
using UnityEngine;

public class HeroSlot_BattleReady : BaseHeroSlot
{
	public UISprite checkedCover;
	
	public void OnDisplay(int heroUniqueKey)
    {
        uniqueKey = heroUniqueKey;

        ServerStat serverStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat((long)uniqueKey);
        // An unknown key still updates uniqueKey but leaves the shown level and stars as they
        // were.
        if (serverStat == null)
            return;

        if (unitLevel)
            unitLevel.gameObject.SetActive(true);
		
		SetLevel(serverStat.level, serverStat.maxLevel, true);

        ShowStarRank(serverStat);
    }
	
	public void SetChecked(bool activeValue)
	{
		if(checkedCover != null)
		{
			checkedCover.gameObject.SetActive(activeValue);
		}
	}
	
	public bool GetChecked()
	{
		if(checkedCover != null)
		{
			return checkedCover.gameObject.activeSelf;
		}
		else
		{
			// Without a cover sprite the slot can never report itself as checked.
			return false;
		}
	}
}
