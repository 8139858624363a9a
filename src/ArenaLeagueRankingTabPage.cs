/*
 * Declares a tab page that adds nothing to BaseTabPage.
 */
using UnityEngine;

public class ArenaLeagueRankingTabPage : BaseTabPage
{
}
