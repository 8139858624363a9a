/*
 * Lists table indexes as one enum numbered from 0 in declaration order, grouped by a prefix before
 * the first underscore that is also a group name in ClientTDBDefine.ClientTDBPath. The last real
 * entry is followed by MAX_TABLE_INDEX as the count and TDB_MAX as its alias. Because no member
 * has an explicit value, inserting or removing an entry shifts the number of every entry after it.
 */
using System;

/////////////////////////////////////////////////////////////
//! Define TDB Table Index 
/////////////////////////////////////////////////////////////
public class DefineTdbTableIndex
{
	/////////////////////////////////////////////////////////////
	//                          Enum Type
	/////////////////////////////////////////////////////////////

	public enum TDB_TABLE_INDEX_FLAG
	{
		Account_Account_Exp,
		Account_Contents_Open,
		Account_Account_Setting,
		Account_Npc_Info,
		Account_Attendance_Check,
		Account_Mail_Info,
		Account_LOADINGSCREEN,
		Account_TIPLIST,
		Account_Help,
		Account_Account_Change_Reward,
		Account_Image_Manager,
		Account_Atlas_Manager,
		Account_Guide_Quest,

		/// <summary>
		/// Chapter_Chapter is 13, after the thirteen Account entries numbered 0 to 12.
		/// </summary>
		Chapter_Chapter,

		Hero_Hero,
		Hero_Hero_Exp,
		Hero_Hero_Stat,	
		Hero_Hero_Evolve,
		Hero_Skin_Info,
		Hero_Hero_Power_Grade,
		Hero_HERO_DIALOGUE,
		Hero_Hero_Contents_Cost,
		Hero_HERO_MAXLEVEL,

		Item_Equipment,					
		Item_Equipment_Enchant,
		Item_Equipment_Status,			
		Item_Equipment_Enchant_Status,	
		Item_Equipment_Random_Status,			
		Item_Accessary_Combine,
		Item_Gacha,				
		Item_Gacha_Result,			
		Item_Material,					
		Item_Weapon_Ult_Enchant_Info,
		Item_Weapon_Upgrade,
		Item_Inven_Slot_Expansion,
		Item_Convert_Random_Option,

		Monster_Monster,				
		Monster_Monster_Spawn,			
		Monster_Monster_Stat,			
		Monster_Boss_Pattern,			

		Reward_Reward ,					
		Reward_Reward_Group_ID,			

		Scene_Scene_info,				

		Skill_Skill,					
		Skill_Fx_Result,				
		Skill_Skill_Dark,				
		Skill_Skill_Light,				
		Skill_Skill_Fire,				
		Skill_Skill_Water,				
		Skill_Skill_Wind,				
		Skill_Attack,					
		Skill_Buff,						
		Skill_CC,						
		Skill_Skill_Monster,			
		Skill_Attack_Monster,			
		Skill_Buff_Monster,				
		Skill_CC_Monster,				
		
		Stage_Stage_Info,				
		Stage_TREASURE_BOX_INFO,		
		Stage_BARDSCENARIO_INFO,		

		/// <summary>
		/// Battle sits after Stage here though it is second in ClientTDBPath; numbers follow this
		/// enum's own order only.
		/// </summary>
		Battle_PVP_Info,				
		Battle_PVP_TIER_INFO,			
		Battle_Emotion_Info,			 
		Battle_Battle_Rule,				

		DailyDungeon_Daily_Dungeon_Info,

		Store_Store,
		Store_Hero_Unlock,
		Store_Hero_Unlock_Info,
		Store_Gacha_Store,

		Achievement_Achievement, 
		Achievement_Missions_Pattern, 

		Raid_Raid_Info, 

		/// <summary>
		/// MAX_TABLE_INDEX equals the entry count, 72; adding a member before it raises this value
		/// and TDB_MAX with it.
		/// </summary>
		MAX_TABLE_INDEX,
		TDB_MAX = MAX_TABLE_INDEX,
	}
}
