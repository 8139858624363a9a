/*
 * Lets the player pick a friend to bring into battle. On enable it clears any earlier pick in
 * StageManager, builds the list (all friends, then at most four recommended players), shows the
 * key cost and resets the scroll. Rows write the pick into StageManager and call RefreshAll.
 * OnBattleStart asks for confirmation when nobody is picked. StartBattleScene then sends the start
 * request for StageManager.BattleType with the picked ID and relation.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class FriendAccompanyPopup : LobbyPopup
{
	/// <summary>
	/// Upper limit on recommended rows appended after the friends.
	/// </summary>
	private const int                               maxRecommendFriendCount = 4;

	public UILabel                                  keyCount = null;

	// ================================================================================================ //
	private UIScrollView                            uiScrollView = null;
	private DynamicScrollViewList                   dynamicScrollList = null;

	private List<FriendManager.FriendStruct>        friendList = new List<FriendManager.FriendStruct>();

	/// <summary>
	/// Static, so the drawn indices outlive a single opening of the popup. The same recommended
	/// players reappear until FriendManager's ShuffleItem flag asks for a new draw.
	/// </summary>
	private static List<int>                        RecommendFriendListIndex = new List<int>();

	private void Awake()
	{
		Initialize();
	}

	private void Initialize()
	{
		uiScrollView = GetComponentInChildren<UIScrollView>();
		dynamicScrollList = GetComponentInChildren<DynamicScrollViewList>();
	}

	protected override void OnEnable()
	{
		alwaysCreateBlur_ = true;
		
		base.OnEnable();

		// The pick is cleared before the rows are drawn, so no row carries a highlight over from
		// an earlier opening.
		Reset();
		RefreshAll();
		uiScrollView.ResetPosition();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();

		DisplayFriendList();
		DisplayRequiredKeyCount();
	}

	public void Reset()
	{
		StageManager.FriendAccompanyID       = 0;
		StageManager.FriendAccompanyRelation = FriendManager.__FRIEND_RELATION_TYPE__.FRT_NONE;
	}

	/// <summary>
	/// Builds friendList without sorting it: friends in stored order, then recommended players. If
	/// there are four or fewer recommended players, all are added and the flag is cleared. If there
	/// are more and ShuffleItem is set, four random indices are drawn and kept. If there are more
	/// and the flag is clear, the kept indices are reused.
	/// </summary>
	private void SortFriendList()
	{
		friendList.Clear();
		for(int i=0; i<FriendManager.List_MyFriendList.Count; i++)
		{
			friendList.Add(FriendManager.List_MyFriendList[i]);
		}

		if(FriendManager.List_RecommendFList.Count <= maxRecommendFriendCount)
		{
			ISingletonDontDestroy<FriendManager>.Instance.ShuffleItem = false;
			for(int i=0; i<FriendManager.List_RecommendFList.Count; i++)
			{
				friendList.Add(FriendManager.List_RecommendFList[i]);
			}
		}
		else if(ISingletonDontDestroy<FriendManager>.Instance.ShuffleItem)
		{
			ISingletonDontDestroy<FriendManager>.Instance.ShuffleItem = false;

			int randomKey = 0;
			bool same = false;
			RecommendFriendListIndex.Clear();
			do
			{
				same = false;
				// NGUITools.RandomRange includes both ends, so Count - 1 is the last valid index;
				// with 7 entries keys fall in 0..6. A repeated key is dropped and drawing
				// continues until four distinct keys exist. This branch only runs with more than
				// four entries, so four distinct keys are available.
				randomKey = NGUITools.RandomRange(0, FriendManager.List_RecommendFList.Count - 1);
				for(int i=0; i<RecommendFriendListIndex.Count; i++)
				{
					if(RecommendFriendListIndex[i] == randomKey)
					{
						same = true;
					}
				}

				if(!same)
				{
					RecommendFriendListIndex.Add(randomKey);
				}				
			}while(RecommendFriendListIndex.Count < maxRecommendFriendCount);
			
			for(int i=0; i<RecommendFriendListIndex.Count; i++)
			{
				friendList.Add(FriendManager.List_RecommendFList[RecommendFriendListIndex[i]]);
			}
		}
		else
		{
			for(int i=0; i<RecommendFriendListIndex.Count; i++)
			{
				friendList.Add(FriendManager.List_RecommendFList[RecommendFriendListIndex[i]]);
			}
		}
	}

	private void DisplayFriendList()
	{
		SortFriendList();

		int itemCount = friendList.Count;
		// The pooled rows are only rebuilt when the pool is empty or the row count changed;
		// otherwise the existing rows are refilled.
		if(dynamicScrollList.items.Count == 0 || dynamicScrollList.itemCount != itemCount)
		{
			dynamicScrollList.InitScrollList(itemCount, itemCount);
		}
		
		for(int i=0; i<dynamicScrollList.items.Count; ++i)
		{
			if(i >= itemCount)
			{
				dynamicScrollList.items[i].SetActive(false);
				break;
			}
			
			FriendAccompanyListItem item = dynamicScrollList.items[i].GetComponent<FriendAccompanyListItem>();
			
			// Pooled objects without a FriendAccompanyListItem are skipped.
			if(item == null)
			{continue;}
			
			dynamicScrollList.items[i].SetActive(true);
			FriendManager.FriendStruct friendInfo = friendList[i];
			item.Set(ref friendInfo, this);
		}

		// Lays the grid out again after rows were switched on or off.
		dynamicScrollList.GetComponent<UIGrid>().Reposition();
	}
	
	private void DisplayRequiredKeyCount()
	{
		bool bActivation = false;

		// Key cost comes from the stage table for the current StageUniqueID and is shown as "-N".
		// For example, a cost of 3 shows "-3".
		int keycount = ClientTableDataBaseDefine.Stage.GetIntColumn( StageManager.StageUniqueID, FieldStageInfo.FIELD.BountyquestStageopenKey);

		keyCount.text = "-" + keycount.ToString();

		// The cost is hidden in Adventure until stage 1101 is cleared, and hidden for any cost of
		// zero or less. A cost of 3 in another battle type is shown.
		if(StageManager.BattleType == ClientGameDefine.BattleType.Adventure && StageManager.IsClearedAdventureStage(1101) == false)
		{
			bActivation = false;
		}
		else if(keycount <= 0)
		{
			bActivation = false;
		}
		else
		{
			bActivation = true;
		}
		keyCount.gameObject.SetActive(bActivation);
	}
	
	public void StartBattleScene()
	{
		// Ignores presses while a loading screen is already up.
		if(ISingletonWithPrefab<LoadingScreen>.Instance.isLoading)
		{return;}
		
		// Each battle type sends its own start request with the picked friend ID (0 when none) and
		// the relation cast to byte. Abyss ruins sends only the manager's selected ruins ID, and
		// other battle types send nothing.
		if( ClientGlobalDefine.clientOnly == false)
		{
			if(StageManager.BattleType == ClientGameDefine.BattleType.Scenario)
			{
				BattleController.SendScenarioStart((ushort)ScenarioManager.BardSongStageID, StageManager.FriendAccompanyID, (byte)StageManager.FriendAccompanyRelation);
			}
			else if(StageManager.BattleType == ClientGameDefine.BattleType.Adventure)
			{
				BattleController.SendAdventureStart((ushort)StageManager.StageUniqueID, StageManager.FriendAccompanyID, (byte)StageManager.FriendAccompanyRelation);
			}
			else if(StageManager.BattleType == ClientGameDefine.BattleType.DailyDungeon)
			{
				DailyDungeonPage.SendDailyDungeonStart((ushort)StageManager.DailyDungeonUniqueID, StageManager.FriendAccompanyID, (byte)StageManager.FriendAccompanyRelation);
				
			}
			else if(StageManager.BattleType == ClientGameDefine.BattleType.AbyssRuins || StageManager.BattleType == ClientGameDefine.BattleType.AbyssRuinsGold)
			{
				int selectAbyssRuinsID = ISingletonDontDestroy<AdventurerAssociationManager>.Instance.SelectAbyssRuinsID;
				
				ISingletonDontDestroy<AdventurerAssociationManager>.Instance.SendAbyssRuinsStart(selectAbyssRuinsID);
			}
		}
		else
		{
			// Client-only mode skips the server and opens the battle loading screen at once.
			ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.BattleScene, true);
		}
	}
	
	public void OnBattleStart()
	{
		// With no friend picked, StartBattleScene is given to the dialog as a callback, so the
		// player can still start without a companion.
		if(StageManager.FriendAccompanyID == 0)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
				PopupDialog.Type.TwoButton,
				Localization.Get("Notice"),
				Localization.Get("msg_no_choose_friend"),
				null,
				Localization.Get("Cancel"),
				StartBattleScene,
				null);
		}
		else
		{
			StartBattleScene();
		}
	}
}
