/*
 * Sets up the laboratory landing page each time it is enabled: it resets LaboratoryManager, loads
 * test settings in client-only mode, then redraws the licence rank and the new mark.
 */
using UnityEngine;

public class LaboratoryPage : RevertiblePage
{
    public UILabel rankLabel;
    public UILabel expLabel;
    public UISprite expGauge;
    public UISprite newMarkLaboratory;

    protected override void OnEnable()
    {
        base.OnEnable();

        LaboratoryManager.Reset();

        if (ClientGlobalDefine.clientOnly)
        {
            // Runs after Reset, so the test settings are applied to a freshly reset manager.
            LaboratoryManager.TestSetting();
        }

        RefreshAll();
    }

    public override void RefreshAll()
    {
        base.RefreshAll();

        DisplayLicenceRank();

        DisplayNewMark();
    }

    private void DisplayLicenceRank()
    {
    }

    private void DisplayNewMark()
    {
    }

    private void CheckSlotOpen()
    {
    }
}
