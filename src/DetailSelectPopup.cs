/*
 * A popup that, on each enable while changeBlur is set, clears its current blur when the current
 * page is LobbyPage or BattleReadyPage, then shows itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetailSelectPopup : LobbyPopup
{
    string currentBlur = string.Empty;
    public bool changeBlur = true;

    List<ServerStat> listSaveHero;

    protected override void OnEnable()
    {
        // Runs before base.OnEnable, so a blur cleared here is made afresh there instead of the
        // stored one being reused.
        ShowPopup();
        base.OnEnable();

    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public void ShowPopup()
    {
        if (changeBlur == true)
        {
            switch (UIPageManager.currentPage.name)
            {
                case "LobbyPage":
                    {
                        ClearBlur();
                    }
                    break;

                case "BattleReadyPage":
                    {
                        ClearBlur();
                    }
                    break;
            }
        }

        Show();
    }
}
