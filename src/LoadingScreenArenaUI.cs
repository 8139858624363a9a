/*
 * Runs the arena loading screen, which shows both sides of a match. Awake instantiates one hero
 * icon under each child slot of the two hero grids. Display resets both loading gauges, colours
 * each side by team and fills the slots from the two arena decks. Each gauge update also redraws
 * both hero lists, so names, scores and icons refresh whenever either side's progress changes. The
 * opponent's last reported percent is kept in a field that callers read through
 * isOtherPlayerLoadingValue.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingScreenArenaUI : MonoBehaviour
{
    public UIGrid playerHeroGrid = null;
    public UILabel playerRank = null;
    public UILabel playerName = null;
    public UILabel playerGuild = null;
    public UISprite playerTier = null;
    public UILabel playerTeamLabel = null;
    public UIProgressBar playerLoadingBar = null;
    public UILabel playerLoadingLabel = null;
    public UIGrid otherPlayerHeroGrid = null;
    public UILabel otherPlayerRank = null;
    public UILabel otherPlayerName = null;
    public UILabel otherPlayerGuild = null;
    public UISprite otherPlayerTier = null;
    public UILabel otherPlayerTeamLabel = null;
    public UIProgressBar otherPlayerLoadingBar = null;
    public UILabel otherPlayerLoadingLabel = null;
    public GameObject heroIconPrefab = null;    // 영웅 아이콘

    [HideInInspector] public bool isLoadingComplete = false;
    int otherPlayerLoadingPercent = 0;
    /// <summary>
    /// Returns the last percent given to UpdateOtherPlayerLoadingGauge. Display resets it to 0.
    /// </summary>
    public int isOtherPlayerLoadingValue()
    {
        return otherPlayerLoadingPercent;
    }
    void Awake()
    {
        InitializeUI();
    }
    #region UI 초기화
    // UI 초기화
    void InitializeUI()
    {
        // 플레이어 유닛 정보
        for (int ii = 0; ii < playerHeroGrid.GetChildList().Count; ii++)
        {
            // The number of icons comes from the grid's existing children, so the prefab layout
            // decides the slot count. DisplayHeroList later finds each icon through
            // GetComponentInChildren on these same children.
            GameObject heroSlot = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(heroIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
            heroSlot.name = "HeroSlot_" + ii.ToString();
            heroSlot.transform.parent = playerHeroGrid.GetChild(ii).transform;
            heroSlot.transform.localPosition = Vector3.zero;
            heroSlot.transform.localScale = Vector3.one;
        }

        // 다른 플레이어 유닛 정보
        for (int ii = 0; ii < otherPlayerHeroGrid.GetChildList().Count; ii++)
        {
            GameObject heroSlot = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(heroIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
            heroSlot.name = "OtherPlayerHeroSlot_" + ii.ToString();
            heroSlot.transform.parent = otherPlayerHeroGrid.GetChild(ii).transform;
            heroSlot.transform.localPosition = Vector3.zero;
            heroSlot.transform.localScale = Vector3.one;
        }
    }
    #endregion

    #region Display
    /// <summary>
    /// The two gauge resets already redraw both hero lists before team colours are applied. The
    /// explicit DisplayHeroList calls afterwards then draw the lists once more.
    /// </summary>
    public void Display()
    {
        otherPlayerLoadingPercent = 0;
        UpdatePlayerLoadingGauge(0);
        UpdateOtherPlayerLoadingGauge(0);

        InitializeTeam();
        DisplayHeroList(EN_SERVER_COMMON.__DECK__.DECK_ARENA_PLAYER);
        DisplayHeroList(EN_SERVER_COMMON.__DECK__.DECK_ARENAOTHER_PLAYER);
    }
    #endregion
    void OnDisable()
    {
    }

    /// <summary>
    /// The side for which ArenaManager.IsFirstSelect is true gets Blue and the other side gets Red.
    /// The team label text, colour and outline, and the rank colour, all follow that choice.
    /// </summary>
    void InitializeTeam()
    {
        // 팀 정보
        if (ArenaManager.IsFirstSelect == true)
        {
            playerTeamLabel.text = Localization.Get("Blue");
            playerTeamLabel.color = ClientGameDefine.activedBlue;
            playerTeamLabel.effectColor = ClientGameDefine.outlineBlue;
            playerRank.color = ClientGameDefine.activedBlue;

            otherPlayerTeamLabel.text = Localization.Get("Red");
            otherPlayerTeamLabel.color = ClientGameDefine.activedRed;
            otherPlayerTeamLabel.effectColor = ClientGameDefine.outlineRed;
            otherPlayerRank.color = ClientGameDefine.activedRed;
        }
        else
        {
            playerTeamLabel.text = Localization.Get("Red");
            playerTeamLabel.color = ClientGameDefine.activedRed;
            playerTeamLabel.effectColor = ClientGameDefine.outlineRed;
            playerRank.color = ClientGameDefine.activedRed;

            otherPlayerTeamLabel.text = Localization.Get("Blue");
            otherPlayerTeamLabel.color = ClientGameDefine.activedBlue;
            otherPlayerTeamLabel.effectColor = ClientGameDefine.outlineBlue;
            otherPlayerRank.color = ClientGameDefine.activedBlue;
        }
    }

    /// <summary>
    /// Fills one grid from the deck's unit ids and writes that side's name and score. It quietly
    /// does nothing when the deck list is null. Ids are matched to slots by position, so the list
    /// must have an entry for every slot index that holds a HeroSlot.
    /// </summary>
    void DisplayHeroList(EN_SERVER_COMMON.__DECK__ _deckType)
    {
        List<long> list = UnitDeckManager.GetUnitList(_deckType);

        if (list == null)
            return;

        List<Transform> grid = null;
        if (_deckType == EN_SERVER_COMMON.__DECK__.DECK_ARENA_PLAYER)
        {
            grid = playerHeroGrid.GetChildList();
            playerName.text = AccountDataManager.UserName;
            playerRank.text = ArenaManager.Score.ToString();
        }
        else
        {
            grid = otherPlayerHeroGrid.GetChildList();
            otherPlayerName.text = ArenaManager.OtherPlayerName;
            otherPlayerRank.text = ArenaManager.OtherPlayerELOScore.ToString();
        }

        if (grid == null)
            return;

        for (int ii = 0; ii < grid.Count; ii++)
        {
            HeroSlot heroIcon = grid[ii].GetComponentInChildren<HeroSlot>();

            if (heroIcon == null)
                continue;

            if (_deckType == EN_SERVER_COMMON.__DECK__.DECK_ARENA_PLAYER)
            {
                // The player's ids go straight to HeroSlot.Display. The opponent's ids are
                // resolved through ArenaManager into pick data instead.
                heroIcon.Display(list[ii]);
            }
            else if (_deckType == EN_SERVER_COMMON.__DECK__.DECK_ARENAOTHER_PLAYER)
            {
                OtherPlayerPickHeroData otherPlayerPickHeroData = ArenaManager.GetOtherPlayerPickHero(list[ii]);

                // If an opponent id has no pick data, that slot keeps whatever it showed before.
                if (otherPlayerPickHeroData == null)
                    continue;

                int starRank = otherPlayerPickHeroData.starRank;
                // Pick data carries no class grade, so it is read from the hero table by heroID
                // and passed with the star rank.
                int classGrade = ClientTableDataBaseDefine.Hero.GetintColumn(otherPlayerPickHeroData.heroID, FieldHero.FIELD.UHERO_CLASS_GRADE);
                int level = otherPlayerPickHeroData.level;

                heroIcon.SetStarRank(starRank, classGrade);
                heroIcon.SetLevel(level, 0, false);
                heroIcon.DisplayByHeroID(otherPlayerPickHeroData.heroID);
            }
        }
    }

    public void UpdatePlayerLoadingGauge(int _percent)
    {
        // A percent on a 0–100 scale becomes the bar's 0–1 value, with no clamping. For example,
        // 45 gives 0.45 and the label "45%".
        playerLoadingBar.value = (float)_percent / 100.0f;
        playerLoadingLabel.text = _percent.ToString() + "%";

        DisplayHeroList(EN_SERVER_COMMON.__DECK__.DECK_ARENA_PLAYER);
        DisplayHeroList(EN_SERVER_COMMON.__DECK__.DECK_ARENAOTHER_PLAYER);
    }

    public void UpdateOtherPlayerLoadingGauge(int _percent)
    {
        // The percent is stored first, so isOtherPlayerLoadingValue reflects it even while the
        // redraw below is running.
        otherPlayerLoadingPercent = _percent;
        otherPlayerLoadingBar.value = (float)_percent / 100.0f;
        otherPlayerLoadingLabel.text = _percent.ToString() + "%";

        DisplayHeroList(EN_SERVER_COMMON.__DECK__.DECK_ARENA_PLAYER);
        DisplayHeroList(EN_SERVER_COMMON.__DECK__.DECK_ARENAOTHER_PLAYER);
    }
}
