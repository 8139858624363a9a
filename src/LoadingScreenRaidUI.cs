/*
 * Fills the raid loading screen for the leader and member teams. Display starts asset-bundle icon
 * loads for both hero grids, writes names, levels and guilds from RaidManager, and shows the
 * object. It then polls InvokeLoadCheck every 0.1 seconds. Once every icon in both grids reports
 * isLoadComplete, polling stops, isLoadingComplete is set, and each hero's star rank and level are
 * drawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadingScreenRaidUI : MonoBehaviour 
{
    // Character UI.
    public UILabel masterLevel;
    public UILabel masterName;
    public UILabel masterGuild;
    public UIGrid masterHeroGrid;

    public UILabel memberLevel;
    public UILabel memberName;
    public UILabel memberGuild;
    public UIGrid memberHeroGrid;
    
    public UISprite monsterSprite;
    
    // =======================================

    [HideInInspector]
    public bool isLoadingComplete;

    // =======================================
    public void Display()
    {
        LoadHeroIcon(TeamMember.FLAG.LEADER);
        LoadHeroIcon(TeamMember.FLAG.MEMBER1);

        DisplayAccountInfo();
        DisplayMonster();

        gameObject.SetActive(true);
        
        // Polling starts with no delay and repeats until InvokeLoadCheck finds all icons loaded or
        // OnDisable cancels it.
        InvokeRepeating("InvokeLoadCheck", 0f, 0.1f);
    }
    /// <summary>
    /// Stops polling if the screen is disabled before all icons have loaded.
    /// </summary>
    void OnDisable()
    {
        CancelInvoke("InvokeLoadCheck");
    }

    void LoadHeroIcon(TeamMember.FLAG _team)
    {
        // A null list from RaidManager leaves this team's grid icons unloaded.
        List<long> heroIDs = RaidManager.GetHeroList(_team);
        if (null == heroIDs)
        {
            return;
        }

        List<Transform> heroGridList = null;

        if (_team == TeamMember.FLAG.LEADER)
            heroGridList = masterHeroGrid.GetChildList();
        else
            heroGridList = memberHeroGrid.GetChildList();

        if (null == heroGridList)
        {
            return;
        }

        // The loop runs over the grid's children, so heroIDs needs at least as many entries as the
        // grid has children, or heroIDs[i] throws. Each long ID is narrowed to int for LoadIcon.
        for (int i = 0; i < heroGridList.Count; ++i)
        {
            HeroSlot_AssetBundleIcon heroIcon = heroGridList[i].GetComponent<HeroSlot_AssetBundleIcon>();
            if (null == heroIcon)
            {
                continue; 
            }
            heroIcon.LoadIcon((int)heroIDs[i]);
        }
    }

    void InvokeLoadCheck()
    {
        bool isLoadCompleteMaster = true;
        bool isLoadCompleteMember = true;

        List<Transform> heroGridListMaster = masterHeroGrid.GetChildList();
        // Children without a HeroSlot_AssetBundleIcon are skipped, so a grid with no such icons
        // counts as loaded.
        for (int i = 0; i < heroGridListMaster.Count; ++i)
        {
            HeroSlot_AssetBundleIcon heroIcon = heroGridListMaster[i].GetComponent<HeroSlot_AssetBundleIcon>();
            if (null == heroIcon)
                continue;

            if (heroIcon.isLoadComplete == false)
                isLoadCompleteMaster = false;
        }

        List<Transform> heroGridListMember = memberHeroGrid.GetChildList();
        for (int i = 0; i < heroGridListMember.Count; ++i)
        {
            HeroSlot_AssetBundleIcon heroIcon = heroGridListMember[i].GetComponent<HeroSlot_AssetBundleIcon>();
            if (null == heroIcon)
                continue;

            if (heroIcon.isLoadComplete == false)
                isLoadCompleteMember = false;
        }

        if (isLoadCompleteMaster == true && isLoadCompleteMember == true)
        {
            isLoadingComplete = true;
            CancelInvoke("InvokeLoadCheck");
            
            // 마스터 팀원 순서대로 영웅 정보를 출력.
            DisplayHeroList(TeamMember.FLAG.LEADER);
            DisplayHeroList(TeamMember.FLAG.MEMBER1);
        }
    }
    void DisplayAccountInfo()
    {
        masterName.text = RaidManager.MasterName;
        masterLevel.text = RaidManager.MasterLevel.ToString();
        masterGuild.text = RaidManager.MasterGuild;

        memberName.text = RaidManager.MemberName;
        memberLevel.text = RaidManager.MemberLevel.ToString();
        memberGuild.text = RaidManager.MemberGuild;
    }
    void DisplayHeroList(TeamMember.FLAG _team)
    {
        List<long> heroIDs = RaidManager.GetHeroList(_team);
        if (null == heroIDs)
            return;

        List<Transform> heroGridList = null;

        if (_team == TeamMember.FLAG.LEADER)
        {
            heroGridList = masterHeroGrid.GetChildList();
        }            
        else
        {
            heroGridList = memberHeroGrid.GetChildList();
        }            

        if (null == heroGridList)
            return;

        for (int i = 0; i < heroGridList.Count; ++i)
        {
            HeroSlot_AssetBundleIcon heroIcon = heroGridList[i].GetComponent<HeroSlot_AssetBundleIcon>();
            if (null == heroIcon)
                continue; 
            
            heroIcon.Display(heroIDs[i]);

            int starRank    = 0;
            int mainJob     = 0;
            int level       = 0;
            int maxLevel    = 0;

            // The player's own heroes are read from AcquiredUnitList server stats. The other
            // team's heroes come from RaidManager's picked-hero data, which has no max level, so 0
            // is passed.
            if (_team == RaidManager.PlayerTeam)
            {
                ServerStat serverStat = AcquiredUnitList.Instance.GetHeroServerStat(heroIDs[i]);
                // A missing entry skips the star rank and level for this slot, but Display has
                // already run for it above.
                if (null == serverStat)
                    continue; 

                starRank    = serverStat.starRank;
                mainJob     = ClientTableDataBaseDefine.Hero.GetintColumn(serverStat.uniqueID, FieldHero.FIELD.MAINJOB);
                level       = serverStat.level;
                maxLevel    = serverStat.maxLevel;
            }
            else
            {
                OtherPlayerPickHeroData pickHeroData = RaidManager.GetOtherPlayerPickHero((int)heroIDs[i]);
                if (null == pickHeroData)
                    continue;

                starRank    = pickHeroData.starRank;
                mainJob     = ClientTableDataBaseDefine.Hero.GetintColumn(pickHeroData.heroID, FieldHero.FIELD.MAINJOB);
                level       = pickHeroData.level;
                maxLevel    = 0;
            }

            heroIcon.SetStarRank(starRank, mainJob);
            heroIcon.SetLevel(level, maxLevel);
        }
    }
    void DisplayMonster()
    {
    }
}
