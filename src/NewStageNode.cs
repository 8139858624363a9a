/*
 * A map node for one stage of a chapter, driven by the player's progress at the current
 * difficulty. Set stores the stage number and chapter, then Display resolves the stage's unique
 * id, hides every visual and turns back on the number, stars or lock to match progress. A node
 * counts as locked when its stage is neither cleared nor the current stage, the one after the last
 * cleared. A click stores the unique id in StageManager and opens the stage info popup, or shows a
 * notice when StageManager says the stage is not playable.
 */
using UnityEngine;
using static ClientTableDataBaseDefine;

public class NewStageNode : MonoBehaviour
{
    public UISprite nodeSprite;
    public UILabel stageLabel;
    public UISprite[] clearStar = new UISprite[3];
    public UISprite cinematicSprite;
    public UISprite lockSprite;
    public UISprite heroLockSprite;

    private GameObject stageInfoPopup;

    public int stageID;
    int stageUniqueID;
    int chapterID;

    void Awake()
    {
        // The popup is looked up once; it may be null, which OnClick checks before showing it.
        stageInfoPopup = UIPageManager.GetPage("StageInfoPopup", "UI_Popup");
    }

    public void Set(int _stageID, int _chapter)
    {
        stageID = _stageID;
        chapterID = _chapter;

        // Display Stage Number.
        stageLabel.text = _stageID.ToString();
        Display();
    }

    public void Display()
    {
        // The unique id depends on StageManager.Difficulty, so Display has to run again after the
        // difficulty changes for the node to match it.
        stageUniqueID = ClientTableDataBaseDefine.Stage.GetStageUniqueID(chapterID, stageID, StageManager.Difficulty);
        // Reset hides everything first, so the three display steps below only need to turn things
        // on.
        Reset();

        DisplayStageNumber();
        DisplayClearStar();
        DisplayLockImage();
    }

    void Reset()
    {
        for (int i = 0; i < clearStar.Length; i++)
        {
            if (clearStar[i] != null)
            {
                clearStar[i].spriteName = "Common_icon_star_off";
                clearStar[i].gameObject.SetActive(false);
            }
        }

        stageLabel.gameObject.SetActive(false);
        lockSprite.gameObject.SetActive(false);
        heroLockSprite.gameObject.SetActive(false);
    }

    void DisplayStageNumber()
    {
        // Locked nodes keep the label that Reset hid.
        if (IsLocked()) return;

        if (StageManager.Difficulty == StageDifficult.Normal)
            stageLabel.color = ClientGameDefine.normalModeColor;
        else if (StageManager.Difficulty == StageDifficult.Elite)
            stageLabel.color = ClientGameDefine.eliteModeColor;
        else if (StageManager.Difficulty == StageDifficult.Myth)
            stageLabel.color = ClientGameDefine.mythModeColor;

        stageLabel.gameObject.SetActive(true);
    }

    bool IsCleared()
    {
        return StageManager.IsClearedAdventureStage(stageUniqueID);
    }

    bool IsLocked()
    {

        // Example: stage 5 when stage 4 is the last cleared in this chapter is not cleared but is
        // current, so it is not locked.
        if (false == IsCleared()
            && false == IsCurrentStage())
        {
            return true;
        }


        return false;
    }

    bool IsExistEventScene(int _stageUniqueID)
    {
        if (StageManager.IsExistPreBattleEventScene(_stageUniqueID)
            || StageManager.IsExistEndBattleEventScene(_stageUniqueID))
            return true;

        return false;
    }

    void DisplayClearStar()
    {
        if (IsLocked()) return;

        if (IsCleared())
        {
            LoadDBScenarioStageClearInfo scenarioStageClearInfo = new LoadDBScenarioStageClearInfo();
            // Without a clear record the stars stay hidden, as Reset left them.
            if (ISingletonDontDestroy<StageManager>.Instance.Get(stageUniqueID, ref scenarioStageClearInfo) == false)
                return;

            for (int i = 0; i < clearStar.Length; i++)
            {
                if (clearStar[i] == null) continue;

                // Example: an achieve count of 2 with three star slots lights slots 0 and 1 and
                // leaves slot 2 off.
                if (scenarioStageClearInfo.m_ucAchiveCount > i)
                    clearStar[i].spriteName = "Common_icon_star";
                else
                    clearStar[i].spriteName = "Common_icon_star_off";

                clearStar[i].gameObject.SetActive(true);
            }
        }
        else if (IsCurrentStage())
        {
            // The current stage shows every star slot with the off sprite set in Reset.
            for (int i = 0; i < clearStar.Length; i++)
            {
                if (clearStar[i] != null)
                    clearStar[i].gameObject.SetActive(true);
            }
        }
    }

    void DisplayLockImage()
    {
        if (IsLocked() == false) return;

        lockSprite.gameObject.SetActive(true);
    }

    public bool IsCurrentStage()
    {
        // These locals hide the fields of the same names; the fields are neither read nor changed
        // here. With no stage cleared, stage 1 is current; if the last cleared stage is in
        // StageManager.Chapter, the next stage number is current; otherwise stage 1 is.
        int stageUniqueID = StageManager.GetLastClearedStageUniqueID(StageManager.Difficulty);
        int chapterID = StageManager.GetChapterByStageUnitqueID(stageUniqueID);

        int currentStageID = 0;
        if (stageUniqueID != 0)
        {
            if (StageManager.Chapter == chapterID)
            {
                currentStageID = Stage.GetIntColumn(stageUniqueID, FieldStageInfo.FIELD.STAGE_ID);
                // Example: last cleared stage 10 in this chapter means no node here is current;
                // last cleared 4 makes stage 5 current.
                if (currentStageID == 10)
                    return false;

                currentStageID++;
            }
            else
            {
                currentStageID = 1;
            }
        }
        else
        {
            currentStageID = 1;
        }

        if (stageID == currentStageID)
            return true;
        else
            return false;
    }

    bool IsHeroStage()
    {
        return false;
    }

    bool IsPlayableStage()
    {
        return StageManager.IsPlayableStage(StageManager.Difficulty, stageUniqueID);
    }

    public void OnClick()
    {
        // Whether the click opens the popup is decided by StageManager, not by IsLocked.
        if (IsPlayableStage())
        {
            StageManager.StageUniqueID = stageUniqueID;

            if (stageInfoPopup != null)
                stageInfoPopup.SetActive(true);
        }
        else
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NotEnterableYet"));
        }
    }
}
