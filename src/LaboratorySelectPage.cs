/*
 * Sets up a research: the page opens on the blacksmith tab, shows the research exp, gold cost and
 * time for the current research ID, and switches between a select-hero view and a ready view. The
 * view depends on whether LaboratoryManager holds a stand-by hero key. Clicking the hero slot
 * opens LaboratorySelectHeroPopup, which writes that key and refreshes this page. The start button
 * hands researchStartPopup to LaboratoryManager.StartResearch.
 */
using UnityEngine;

public class LaboratorySelectPage : RevertiblePage
{
    public UIToggle blackSmithTabButton;
    public UIToggle enchantingTabButton;
    public UIToggle[] rankTabButton;
    public HeroSlot heroIcon;
    public UILabel selectHeroEffectLabel;
    public UILabel expLabel;
    public UILabel researchTimeLabel;
    public UILabel goldLabel;

    public GameObject selectHeroState;
    public GameObject readyState;

    public LaboratorySelectHeroPopup selectHeroPopup;
    public ResearchStartPopup researchStartPopup;
    public ResearchCompletePopup researchCompletePopup;

    protected override void OnEnable()
    {
        base.OnEnable();

        blackSmithTabButton.Set(true);
        enchantingTabButton.Set(false);

        OnBlackSmithTab();

        RefreshAll();
    }

    public override void RefreshAll()
    {
        base.RefreshAll();

        DisplayRegisteredHeroInfo();

        DisplayResearchInfo();

        ActiveUI();
    }

    void ActiveUI()
    {
        // A key of 0 means no stand-by hero, so the select-hero view shows; any other key shows
        // the ready view.
        if (0 == LaboratoryManager.ResearchStandByhHeroUniqueKey)
        {
            selectHeroState.SetActive(true);
            readyState.SetActive(false);
        }
        else
        {
            selectHeroState.SetActive(false);
            readyState.SetActive(true);
        }
    }

    void DisplayRegisteredHeroInfo()
    {
    }

    void DisplayResearchInfo()
    {
        // A research ID of 0 shows zero exp, zero gold and a zero time instead of asking the
        // manager for values.
        if (0 == LaboratoryManager.GetResearchID())
        {
            expLabel.text = "0";
            goldLabel.text = "0";
            researchTimeLabel.text = "00:00:00";
        }
        else
        {
            expLabel.text = LaboratoryManager.GetResearchExp().ToString();
            goldLabel.text = LaboratoryManager.GetResearchCost().ToString();
            researchTimeLabel.text = ClientUtilityDefine.GetTimeString(LaboratoryManager.GetResearchTime());
        }
    }

    public void OnBlackSmithTab()
    {
    }

    public void OnEnchanterTab()
    {
    }

    /// <summary>
    /// Each rank tab only redraws the page; none of them records which rank was chosen.
    /// </summary>
    public void OnRankETab()
    {
        RefreshAll();
    }

    public void OnRankDTab()
    {
        RefreshAll();
    }

    public void OnRankCTab()
    {
        RefreshAll();
    }

    public void OnRankBTab()
    {
        RefreshAll();
    }

    public void OnRankATab()
    {
        RefreshAll();
    }

    public void OnRankSTab()
    {
        RefreshAll();
    }

    public void OnRankSSTab()
    {
        RefreshAll();
    }

    public void OnClickHeroSlot()
    {
        selectHeroPopup.Show();
    }

    public void OnClickRegisteredHeroIcon()
    {
        // Unlike the popup's handler, this clears only the key and leaves the stand-by rank set.
        LaboratoryManager.ResearchStandByhHeroUniqueKey = 0;
        RefreshAll();
    }

    public void OnClickStart()
    {
        LaboratoryManager.StartResearch(researchStartPopup);
    }
}
