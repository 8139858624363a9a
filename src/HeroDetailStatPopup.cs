/*
 * Fills a stat popup from an equipment page's hero stats and shows it, and OnConfirm hides it
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroDetailStatPopup : LobbyPopup
{	
	public UIGrid heroStatVal_;
	
	public void OpenWindow(EquipManagerPage page)
	{
        RefreshStat(page);
		gameObject.SetActive(true);
	}

	void RefreshStat(EquipManagerPage page)
	{		
        List<Transform> childs = heroStatVal_.GetChildList();
        if (childs == null || childs.Count == 0) return;

        // Each row's HeroStatEnumType indexes the page's stat array. Values are truncated to int
        // and formatted with group separators, so 12345.8 becomes "12,345" under a culture that
        // uses commas.
        float[] fHeroStatus = page.GetHeroStatus();
        int Val = 0;
        for (int i = 0; i < childs.Count; ++i)
        {
            Transform child = childs[i];
            if (child == null) continue;

            UILabel valText = child.gameObject.GetComponent<UILabel>();
            HeroStatEnumType type = child.gameObject.GetComponent<HeroStatEnumType>();

            Val = (int)fHeroStatus[(int)type.type_];
            valText.text = string.Format("{0:n0}", Val);
        }
	}

	public void OnConfirm()
	{
        gameObject.SetActive(false);
	}
}
