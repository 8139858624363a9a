/*
 * Shows the player's most-picked arena heroes in fixed slots, filled from the hero pick statistics
 * that ArenaManager holds. On enable it sends a statistics request, or in client-only mode redraws
 * at once from whatever ArenaManager returns. RefreshAll walks the slot arrays in step with the
 * list, so heroFace, attribute, nameLabel, nickNameLabel, recordLabel and winRateLabel each need
 * at least slot.Length entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaFavoriteHeroPopup : LobbyPopup 
{
    /// <summary>
    /// Set in Awake to the most recently woken instance, giving other code a static handle to the
    /// popup.
    /// </summary>
    public static ArenaFavoriteHeroPopup Instance;

	public GameObject noDataState;

    public GameObject favoriteHeroSlotPrefab;
    public UIGrid heroGrid;

	public GameObject[] slot;

	public UITexture[] heroFace;
	public UISprite[] attribute;

	public UILabel[] nickNameLabel;
	public UILabel[] nameLabel;
	public UILabel[] winRateLabel;

	#region Record
	public UILabel[] recordLabel;
	#endregion Record



	void Awake()
    {
        Instance = this;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (!ClientGlobalDefine.clientOnly)
        {
            ArenaManager.SendHeroPickStaticsReq();
        }
        else
        {
            RefreshAll();
        }
        
    }

    /// <summary>
    /// Places one slot prefab under each non-null grid child, names it by index, and hides the
    /// child's own sprite so only the new icon shows.
    /// </summary>
    void Initialize()
    {
        for (int i = 0; i < heroGrid.GetChildList().Count; i++)
        {
            if (heroGrid.GetChild(i) == null)
            {
                continue;
            }

            GameObject go = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(favoriteHeroSlotPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
            go.name = "HeroIcon_" + i;

            go.transform.parent = heroGrid.GetChild(i).transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;

            UISprite tSprite = heroGrid.GetChild(i).GetComponent<UISprite>();
            if(tSprite != null)
            {
                tSprite.enabled = false;
            }
        }
    }

    public override void RefreshAll()
    {
        base.RefreshAll();

		List<PickStatics> list = ArenaManager.GetHeroPickStatics();
		if(list.Count == 0)
		{
			noDataState.SetActive(true);
			return;
		}

		noDataState.SetActive(false);

		for (int i = 0; i < slot.Length; i++)
		{
			// Slots past the end of the list, or whose entry has hero ID 0, are hidden rather than
			// cleared.
			if (i >= list.Count ||  list[i].heroID == 0)
			{
				slot[i].SetActive(false);
			}
            else
            {
                int iHeroID = list[i].heroID;

                int win = list[i].win;
                // Losses are the picks that were not wins, so 7 picks with 4 wins give 3 losses.
                int lose = (list[i].pickCount - list[i].win);
                float fWinRate = GetWinsRate(list[i].win, list[i].pickCount);
				
				//Hero               
				ClientGameDefine.GetHeroIcon(iHeroID, heroFace[i], null);
				
				ClientGameDefine.GetUnitAttributeSprite(iHeroID, attribute[i], "Lobby_attribute_large_0");

				string name = ClientTableDataBaseDefine.Hero.GetStringColumn(iHeroID, FieldHero.FIELD.NAME, false);
				nameLabel[i].text = Localization.Get(name);

				ClientGameDefine.GetUnitTitle(iHeroID, name, nickNameLabel[i]);

				recordLabel[i].text = string.Format(Localization.Get("BattleRecord"), win.ToString(), lose.ToString());

				// F0 rounds to a whole percent, so 57.14 shows as 57%.
				winRateLabel[i].text = string.Format("{0:F0}%", fWinRate);

				slot[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns wins as a percentage of picks, so 4 of 7 gives about 57.14; a zero total makes the
    /// float division yield NaN or infinity instead of throwing.
    /// </summary>
    float GetWinsRate(int _win, int _total)
    {
        return ((float)_win / (float)_total) * 100.0f;
    }
}
