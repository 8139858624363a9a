/*
 * Sets up one daily-dungeon stage entry from table data and controls whether clicking it enters
 * the stage. SetData reads the stage ID, icon type and level for the given uid from
 * Daily_Dungeon_Info, takes the name key from the Stage table, and picks both sprites from the
 * icon type. OnClick does nothing until SetLockLayer(false) clears the lock. After that it stores
 * the stage ID in StageManager and passes the uid to the callback.
 */
using System;
using UnityEngine;

public class DailyDungeonStageItem : MonoBehaviour
{
    public delegate void DungeonEnter(ushort dungeonEnterUid);

    public ushort _dungeonUid;
    public UISprite spriteBackground;
    public UISprite rewardIcon;
    public GameObject LockLayer;
    public UILabel labelStageName;       // 'Stage_Info' table referger
    public Transform slotPos;
    public BoxCollider2D boxCollider;

    private GameObject stageInfoPopup;    
    /// <summary>
    /// Starts true, so clicks are ignored until SetLockLayer(false) runs.
    /// </summary>
    private bool locked = true;

    public int    dungeonID;    
    private int   dungeonType;
    public int    dungeonLevel;
    private System.Action _callBack;

    private DungeonEnter callBackDungeonEnter;


    public void SetData(ushort dungeonUid, DungeonEnter callBack = null)
    {
        _dungeonUid = dungeonUid;        
        callBackDungeonEnter = callBack;
        dungeonID = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIntColumn(_dungeonUid, FieldDailyDungeonInfo.FIELD.enter_Stage_ID);        
        dungeonType = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIntColumn(_dungeonUid, FieldDailyDungeonInfo.FIELD.icon_Type);
        dungeonLevel = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIntColumn(_dungeonUid, FieldDailyDungeonInfo.FIELD.level);

        string descKey = ClientTableDataBaseDefine.Stage.GetStringColumn(dungeonID, FieldStageInfo.FIELD.name, false);

        string stageinfoKey = string.Format(descKey + "{0}", dungeonID);
        labelStageName.text = Localization.Get(descKey);

        // The background name wraps the icon index for the type; for example, an index of 3 gives
        // "Adv2_3_bg", while the reward icon uses the raw type number.
        spriteBackground.spriteName = "Adv2_" + ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIconIndexByType(dungeonType) + "_bg";
        rewardIcon.spriteName = "Adv2_" + dungeonType;
    }

    public void SetLockLayer(bool visible)
    {
        LockLayer.gameObject.SetActive(visible);
        locked = visible;
    }

    public void OnClick()
    {
        if (locked == true)
        {
            return;
        }

        StageManager.StageUniqueID = dungeonID;
        // If SetData got no callback, a click still sets StageManager.StageUniqueID but nothing
        // else happens.
        callBackDungeonEnter?.Invoke(_dungeonUid);


    }
}
