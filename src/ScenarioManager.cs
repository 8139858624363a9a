/*
 * Drives the bard-song scenario flow. A static table of cleared bard-song stages, filled from the
 * server in RecvClearInfo, decides which stage is current and which stages are playable. Set loads
 * the chosen stage's opening, battle and ending slots for two parts from the BardScenario_Info
 * table. DoNextState walks those slots as a state machine, skips the empty ones, and hands each
 * step to ToBattle or PlayCinematic, which both pass the actual loading to a loading screen. End
 * returns to the lobby on a replay and shows rewards otherwise. Set must run before DoNextState,
 * and NetInit must register the handlers before any server reply arrives.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientNetwork;

public class ScenarioManager : ISingletonDontDestroy<ScenarioManager>
{
	//dictionary<bardSongStageID, 클리어 단계>
	//STAGETYPE.STAGE_TYPE_NONE:안깸,
	//STAGETYPE.STAGE_TYPE_NORMAL:일반 깸,
	//STAGETYPE.STAGE_TYPE_HARD:하드 깸
	public static Dictionary<short, byte> clearInfo = new Dictionary<short,byte>();

    /// <summary>
    /// Bard-song stage whose slots Set loaded most recently. ToBattle sends it to the server to
    /// start the second battle.
    /// </summary>
    public static int BardSongStageID { get; set; }
    public static int OpenEventBardSongStageID  { get; set; }

    /// <summary>
    /// Slot values that Set caches from the scenario table. A scene name counts as absent when it
    /// is empty or "0", and a battle stage ID counts as absent when it is 0.
    /// </summary>
    string openningScene1st = string.Empty;
    int battleStageID1st = 0;
    string endingScene1st = string.Empty;
    string openningScene2nd = string.Empty;
    int battleStageID2nd = 0;
    string endingScene2nd = string.Empty;
  
    /// <summary>
    /// Current step of the scenario. DoNextState advances it, and ToBattle and PlayCinematic read
    /// it to decide what to load.
    /// </summary>
    public static ScenarioState State { get; set; }

    /// <summary>
    /// When true, DoNextState skips battle steps and End returns to the lobby instead of showing
    /// rewards. ProcessNonBattle sets it back to false.
    /// </summary>
    public static bool Replay { get; set; }
   
    public void Init()
    {
        // In client-only mode the cleared table gets fixed local entries instead of waiting for
        // RecvClearInfo.
        if (ClientGlobalDefine.clientOnly)
            TestSetting();
    }

    public int GetFirstBattleStageID()
    {
        return battleStageID1st;
    }

    public int GetSecondBattleStageID()
    {
        return battleStageID2nd;
    }

    public static short GetLastClearedStageUniqueID()
    {
        // Returns the largest key in clearInfo, or 0 when nothing has been cleared. Example: keys
        // {1, 2, 3} give 3.
        short lastStageUID = 0;

        for (int i = 0; i < clearInfo.Count; ++i)
        {
            if(clearInfo.ElementAt(i).Key > lastStageUID )
                lastStageUID = clearInfo.ElementAt(i).Key;
        }

        return lastStageUID;
    }

    public void Set(int _bardSongStageID, ScenarioState _state)
	{
		// A stage ID of zero counts as no stage and leaves every field unchanged. Any other ID
		// records the stage and state and reloads all six slot fields, overwriting the previous
		// stage's values.
		if(_bardSongStageID == 0)
			return;
		
        BardSongStageID = _bardSongStageID;
        State = _state;
        
        openningScene1st = ClientTableDataBaseDefine.BardScenario_Info.GetStringColumn(_bardSongStageID, FieldBARDSCENARIOINFO.FIELD.OPENNING_SCENARIO_ID);
		battleStageID1st = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardSongStageID, FieldBARDSCENARIOINFO.FIELD.FIRST_STAGE_UID);
        endingScene1st = ClientTableDataBaseDefine.BardScenario_Info.GetStringColumn(_bardSongStageID, FieldBARDSCENARIOINFO.FIELD.FIRST_STAGE_ENDING_SCENARIO_ID);

        openningScene2nd = ClientTableDataBaseDefine.BardScenario_Info.GetStringColumn(_bardSongStageID, FieldBARDSCENARIOINFO.FIELD.SECOND_STAGE_OPENNING_SCENARIO_ID);
        battleStageID2nd = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardSongStageID, FieldBARDSCENARIOINFO.FIELD.SECOND_STAGE_UID);
        endingScene2nd = ClientTableDataBaseDefine.BardScenario_Info.GetStringColumn(_bardSongStageID, FieldBARDSCENARIOINFO.FIELD.ENDING_SCENARIO_ID);
	}

    /// <summary>
    /// A stage is playable if it is cleared or if it is the stage GetCurrentBardStage returns.
    /// Example: with stages 1 to 3 cleared and a table that goes beyond 3, stages 1 to 4 are
    /// playable and stage 5 is not.
    /// </summary>
    public static bool IsPlayable(int _stageID)
    {
        //클리어 했는지
        if(ScenarioManager.IsCleared(_stageID))
            return true;

        //다음 스테이지인지
        if (_stageID == ScenarioManager.GetCurrentBardStage())
            return true;
         
        //다음 스테이지가 아니면 플레이 불가능
        return false;
    }

	public static bool IsCleared(int _bardSongStageID)
	{
		return clearInfo.ContainsKey((short)_bardSongStageID);
	}

    bool IsBattleScene(ScenarioState _state)
    {
        // Only the two battle states count. DoNextState uses this result to choose between
        // ToBattle and PlayCinematic.
        switch(_state)
        {
            case ScenarioState.Battle_1st:

            case ScenarioState.Battle_2nd:

                return true;
        }

        return false;
    }

    

    //현재 악보 단계에 전투씬이 몇개 있는지(0,1,2)
	public int GetBattleStageCount(int _bardSongStageID)
	{
        // A battle slot counts when its stage UID in the table is nonzero. Example:
        // FIRST_STAGE_UID 101 and SECOND_STAGE_UID 0 give 1. The count comes from the table, not
        // from the fields Set cached.
        int nBStageCnt = 0;
		int nBStageUID1 = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardSongStageID, FieldBARDSCENARIOINFO.FIELD.FIRST_STAGE_UID);
		int nBStageUID2 = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardSongStageID, FieldBARDSCENARIOINFO.FIELD.SECOND_STAGE_UID);
        
        if (nBStageUID1 != 0)
            nBStageCnt++;
        if (nBStageUID2 != 0)
            nBStageCnt++;

        return nBStageCnt;
	}

	// 현재 진행할 수 있는 악보 스테이지의 ID를 가져옵니다.
	public static int GetCurrentBardStage()
	{
        // Returns the stage after the highest cleared one, clamped to the table's last stage UID
        // so that a fully cleared list stays on the final stage. Example: a highest cleared stage
        // of 3 gives 4, or 3 if 3 is the last stage. With nothing cleared, 0 becomes 1.
        int stageID = GetLastClearedStageUniqueID();
        
        if(stageID == ClientTableDataBaseDefine.BardScenario_Info.GetLastStageUID())
        {
            return stageID;
        }

		return stageID+1;
    }

    public void DoNextState()
    {
        // Moves State to the next slot that exists, in the order battle 1, ending 1, opening 2,
        // battle 2, ending 2, and calls End when no slot is left. The first opening belongs to
        // State None, because PlayCinematic plays it while State is None. Each case below tests
        // the same later slots in the same order, so a change to that order must be made in every
        // case.
        switch(State)
        {
            case ScenarioState.None:
                {
                    if (battleStageID1st != 0)
                    {
                        State = ScenarioState.Battle_1st;

                        // On a replay the battle is skipped by recursing from the new state. The
                        // return stops this call from also loading the battle. Example: with only
                        // battle 1 and ending 2 set, None moves to Battle_1st, and the recursive
                        // call moves on to EndingScene_2nd and plays that cinematic.
                        if (Replay == true)
                        {
                            DoNextState();
                            return;
                        }
                    }
                    else if (endingScene1st.Length != 0 && endingScene1st != "0")
                    {
                        State = ScenarioState.EndingScene_1st;
                    }
                    else if (openningScene2nd.Length != 0 && openningScene2nd != "0")
                    {
                        State = ScenarioState.OpenningScene_2nd;
                    }
                    else if (battleStageID2nd != 0)
                    {
                        State = ScenarioState.Battle_2nd;

                        if (Replay == true)
                        {
                            DoNextState();
                            return;
                        }
                    }
                    else if (endingScene2nd.Length != 0 && endingScene2nd != "0")
                    {
                        State = ScenarioState.EndingScene_2nd;
                    }
                    else
                    {
                        // No later slot exists, so the scenario ends without loading anything. The
                        // return keeps the code after the switch from loading a scene.
                        End();

                        return;
                    }
                }
                break;

            case ScenarioState.Battle_1st:
                {
                    if (endingScene1st.Length != 0 && endingScene1st != "0")
                    {
                        State = ScenarioState.EndingScene_1st;
                    }
                    else if (openningScene2nd.Length != 0 && openningScene2nd != "0")
                    {
                        State = ScenarioState.OpenningScene_2nd;
                    }
                    else if (battleStageID2nd != 0)
                    {
                        State = ScenarioState.Battle_2nd;

                        if (Replay == true)
                        {
                            DoNextState();
                            return;
                        }
                    }
                    else if (endingScene2nd.Length != 0 && endingScene2nd != "0")
                    {
                        State = ScenarioState.EndingScene_2nd;
                    }
                    else
                    {
                        End();

                        return;
                    }
                }
                break;

            case ScenarioState.EndingScene_1st:
                {
                    if (openningScene2nd.Length != 0 && openningScene2nd != "0")
                    {
                        State = ScenarioState.OpenningScene_2nd;
                    }
                    else if (battleStageID2nd != 0)
                    {
                        State = ScenarioState.Battle_2nd;

                        if (Replay == true)
                        {
                            DoNextState();
                            return;
                        }
                    }
                    else if (endingScene2nd.Length != 0 && endingScene2nd != "0")
                    {
                        State = ScenarioState.EndingScene_2nd;
                    }
                    else
                    {
                        End();

                        return;
                    }
                }
                break;

            case ScenarioState.OpenningScene_2nd:
                {
                    if (battleStageID2nd != 0)
                    {
                        State = ScenarioState.Battle_2nd;

                        if (Replay == true)
                        {
                            DoNextState();
                            return;
                        }
                    }
                    else if (endingScene2nd.Length != 0 && endingScene2nd != "0")
                    {
                        State = ScenarioState.EndingScene_2nd;
                    }
                    else
                    {
                        End();

                        return;
                    }
                }
                break;

            case ScenarioState.Battle_2nd:
                {
                    if (endingScene2nd.Length != 0 && endingScene2nd != "0")
                    {
                        State = ScenarioState.EndingScene_2nd;
                    }
                    else
                    {
                        End();

                        return;
                    }
                }
                break;

            case ScenarioState.EndingScene_2nd:
                {
                    // The last slot has been played, so the scenario always ends here.
                    End();

                    return;
                }
        }

        // Reached only when a new state was set without recursion. Battle states load a battle,
        // and every other state plays the cinematic that State selects.
        if (IsBattleScene(State))
        {
            ToBattle();
        }
        else
        {
            PlayCinematic();
        }
    }

    public void ToBattle()
    {
        // The first battle loads locally: the spawn pool and the scenario localization are
        // released before the battle loading screen opens. The second battle first asks the server
        // through SendNextBattle, and RecvNextBattle opens the loading screen once the reply
        // succeeds.
        if (State == ScenarioState.Battle_1st)
        {
            if (SpawnPool.Instance)
                SpawnPool.Instance.Destroy();

            Localization.ReleaseScenarioCSV();

			BattleController.SetNetworkMode();
			ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.BattleScene, true);
        }
        else if (State == ScenarioState.Battle_2nd)
        {
            SendNextBattle((ushort)BardSongStageID);
        }
    }

    public void PlayCinematic()
    {
        // Maps State to a cached scene name, with None playing the first opening, and hands the
        // name to StageManager before the cinematic loading screen opens. A state outside these
        // four leaves the previous CinematicName in place.
        if (State == ScenarioState.None)
        {
            StageManager.CinematicName = openningScene1st;
        }
        else if (State == ScenarioState.EndingScene_1st)
        {
            StageManager.CinematicName = endingScene1st;
        }
        else if (State == ScenarioState.OpenningScene_2nd)
        {
            StageManager.CinematicName = openningScene2nd;
        }
        else if (State == ScenarioState.EndingScene_2nd)
        {
            StageManager.CinematicName = endingScene2nd;
        }

        StageManager.CinematicType = CinematicType.Scenario;
        ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Cinematic, true);
    }

    public void End()
    {
        //인디고로 돌아가기
        if (ScenarioManager.Replay)
        {
            // The reserved page name tells the lobby to open SongOfBardPage once loading finishes.
            LobbyManager.ReservePageName = "SongOfBardPage";
            ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Lobby, true);
        }
        //보상 보여주기
        else
        {
            ShowReward();
        }
    }

    void ShowReward()
    {
        // Reactivates the battle UI that CreateBattleUI left hidden and runs its end-of-battle
        // coroutine on this object.
        BattleUI.Instance.gameObject.SetActive(true);
        StartCoroutine(BattleUI.Instance.OnBattleEnd());
    }

    protected override void OnDestroy()
    {
    }

    #region Private

    void TestSetting()
    {
        // Dictionary.Add throws on a duplicate key, so these entries can only be added once unless
        // clearInfo is cleared in between.
        clearInfo.Add(1, 3);
        clearInfo.Add(2, 2);


		clearInfo.Add(3, 1);
    }

    #endregion

	public bool CheckBardScenario()
	{
		// Outside a scenario battle this returns false and schedules nothing. Inside one it
		// returns true after scheduling the next step. Unity's Invoke finds the method by its name
		// string, so renaming LoadNextScenarioScene breaks this call without a compile error.
		if(StageManager.BattleType == ClientGameDefine.BattleType.Scenario)
		{
            if(ScenarioManager.Instance.GetBattleStageCount(ScenarioManager.BardSongStageID) == 2)
            { 
			    if(ScenarioManager.Instance.GetFirstBattleStageID() == StageManager.StageUniqueID)
				{
				}
			    else if(ScenarioManager.Instance.GetSecondBattleStageID() == StageManager.StageUniqueID)
				{
				}
			}
			else
            { 
            }

            //3초 뒤에 다음 시나리오로 넘어가기
            Invoke("LoadNextScenarioScene", 3.0f);

			return true;
		}
		
		return false;
	}


    public void LoadNextScenarioScene()
    {
        // Target of the delayed Invoke calls. A running battle, if any, is reset before the state
        // machine advances.
        if (BattleController.Instance != null)
        {
            BattleController.Instance.ResetBattle(false);
        }

        DoNextState();
    }

	public IEnumerator CreateBattleUI()
	{
		// Sets the battle type to Scenario and makes sure a hidden BattleUI exists. The bundle
		// paths use the lower-cased names, giving "ui/battleui.abd" and
		// "ui/battleui/battleresult_bardsong.abd". The result parts load only if the main load
		// produced an instance. An instance that already exists is simply deactivated.
		string battleUIName = "BattleUI";
		string battleUIBundleName = "ui/"+battleUIName.ToLower()+".abd";
		
		string battleUIPartName = "BattleResult_BardSong";
		string battleUIPartBundleName = "ui/battleui/"+battleUIPartName.ToLower()+".abd";
	
		StageManager.SetBattleType(ClientGameDefine.BattleType.Scenario);
		
		if(BattleUI.Instance == null)
		{
			// BattleUI 생성
			yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(battleUIBundleName, battleUIName, GetBattleUIPrefab, SafeInstantiater.InstantiateType.UI, true, ABLoadingType.BattleUI));

			if(BattleUI.Instance != null)
			{
				yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(battleUIPartBundleName, battleUIPartName, BattleUI.Instance.CallbackGetBattleUIPopupParts, SafeInstantiater.InstantiateType.UI, true, ABLoadingType.BattleUI));
			}
		}
		else
		{
			// BattleUI 비활성
			BattleUI.Instance.gameObject.SetActive(false);
		}
	}
	
	bool GetBattleUIPrefab(UnityEngine.Object obj, string abName)
	{
		// Load callback for the BattleUI prefab. It moves the loaded object to z = 100, hides the
		// BattleUI singleton until ShowReward activates it, and always returns true.
		GameObject tempObj = (GameObject)obj;
		tempObj.transform.localPosition = new Vector3(0.0f, 0.0f, 100.0f);
		BattleUI.Instance.gameObject.SetActive(false);
		
		return true;
	}

    #region Network

	public void NetInit()
	{		
        // Registers the handlers for the four server replies. The end-of-battle bard-song reply is
        // routed to RecvEndFirstBattle.
        Net.Instance.AddNetworkFunction(PROTOCOL.SC_CLEAR_INFO, RecvClearInfo);

        Net.Instance.AddNetworkFunction(PROTOCOL.SC_NEXT_BATTLE, RecvNextBattle);
        Net.Instance.AddNetworkFunction(PROTOCOL.SC_START_NON_BATTLE, RecvStartNonBattle);

        Net.Instance.AddNetworkFunction(PROTOCOL.SC_END_BATTLE_BARD_SONG, RecvEndFirstBattle);
	}

	public static void SendClearInfoReq()
	{
        // RecvClearInfo hides this wait indicator as its first step, whatever the reply contains.
        ISingletonDontDestroy<Main>.Instance.ShowWait();
        PacketSend packet = Net.Instance.GetPacketSend(PROTOCOL.CS_CLEAR_INFO_REQ);
		Net.Instance.SendPacket(packet);
	}

	public bool RecvClearInfo(PacketRecv packet)
	{
        ISingletonDontDestroy<Main>.Instance.HideWait();
        
        if (packet == null)
            return false;

        Int16 nFlag = 0;
        Int16 clearCnt = 0;
        Int16 stageUID = 0;
        byte clearType = 0;

        // Fields are read in protocol order: a result flag, then on success a count followed by
        // that many pairs of a 16-bit stage UID and a clear-type byte.
        packet.parse(ref nFlag);

        EN_MESSAGE_FLAG.FLAG retFlag = (EN_MESSAGE_FLAG.FLAG)nFlag;

        // On failure clearInfo keeps its previous contents and the page is not refreshed.
        if (retFlag != EN_MESSAGE_FLAG.FLAG.SUCCEED)
            return false;

        packet.parse(ref clearCnt);
        // The table is emptied only after the flag has succeeded and is then rebuilt from the
        // reply. A duplicate stage UID keeps the first clear type it arrived with.
        clearInfo.Clear();
        for (int i = 0; i < clearCnt; ++i)
        {
            packet.parse(ref stageUID);
            packet.parse(ref clearType);

            if(!clearInfo.ContainsKey(stageUID))
                clearInfo.Add(stageUID, clearType);
        }

      
        // If the bard-song page exists, it moves to the newly computed current stage and redraws.
        SongOfBardPage songDunPage = GetSongOfBardPage();

        if (songDunPage != null)
        {
            int stage = ScenarioManager.GetCurrentBardStage();
            
            songDunPage.SetStage(stage);
            songDunPage.RefreshAll();
        }

	    return true;
	}

	private  SongOfBardPage GetSongOfBardPage()
	{
		GameObject page = UIPageManager.GetPage("SongOfBardPage", "UI_Page");

		if (page == null)
			return null;
		
		SongOfBardPage songDungPage = page.GetComponent<SongOfBardPage>();
		
		return songDungPage;
	}

    public bool RecvEndFirstBattle(PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();

        if (packet == null)
            return false;

        Int16 nFlag = 0;

        packet.parse(ref nFlag);

        EN_MESSAGE_FLAG.FLAG retFlag = (EN_MESSAGE_FLAG.FLAG)nFlag;

        if (retFlag != EN_MESSAGE_FLAG.FLAG.SUCCEED)
            return false;

        // Same three-second delayed advance that CheckBardScenario schedules.
        Invoke("LoadNextScenarioScene", 3.0f);

        return true;
    }

    public static void SendNextBattle(UInt16 _wStageId)
    {
        // Asks the server to start the second battle of the given bard-song stage, then resets the
        // loaded battle units. RecvNextBattle hides the wait indicator shown here.
        ISingletonDontDestroy<Main>.Instance.ShowWait();

        PacketSend packet = Net.Instance.GetPacketSend(PROTOCOL.CS_NEXT_BATTLE);

        packet.Add(ref _wStageId);

        Net.Instance.SendPacket(packet);

        BattleController.InitLoadedUnits();
    }

    public bool RecvNextBattle(PacketRecv packet)
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();
        
        if (packet == null)
            return false;

        Int16 nFlag = 0;
        Int16 nextStageUid = 0;
        byte nextCinematic = 0;
        Int16 nextBattleResult = 0;

        packet.parse(ref nFlag);

        EN_MESSAGE_FLAG.FLAG retFlag = (EN_MESSAGE_FLAG.FLAG)nFlag;

        if (retFlag != EN_MESSAGE_FLAG.FLAG.SUCCEED)
            return false;

        // These fields are read to step through the reply in protocol order. The stage that gets
        // loaded comes from the cached second battle slot instead.
        packet.parse(ref nextStageUid);
        packet.parse(ref nextCinematic);
        packet.parse(ref nextBattleResult);
        
        // StageUniqueID is read from the cached slots before Set reloads them, and its scene ID
        // then comes from the Stage table.
        StageManager.StageUniqueID = ScenarioManager.Instance.GetSecondBattleStageID();
        StageManager.SceneID = ClientTableDataBaseDefine.Stage.GetIntColumn(StageManager.StageUniqueID, FieldStageInfo.FIELD.SCENEID);

        int bardSongStageID = ScenarioManager.GetCurrentBardStage();
        // Set reloads the slots for the current bard stage and fixes State at Battle_2nd, so later
        // DoNextState calls continue from the second battle.
        ScenarioManager.Instance.Set(bardSongStageID, ScenarioState.Battle_2nd);

		BattleController.SetNetworkMode();
		ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.BattleScene, true);

        return true;
    }

    public static void SendStartNonBattle(UInt16 _wStageId)
    {
        // Starts a stage that has no battle. The wait indicator is hidden by RecvStartNonBattle on
        // failure or by ProcessNonBattle on success.
        ISingletonDontDestroy<Main>.Instance.ShowWait();

        PacketSend packet = Net.Instance.GetPacketSend(PROTOCOL.CS_START_NON_BATTLE);

        packet.Add(ref _wStageId);

        Net.Instance.SendPacket(packet);       
    }

    public bool RecvStartNonBattle(PacketRecv packet)
    {
        if (packet == null)
        {
            ISingletonDontDestroy<Main>.Instance.HideWait();
            return false;
        }

        Int16 nFlag = 0;

        packet.parse(ref nFlag);

        EN_MESSAGE_FLAG.FLAG retFlag = (EN_MESSAGE_FLAG.FLAG)nFlag;

        // On a null packet or a failure flag the wait indicator is hidden here; otherwise
        // ProcessNonBattle hides it.
        if (retFlag != EN_MESSAGE_FLAG.FLAG.SUCCEED)
        {
            ISingletonDontDestroy<Main>.Instance.HideWait();
            return false;
        }

        // Rewards are handled in a coroutine because CreateBattleUI has to finish loading before
        // rewards can be added to its window.
        StartCoroutine(ProcessNonBattle(packet));

        return true;
    }

    IEnumerator ProcessNonBattle(PacketRecv packet)
    {
        byte rewardItemCnt = 0;
        byte rewardType = 0;

        // Reads a count byte, then for each reward a type byte, an index and a count. All of them
        // are queued in order before the coroutine first yields, so parsing finishes in the first
        // frame.
        packet.parse(ref rewardItemCnt);

        Queue<NetworkRewardItemInfo> rewardItemInfos = new Queue<NetworkRewardItemInfo>();

        for (int i = 0; i < rewardItemCnt; ++i)
        {
            NetworkRewardItemInfo itemInfo = new NetworkRewardItemInfo();

            packet.parse(ref rewardType);
            itemInfo.byRewardType = (TypeREWARDTYPE.REWARD_TYPE)rewardType;
            packet.parse(ref itemInfo.wRewardIndex);
            packet.parse(ref itemInfo.nRewardCount);
            itemInfo.bTresureBoxBonus = false;

            rewardItemInfos.Enqueue(itemInfo);
        }

        yield return StartCoroutine(CreateBattleUI());


        ISingletonDontDestroy<Main>.Instance.HideWait();

        if (BattleUI.Instance)
        {
            if (BattleUI.Instance.battleResultBard)
            {
                // The panel is filled as a victory with an achievement count of 3. If the result
                // panel or its reward window is missing, the queued rewards are never shown, but
                // the scenario still starts below.
                BattleController.isVictory = true;
                BattleUI.Instance.battleResultBard.clearAchiveCount = 3;
                
                if(BattleUI.Instance.battleResultBard.clearRewardWindow)
                {
                    for(int i = 0; i < rewardItemCnt; ++i)
                    {
                        BattleUI.Instance.battleResultBard.clearRewardWindow.AddNetworkRewardItem(rewardItemInfos.Dequeue());
                    }
                }
            }
        }

        int eventID = ScenarioManager.GetCurrentBardStage();
        ScenarioManager.Replay = false;

        // Reloads the current stage with State OpenningScene_1st after clearing Replay, and then
        // calls PlayCinematic.
        ScenarioManager.Instance.Set(eventID, ScenarioState.OpenningScene_1st);
        ScenarioManager.Instance.PlayCinematic();

    }
    
    #endregion
}
