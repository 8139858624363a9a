/*
 * Defines the numeric identifiers for packet types and two stat records with a fixed byte layout.
 * EPacketDefine gives every message name an integer, in one contiguous block from 1 to 82 and a
 * second block from 0xF000 up. HeroStatInfo and HeroItemStatInfo use sequential layout with
 * Pack=1, so when marshalled their fields lie back to back in declaration order with no padding.
 * Neither struct has a string or char field, so the Unicode CharSet setting does not change either
 * layout.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;


#region Enum


/// <summary>
/// Has no access modifier, so it is internal to its assembly. Every member except EPacket_Max has
/// an explicit value, so adding or removing one member never renumbers another.
/// </summary>
enum EPacketDefine
{
	/// <summary>
	/// Zero is the default of any enum, so an unset EPacketDefine variable reads as EPacket_None.
	/// </summary>
	EPacket_None = 0,
	// User(Client-DBAgent-DBExecutor) - 10
	EPacket_ConnectionCheckReq				= 1,
	/// <summary>
	/// Most operations take consecutive Req, Ack and Nak numbers, here 2, 3 and 4. Some have only a
	/// Req and an Ack, such as 9 and 10, and a few are a lone Ack, such as EPacket_CharacterAck at
	/// 8.
	/// </summary>
	EPacket_InsertAccountReq				= 2,
	EPacket_InsertAccountAck				= 3,
	EPacket_InsertAccountNak				= 4,
	EPacket_LoginReq						= 5,
	EPacket_LoginAck						= 6,
	EPacket_LoginNak						= 7,
	EPacket_CharacterAck					= 8,
	EPacket_InventoryInfoReq				= 9,
	EPacket_InventoryInfoAck				= 10,
	EPacket_CharacterHeroReq				= 11,
	EPacket_CharacterHeroAck				= 12,
	EPacket_CharacterHeroStatReq			= 13,
	EPacket_CharacterHeroStatAck			= 14,
	EPacket_CharacterHeroItemStatReq		= 15,
	EPacket_CharacterHeroItemStatAck		= 16,
	EPacket_CharacterHeroSkillReq			= 17,
	EPacket_CharacterHeroSkillAck			= 18,
	EPacket_ScenarioStageStartReq			= 19,
	EPacket_ScenarioStageStartAck			= 20,
	EPacket_ScenarioStageClearReq			= 21,
	EPacket_ScenarioStageClearAck			= 22,
	EPacket_DailyRewardReq					= 23,
	EPacket_DailyRewardAck					= 24,
	EPacket_ScenarioStageClearInfoAck		= 25,
	EPacket_GachaOpenReq					= 26,
	EPacket_GachaOpenAck					= 27,
	EPacket_GachaOpenNak					= 28,
	EPacket_ChattingChannelReq				= 29,
	EPacket_ChattingChannelAck				= 30,
	EPacket_ChattingChannelNak				= 31,
	EPacket_WhisperReq						= 32,
	EPacket_WhisperAck						= 33,
	EPacket_WhisperNak						= 34,
	EPacket_ChattingReq						= 35,
	EPacket_ChattingAck						= 36,
	EPacket_ChattingNak						= 37,
	EPacket_HeroPieceDropReq				= 38,
	EPacket_HeroPieceDropAck				= 39,
	EPacket_HeroPieceDropNak				= 40,
	EPacket_HeroEvolutionReq				= 41,
	EPacket_HeroEvolutionAck				= 42,
	EPacket_HeroEvolutionNak				= 43,
	EPacket_HeroEquipmentStickingReq		= 44,
	EPacket_HeroEquipmentStickingAck		= 45,
	EPacket_HeroEquipmentStickingNak		= 46,
	EPacket_ItemCombineReq					= 47,
	EPacket_ItemCombineAck					= 48,
	EPacket_ItemCombineNak					= 49,
	EPacket_HeroOpenReq						= 50,
	EPacket_HeroOpenAck						= 51,
	EPacket_HeroOpenNak						= 52,
	EPacket_HeroPromotionReq				= 53,
	EPacket_HeroPromotionAck				= 54,
	EPacket_HeroPromotionNak				= 55,
	EPacket_EnchantItemReq					= 56,
	EPacket_EnchantItemAck					= 57,
	EPacket_EnchantItemNak					= 58,
	EPacket_UserMissionInfoReq				= 59,
	EPacket_UserMissionInfoAck				= 60,
	EPacket_MissionBeginReq					= 61,
	EPacket_MissionBeginAck					= 62,
	EPacket_MissionBeginNak					= 63,
	EPacket_MissionRewardReq				= 64,
	EPacket_MissionRewardAck				= 65,
	EPacket_MissionRewardNak				= 66,
	EPacket_SkillUpgradeReq					= 67,
	EPacket_SkillUpgradeAck					= 68,
	EPacket_SkillUpgradeNak					= 69,
	EPacket_AdditionalMissionInfoAck		= 70,
	EPacket_MissionResultReq				= 71,
	EPacket_MissionResultAck				= 72,
	EPacket_MissionResultNak				= 73,
	EPacket_MercenaryInfoAck				= 74,
	EPacket_GMCheatReq						= 75,
	EPacket_GMCheatAck						= 76,
	EPacket_GMCheatNak						= 77,
	EPacket_GMCheatItemAck					= 78,
	EPacket_GMCheatHeroInfoAck				= 79,
	EPacket_ChapterAchieveReq				= 80,
	EPacket_ChapterAchieveAck				= 81,
	EPacket_ChapterAchieveNak				= 82,


	// Inter Event
	EPacket_IE_EventTicAck					= 0xF000,
	/// <summary>
	/// The second block begins at 0xF000, which is 61440, so the values 83 through 61439 are
	/// unassigned.
	/// </summary>
	EPacket_IE_CloseSocketAck				= 0xF001,

	EPacket_ClientInternalCommandCloseSocketAck		= 0xF002,

	// Login Close
	EPacket_CloseConnectionReq						= 0xF003,
	EPacket_CloseConnectionAck						= 0xF004,
	EPacket_CloseConnectionNak						= 0xF005,

	// DBAgent-DBExecutor
	EPacket_DBGetLoginReq							= 0xF006,
	EPacket_DBGetLoginAck							= 0xF007,
	EPacket_DBGetFriendListReq						= 0xF008,
	EPacket_DBGetCharacterReq						= 0xF009,
	EPacket_DBGetCharacterAck						= 0xF00A,
	EPacket_DBUpdateCharacterReq					= 0xF00B,
	EPacket_DBGetCharacterInventoryReq				= 0xF00C,
	EPacket_DBUpdateCharacterInventoryReq			= 0xF00D,
	EPacket_DBGetCharacterHeroAck					= 0xF00E,
	EPacket_DBInsertCharacterHeroReq				= 0xF00F,
	EPacket_DBUpdateCharacterHeroReq				= 0xF010,
	EPacket_DBGetCharacterHeroStatAck				= 0xF011,
	EPacket_DBInsertCharacterHeroStatReq			= 0xF012,
	EPacket_DBUpdateCharacterHeroStatReq			= 0xF013,
	EPacket_DBGetCharacterHeroSkillAck				= 0xF014,
	EPacket_DBInsertCharacterHeroSkillReq			= 0xF015,
	EPacket_DBUpdateCharacterHeroSkillReq			= 0xF016,
	EPacket_DBInsertDailyRewardReq					= 0xF017,
	EPacket_DBGetScenarioStageClearInfoReq			= 0xF018,
	EPacket_DBGetScenarioStageClearInfoAck			= 0xF019,
	EPacket_DBUpdateScenarioStageClearInfoReq		= 0xF01A,
	EPacket_DBGetScenarioChapterInfoReq				= 0xF01B,
	EPacket_DBGetScenarioChapterInfoAck				= 0xF01C,
	EPacket_DBGetScenarioChapterInfoNak				= 0xF01D,
	EPacket_DBUpdateScenarioChapterInfoReq			= 0xF01E,
	EPacket_DBGetMissionAppearInfoReq				= 0xF01F,
	EPacket_DBGetMissionAppearInfoAck				= 0xF020,
	EPacket_DBGetMissionClearInfoReq				= 0xF021,
	EPacket_DBGetMissionClearInfoAck				= 0xF022,
	EPacket_DBGetMissionStartedInfoReq				= 0xF023,
	EPacket_DBGetMissionStartedInfoAck				= 0xF024,
	EPacket_DBUpdateMissionAppearInfoReq			= 0xF025,
	EPacket_DBUpdateMissionClearInfoReq				= 0xF026,
	EPacket_DBUpdateMissionClearInfoAck				= 0xF027,
	EPacket_DBUpdateMissionClearInfoNak				= 0xF028,
	EPacket_DBUpdateMissionStartedInfoReq			= 0xF029,
	EPacket_DBUpdateMissionStartedInfoAck			= 0xF02A,
	EPacket_DBUpdateMissionStartedInfoNak			= 0xF02B,
	EPacket_DBGetMercenaryInfoAck					= 0xF02C,
	EPacket_DBUpdateMercenaryInfoReq				= 0xF02D,
	EPacket_DBUpdateMercenaryInfoAck				= 0xF02E,
	EPacket_DBInsertAccountReq						= 0xF02F,
	EPacket_DBInsertAccountAck						= 0xF030,
	EPacket_DBInsertAccountNak						= 0xF031,
	/// <summary>
	/// Its implicit value is one more than 0xF031, that is 0xF032 or 61490. It marks the top of the
	/// range and is far larger than the number of members, so it is not a member count.
	/// </summary>
	EPacket_Max,
};

#endregion


#region User(Client-DBAgent-DBExecutor)

/// <summary>
/// Four uint fields fill bytes 0 to 15 and eleven ushort fields fill bytes 16 to 37, so with Pack=1
/// the struct is 58 bytes. Default packing would insert two bytes before m_ulCounter and make it
/// 60.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack=1, CharSet=CharSet.Unicode)]
public struct HeroStatInfo
{
	public uint		m_ulMaxHP;										// 체력
	public uint		m_ulPhysicalAttack;								// 물리 공격력
	public uint		m_ulMagicAttack;								// 마법 공격력
	public uint		m_ulDefence;									// 방어력
	public ushort	m_usJump;										// 점프 지수
	public ushort	m_usAttackRange;								// 공격 범위
	public ushort	m_usMoveRange;									// 이동 범위
	public ushort	m_usActionSpeed;								// 공격 속도
	public ushort	m_usCritical;									// 치명
	public ushort	m_usCritical_DMG_UP;							// 치명타
	public ushort	m_usResist;										// 저항
	public ushort	m_usDodge;										// 회피
	public ushort	m_usVamp;										// 흡혈
	public ushort   m_usBlock;										// 피해막기 확률
	public ushort	m_usBlock_DMG_Down;								// 피해막기 피해 감소 확률
	/// <summary>
	/// Starts at offset 38 only because of Pack=1. Adding, removing or reordering any field above
	/// shifts this offset and every later one.
	/// </summary>
	public uint		m_ulCounter;									// 반격
	public uint		m_ulPenetrate;									// 관통
	public uint		m_ulPenetration;								// 비투과
	public uint		m_ulHPRegenStage;								// HP 비전투 재생성
	public uint		m_ulHPRegenTurn;								// HP 전투 재생성
}
/// <summary>
/// Eight uint fields fill bytes 0 to 31, ten ushort fields fill bytes 32 to 51 and five uint fields
/// fill bytes 52 to 71, 72 bytes in all. Because 52 is already a multiple of four, default packing
/// would give the same layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack=1, CharSet=CharSet.Unicode)]
public struct HeroItemStatInfo
{
	public uint		m_ulMaxHP;										// 체력
	/// <summary>
	/// Each Rate field sits right after its base stat, which puts m_ulMagicAttack at offset 16 here
	/// against 8 in HeroStatInfo, so a buffer of one struct cannot be read as the other.
	/// </summary>
	public uint		m_ulMaxHPRate;									// 체력(퍼센트(%))
	public uint		m_ulPhysicalAttack;								// 물리 공격력
	public uint		m_ulPhysicalAttackRate;							// 물리 공격력(퍼센트(%))
	public uint		m_ulMagicAttack;								// 마법 공격력
	public uint		m_ulMagicAttackRate;							// 마법 공격력(퍼센트(%))
	public uint		m_ulDefence;									// 방어력
	public uint		m_ulDefenceRate;								// 방어력(퍼센트(%))
	/// <summary>
	/// There is no m_usAttackRange here, so m_usMoveRange follows m_usJump directly, at offset 34.
	/// </summary>
	public ushort	m_usJump;										// 점프 지수
	public ushort	m_usMoveRange;									// 이동 범위
	public ushort	m_usActionSpeed;								// 공격 속도
	public ushort	m_usCritical;									// 치명	
	public ushort	m_usCritical_DMG_UP;							// 치명타
	public ushort	m_usResist;										// 저항
	public ushort	m_usDodge;										// 회피
	public ushort	m_usVamp;										// 흡혈
	public ushort	m_usBlock;										// 피해막기 확률
	public ushort	m_usBlock_DMG_Down;								// 피해막기 피해 감소 확률
	public uint		m_ulCounter;									// 반격
	public uint		m_ulPenetrate;									// 관통
	public uint		m_ulPenetration;								// 비투과
	public uint		m_ulHPRegenStage;								// HP 비전투 재생성
	public uint		m_ulHPRegenTurn;								// HP 전투 재생성
}

#endregion
