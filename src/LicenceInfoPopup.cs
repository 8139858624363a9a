/*
 * Opens on the gathering tab and records the chosen tab, gathering or making, in licenceInfoTab.
 * Every switch redraws the rank and profession skill, and the close button hides the popup.
 */
using UnityEngine;

public class LicenceInfoPopup : LobbyPopup
{
    public UISprite licenceRank;
    public UISprite licenceNextRank;
    public UISprite licenceExpGauge;
    public UILabel licenceExpPercent;

    public UIToggle gatheringToggle;
    public UIToggle makingToggle;

    public UITable gatheringTable;
    public UITable makingTable;

    private LicenceInfoTab licenceInfoTab;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Both toggles are set explicitly so the shown tab and licenceInfoTab agree each time the
        // popup opens.
        gatheringToggle.Set(true);
        makingToggle.Set(false);
        licenceInfoTab = LicenceInfoTab.Gathering;

        RefreshAll();
    }

    public override void RefreshAll()
    {
        base.RefreshAll();

        DisplayAdventureRank();

        DisplayProfessionSkill();
    }

    void DisplayAdventureRank()
    {
    }

    void DisplayProfessionSkill()
    {
    }

    public void OnClickCloseButton()
    {
        Hide();
    }

    public void OnGatheringTab()
    {
        licenceInfoTab = LicenceInfoTab.Gathering;
        RefreshAll();
    }

    public void OnMakingTab()
    {
        licenceInfoTab = LicenceInfoTab.Making;
        RefreshAll();
    }
}
