/*
 * Persistent singleton holding static lists of spawned hero and enemy objects. Each clear method
 * destroys the listed objects and empties its list, and OnDestroy runs both.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyManager : ISingletonDontDestroy<LobbyManager>
{
	#region Internal classes & enumerators
    //! 로비로 돌아가는 경우 예약된 Page를 로딩.
    public static string ReservePageName = string.Empty;
    #endregion

    public static List<GameObject> heroLists = new List<GameObject>();
	public static List<GameObject> enemyLists = new List<GameObject>();
	
	public static void	ClearHeroList()
	{
		for (int i = 0; i < heroLists.Count; ++i)
		{
			// Unity finishes an Object.Destroy after the current update, so the list can be
			// cleared straight after the loop.
			Destroy(heroLists[i]);
		}
		
		heroLists.Clear();
	}

	public static void	ClearEnemyList()
	{
		for (int i = 0; i < enemyLists.Count; ++i)
		{
			Destroy(enemyLists[i]);
		}

		enemyLists.Clear();
	}


	//--------------------------------------------------
	protected override void OnDestroy()
	{
		ClearHeroList();
		ClearEnemyList();
	}
}
