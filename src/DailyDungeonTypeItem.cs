/*
 * Shows one daily-dungeon type tab: localized names, an attribute sprite, a background sprite and
 * a countdown of the time left. SetData records the remaining seconds and the realtimeSinceStartup
 * moment it ran, then starts timeLoop. Once a second, timeLoop subtracts the elapsed real time
 * from that figure and refreshes the hour/minute label and the slider. The slider shows the
 * remaining fraction of a 24-hour day.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyDungeonTypeItem : MonoBehaviour
{
    public int         tapNumber;
    private int        dayOfWeek;
    public ushort      dungeonUID;
    public UISprite    spriteAttribute;
    public UISprite    spriteBackground;
    public UILabel     labelDungeonTypeName;
    public UILabel     labelDungeonName;
    public UISlider    sliderRemainTime;
    public UILabel     labelRemainTime;
    public GameObject  spriteCheck;

    string             hourString = string.Empty;
    string             minString = string.Empty;

    private float remainTime;
    private float startTime;
    private float currentTime;

    public void SetData(ushort dungeonUid, int number, int rTime)
    {   
        tapNumber = number;
        remainTime = rTime;        
        dungeonUID = dungeonUid;

        string descKey = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetStringColumn(dungeonUid, FieldDailyDungeonInfo.FIELD.text_Id, false);        
        int dungeonType = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIntColumn(dungeonUid, FieldDailyDungeonInfo.FIELD.icon_Type);        
        labelDungeonTypeName.text = Localization.Get(descKey);
        // The icon type is cast to the DAILY_DUNGEON enum, and that member's name is used as the
        // localization key.
        labelDungeonName.text = Localization.Get(((TypeDAILYDUNGEON.DAILY_DUNGEON)dungeonType).ToString());

        spriteAttribute.spriteName = string.Format("Lobby_attribute_large_0{0}", ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIconAttributByType((int)dungeonType));
        spriteBackground.spriteName = string.Format("Adv1_{0}", ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIconIndexByType((int)dungeonType));
        
        // The fraction of 86400 seconds; for example, 43200 seconds left gives 0.5.
        sliderRemainTime.value = remainTime / 86400f;
        string releaseDescKey = string.Empty;

        TimeSpan remainDataTime = TimeSpan.FromSeconds(remainTime);

        

        hourString = Localization.Get("Hour");
        minString = Localization.Get("Minute");

        // Only the Hours and Minutes parts are shown, so 5430 seconds reads as 1 hour 30 minutes
        // and whole days are not shown.
        labelRemainTime.text = string.Format("{0}" +hourString+" {1}" +minString, remainDataTime.Hours, remainDataTime.Minutes);
        // realtimeSinceStartup ignores Time.timeScale, so the countdown keeps running while the
        // game is paused.
        startTime = Time.realtimeSinceStartup;

        StartCoroutine(timeLoop());

    }

    IEnumerator timeLoop()
    {
        // The loop has no exit; it runs until Unity stops the coroutine, for example when this
        // object is disabled or destroyed.
        while (true)
        {
            yield return new WaitForSeconds(1f);

            currentTime = Time.realtimeSinceStartup;

            // The elapsed time is measured from the last SetData call, not from each tick.
            float realemainTime = remainTime - (currentTime - startTime);

            if (realemainTime >=0)
            {
                TimeSpan dataTime = TimeSpan.FromSeconds(realemainTime);
                labelRemainTime.text = string.Format("{0}" + hourString + " {1}" + minString, dataTime.Hours, dataTime.Minutes);
                sliderRemainTime.value = realemainTime / 86400f;
            }
            else
            {
                // Once the time is used up, every tick shows zero hours and minutes and an empty
                // slider.
                labelRemainTime.text = string.Format("{0}" + hourString + " {1}" + minString, 0, 0);
                sliderRemainTime.value = 0;
            }
            
        }



    }



    public void SetCheck(bool visible)
    {
        spriteCheck.SetActive(visible);
    }
}
