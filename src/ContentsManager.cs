/*
 * Keeps one shared record of a content unlock waiting to be shown, and answers whether a content
 * is open. The two Check methods look up a ContentsOpen table row by account level or by cleared
 * stage; when a row exists, they fill the record with its type, row ID and event scene and mark it
 * reserved. IsFirstOpened then matches a content against that reservation, and ClearOpenContents
 * resets the record once it is handled. IsOpenedContents ignores the record and asks the table,
 * using the current account level and last cleared stage.
 */
using UnityEngine;
using TypeCONTENTS;

public class ContentsManager : ISingletonDontDestroy<ContentsManager>
{
    /// <summary>
    /// Static and shared by every caller; each successful Check call overwrites it, so a second
    /// match before ClearOpenContents replaces the first.
    /// </summary>
    public static OpenContents openContents = new OpenContents();

    public void Init()
    {
        if (ClientGlobalDefine.clientOnly)
        {
            TestSetting();
        }
    }

    /// <summary>
    /// Call after a reserved unlock has been handled, so that IsFirstOpened and IsOpenReserve stop
    /// reporting it.
    /// </summary>
    public static void ClearOpenContents()
    {
        openContents.type = CONTENTS.CONTENTS_INIT;
        openContents.id = 0;
        openContents.isReserve = false;
        openContents.eventScene = string.Empty;
    }
    
    public static bool IsOpenReserve()
    {
        return openContents.isReserve;
    }

    public static string GetEventScene()
    {
        return openContents.eventScene;
    }
    
    public static void ResetEventScene()
    {
        openContents.eventScene = string.Empty;
    }

    public static bool IsOpenedContents(CONTENTS _contents)
    {
        int masterLevel = AccountDataManager.level;
        int lastClearedStageUnqiueID = StageManager.GetLastClearedStageUniqueID();
        return ClientTableDataBaseDefine.ContentsOpen.IsOpenableContents(_contents, lastClearedStageUnqiueID, masterLevel);
    }

    /// <summary>
    /// True only while an unlock is reserved and its type equals the given content.
    /// </summary>
    public static bool IsFirstOpened(CONTENTS _contents)
    {
        if (openContents == null)
        {
            return false;
        }

        if (openContents.isReserve == true && openContents.type == _contents)
        {
            return true;
        }

        return false;
    }

    public static bool CheckOpenableContentsByAccountLevel(int _accountLevel)
    {
        if (openContents == null)
        {
            return false;
        }

        // A unique ID of 0 is treated as no matching row, so the record is left unchanged.
        int contentsOpenUniqueID = ClientTableDataBaseDefine.ContentsOpen.GetUniqueIDByAccountLevel(_accountLevel);
        if (contentsOpenUniqueID == 0)
        {
            return false;
        }

        openContents.isReserve = true;
        openContents.id = contentsOpenUniqueID;
        openContents.type = (CONTENTS)ClientTableDataBaseDefine.ContentsOpen.GetIntColumn(contentsOpenUniqueID, FieldContentsOpen.FIELD.CONTENTS_TYPE);
        openContents.eventScene = ClientTableDataBaseDefine.ContentsOpen.GetStringColumn(contentsOpenUniqueID, FieldContentsOpen.FIELD.EVENT_SCENE, false);

        return true;
    }

    public static bool CheckOpenableContentsByStageClear(int _stageUniqueID)
    {
        if (openContents == null)
        {
            return false;
        }

        int contentsOpenUniqueID = ClientTableDataBaseDefine.ContentsOpen.GetUniqueIDByStageID(_stageUniqueID);
        if (contentsOpenUniqueID == 0)
        {
            return false;
        }
     
        openContents.isReserve = true;
        openContents.id = contentsOpenUniqueID;
        openContents.type = (CONTENTS)ClientTableDataBaseDefine.ContentsOpen.GetIntColumn(contentsOpenUniqueID, FieldContentsOpen.FIELD.CONTENTS_TYPE);
        openContents.eventScene = ClientTableDataBaseDefine.ContentsOpen.GetStringColumn(contentsOpenUniqueID, FieldContentsOpen.FIELD.EVENT_SCENE, false);

        return true;
    }

    /// <summary>
    /// Writes the stage and account level required by the content's row into the two ref arguments,
    /// overwriting whatever they held.
    /// </summary>
    public static void GetClearCondition(CONTENTS _contents, ref int _stageUniqueID, ref int _accountLevel)
    {
        int contentsOpenUniqueID = ClientTableDataBaseDefine.ContentsOpen.GetUniqueIDByContents(_contents);
        _stageUniqueID = ClientTableDataBaseDefine.ContentsOpen.GetIntColumn(contentsOpenUniqueID, FieldContentsOpen.FIELD.CONDITION_STAGE_CLEAR);
        _accountLevel = ClientTableDataBaseDefine.ContentsOpen.GetIntColumn(contentsOpenUniqueID, FieldContentsOpen.FIELD.CONDITION_LEVEL);
    }

    protected override void OnDestroy() { }

    private void TestSetting()
    {
    }
}
