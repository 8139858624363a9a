/*
 * Holds the client's shared tuning constants, asset, layer and sprite names, NGUI color tags and
 * enums, along with static helpers that UI and battle code call to turn table IDs into icons,
 * names, colors and stat figures. Most helpers read a row through ClientTableDataBaseDefine, pick
 * a localized string with Localization.Get, and push the result into an NGUI widget.
 * CheckAtlasSprite is the common step that binds a sprite to an atlas, or to a fallback icon when
 * the atlas lacks the name. The combat power, enchant and option helpers read account and
 * inventory state from the AcquiredUnitList and ItemDataManager singletons. The mutable shared
 * state is the public static flags, factors and colors, plus the scene root transforms that
 * GetRoot caches.
 */
using UnityEngine;
using System;

using System.Text;
using System.Collections.Generic;

/// <summary>
/// 클라이언트에서만 사용하는 공통 정의.
/// </summary>
public class ClientGameDefine : UnityEngine.MonoBehaviour
{
	#region [ 공통 상수 ]

	/// <summary>
	/// Length of every per-hero stat array built in this class. The combat power helpers read index
	/// 6 as attack range and index 7 as move range, and sum indices 1 through 19, so index 0 never
	/// counts toward power.
	/// </summary>
	public const int	unitStatusCount = 20;
	public const int	maxUnitLevel = 99;
	public const int	maxMapStarCount = 3; // 맵당 최대 3개의 별을 획득할 수 있다.
	public const int	stageCountPerChapter = 10;
	public const int	stageCountChaosLibrary = 20;
	public const int	maxDailyDungeonEnterCount = 3;
	/// <summary>
	/// Star rank ceiling for heroes; the item ceiling below has the same value but is a separate
	/// constant, so changing one leaves the other alone.
	/// </summary>
	public const int	maxUnitStarRank = 6;
	/// <summary>
	/// Item grade ceiling. IsEnableCraftItem requires a grade of at least 6, while
	/// CheckPromotionItem offers promotion only to grades below 6, so the two checks never pass for
	/// the same grade.
	/// </summary>
	public const int	maxItemStarRank = 6;
	public const int	maxEquipmentItemCount = 6;
	/// <summary>
	/// Size of the reward type and ID arrays in DisplayObtainableItemIcon, which fills exactly five
	/// entries from the stage's REWARD_TYPE_1..5 and REWARD_ID_1..5 columns.
	/// </summary>
	public const int	maxRewardItemCount = 5;
	public const int	maxBardRewardCount = 3;
	public const int	maxBardStageCountInChapter = 6;
	/// <summary>
	/// GetSkillType casts indices 0 to 4 straight to Hero_Skill.FLAG and maps 5 and above to
	/// ACTIVE01.
	/// </summary>
	public const int	maxSkillCount = 5; // 스킬 수. 스킬 슬롯 수는 이보다 작다.
	public const bool	cameraOrthoGraphic = true;
	public const int	needSlotCountToBattleStart = 4;
	public const float	resourceMenuHideTime = 0.5f;
	/// <summary>
	/// Limit on base options. ShowItemDefaultOption and the ItemInfo overload of GetItemOption give
	/// up when more than six nonzero stat columns are found.
	/// </summary>
	public const int	maxItemOptionCount = 6;
	/// <summary>
	/// Number of random option slots read from ItemInfo.randomType and ItemInfo.randomValue, so
	/// both arrays must hold at least three entries.
	/// </summary>
	public const int	maxItemRandomOptionCount = 3;
	public const int	maxStakGold = 999999999;
	public const int	maxResearchSlotCount = 4;
	public const int	maxArenaRankingPage = 4;
	public const int	maxArenaRankInfoCountPerPage = 30;
	public const int	maxItemGuidListRow = 5;
	public const int	arenaChampionScore = 5000;
	public const int	maxRaidStageCount = 3;
	public const int	maxRaidHeroCount = 3;
	public const int	maxAdventureShopSlotCount = 10;
	/// <summary>
	/// 3600 seconds, so the adventure shop resets once an hour.
	/// </summary>
	public const uint	adventureShopResetTime = 3600; // 1초 단위
	public const int	goldItemID = 1;
	public const int	garnetItemID = 2;
	public const int	maxDecompositionCount = 10;
	public const int	maxItemBulkSaleCount = 15;
	public const int	maxItemPromotionMaterialCount = 5;
	public const int	maxRecentlyFomula = 6;	//최근에 사용한 조합식.

	public const float	pageCamerDepth = 9.0f; 
	public const float	popupCamerDepth = 21.0f; 
	
	public const int	maxMailSlot = 300;
	public const int	maxMailCountPerPage = 30;
	public const int	maxMailItemCullPage = 6;
	/// <summary>
	/// 365 * 10 evaluates to 3650 days at compile time.
	/// </summary>
	public const uint	maxMailUnlimitedDay = 365 * 10;

	// 전투관련 설정값.
	public const float	unitAnimationPlaySpeed = 1; // 애니메이션 재생 속도.
	public const float	battleDefaultPlaySpeed = 1.2f; // 전투 기본 재생 속도.
	/// <summary>
	/// Compared with the 1.2 default, fast forward plays battles 1.5 times as quickly (1.8 / 1.2).
	/// </summary>
	public const float	battleFastPlaySpeed = 1.8f; // 전투 빨리감기 속도.
	public const bool	playerUnbeatable = true;   // 플레이어 무적.
	public const bool	playerOneHitDead = false; // 플레이어 원킬.
	public const bool	enemyOneHitDead = true;   // 적 원킬.
	public const int	minMovePassHeight = 70;	// 낙하시 체력을 잃지 않는 최대 거리. 
	public const float	actionIntervalTime = 0.01f;
    public const float  gameUnitMoveSpeed = 4.0f;
	public const int	maxDeckHeroCount = 4;
	public const int	maxPlayerTeamCount = 5;
	public const int	maxEnemyTeamCount = 5;
	
	// 렌더 설정.
	public const bool	addBloomChecker = true;

	// SkillIndex Max
	public const int battleSkillHaveCount = 4;
	// SkillFx Count;
	public const int skillFxCount = 3;
	public const string circleShadow = "common_Fx_Shadow";

	//Mercenary
	public const int missionHeroInfoSize = 11;
	public const int missionMercenaryInfoSize = 11;

	public const int maxMissionCount = 99;
	public const int maxMissionPartyHeroCount = 3;
	public const int maxMissionPartyMercenaryCount = 6;
	public const int maxMercenarySkill = 4;
	#endregion

	#region " 파일명 - Sound "

	public const string bgm_Main_Title			= "BGM_Main_Title";
	public const string bgm_Lobby				= "BGM_Lobby";
	public const string bgm_Chapter_Select		= "BGM_Chapter_Select";
	public const string bgm_Arena				= "BGM_Arena";
	public const string bgm_Arena_Select_Hero	= "BGM_Arena_Select_Hero";
	public const string bgm_Common_Battle		= "BGM_Common_Battle";
	public const string bgm_Boss_Battle			= "BGM_Boss_Battle";
	public const string bgm_Victory				= "BGM_Victory";
	public const string bgm_Defeat				= "BGM_Defeat";

	#endregion

	#region " 파일명 - Character "

	public const string ani_stand					= "stand";
	public const string ani_idle					= "idle";
	public const string ani_idleclick				= "idle_click";
	public const string ani_battlestand				= "battlestand";
	public const string ani_walk					= "walk";
	public const string ani_run01					= "run01";
	public const string ani_run02					= "run02";
	
	public const string ani_jump01					= "jump01";
	public const string ani_jump02					= "jump02";
	public const string ani_jump03					= "jump03";
	public const string ani_jump04					= "jump04";
	
	public const string ani_attack01				= "attack01";
	public const string ani_attack02				= "attack02";
	public const string ani_skill01					= "skill01";
	public const string ani_skill02					= "skill02";
	public const string ani_skill03					= "skill03";
	public const string ani_skill04					= "skill04";
	public const string ani_phase01					= "phase01";
	public const string ani_phase02					= "phase02";
	public const string ani_phase03					= "phase03";
	public const string ani_phase04					= "phase04";
	public const string ani_phase05					= "phase05";
	/// <summary>
	/// Used with string.Format. Page 2 and skill index 3 give "phase02_skill03". The 0 before each
	/// placeholder is literal text, so a two-digit value such as 10 yields "phase010".
	/// </summary>
	public const string ani_phase_skill				= "phase0{0}_skill0{1}";	// 0:페이지, 1:스킬인덱스

	public const string ani_passive01				= "passive01";
	public const string ani_passive02				= "passive02";
	
	public const string ani_victory					= "victory";
	public const string ani_victory_loop			= "victory_loop";
	
	public const string ani_damage					= "damage";
	public const string ani_dead					= "dead";

	public const string ani_stun					= "stun";
	public const string ani_scenario_shield			= "scenario_shield";
	public const string ani_respawn					= "respawn";

	#endregion

	#region " 파일명 - Layer "

	public const string layer_Player				= "Player";
	public const string layer_Enemy					= "Enemy";
	public const string layer_Land					= "Land";			// 지형
	public const string layer_MapObject				= "Map_Object";
	/// <summary>
	/// These two are layers that Unity defines by default, spelled exactly as Unity names them,
	/// including the space in "Ignore Raycast".
	/// </summary>
	public const string layer_IgnoreRaycast			= "Ignore Raycast";
	public const string layer_Default				= "Default";
	public const string layer_LandTouch				= "Land_Touch";

	public const string layer_UI_Battle				= "UI_Battle";
	public const string layer_UI_Tutorial			= "UI_Tutorial";
	public const string layer_UI_Effect				= "UI_Effect";
	
	
	#endregion

	#region " 파일명 - Shader "

	public const string shader_Grayscale			= "UI/Grayscale";
	public const string shader_Transparent			= "Unlit/Transparent Colored";

	#endregion

	#region " 파일명 - Effect "
	public const string deadFx_DarkElf = "DeadFx_DarkElf";
	public const string deadFx_Demon = "DeadFx_Demon";
	public const string deadFx_Elf = "DeadFx_Elf";

	#endregion

	#region " 파일명 - Atlas "
	public const string oneStarOnSprite = "Lobby_scenario_star_on";
	public const string oneStarOffSprite = "Lobby_scenario_star_off";
	public const string starOnSprite = "Lobby_scenario_clear_star";
	public const string starOffSprite = "Lobby_scenario_star";

	public const string stageNodeStar = "Common_icon_star_off";
	public const string stageNodeClearStar = "Common_icon_star";

	public const string stageNodeClearStarNormalSprite = "Lobby_clear_star_normal";
	public const string stageNodeClearStarEliteSprite = "Lobby_clear_star_elite";
	public const string stageNodeClearStarMythSprite = "Lobby_clear_star_myth";
	public const string stageNodeClearMarkNormalSprite = "Lobby_clear_mark_normal";
	public const string stageNodeClearMarkEliteSprite = "Lobby_clear_mark_elite";
	public const string stageNodeClearMarkMythSprite = "Lobby_clear_mark_myth";

	public const string lockIconSprite = "Lobby_icon_lock";
	public const string unlockIconSprite = "Lobby_icon_unlock";

	public const string heroCheckDefaultType = "Lobby_icon_check";
	public const string heroCheckBlueType = "Lobby_frame_effect_check_1";
	public const string heroCheckRedType = "Lobby_frame_effect_check_2";
	public const string timeArrowBlueType = "Lobby_pvp_arrow_pick_2";
	public const string timeArrowRedType = "Lobby_pvp_arrow_pick_3";

	public const string heroLockBlueType = "Lobby_icon_lock_1";
	public const string heroLockRedType = "Lobby_icon_lock_2";
	public const string heroPickBlueType = "Lobby_icon_pick_1";
	public const string heroPickRedType = "Lobby_icon_pick_2";

	public const string heroCheckDefaultFrame = "Common_frame_metal_r4_effect";
	public const string heroCheckBlueFrame = "Lobby_frame_effect_1";
	public const string heroCheckRedFrame = "Lobby_frame_effect_2";

	public const string itemCheckDefaultType = "Lobby_icon_check";
	public const string itemCheckDisabledType = "Lobby_icon_prohibit";
	public const string itemCheckOrderType = "Lobby_icon_";
	public const string itemCheckDefaultFrame = "Common_frame_metal_r4_effect";
	public const string itemCheckDisabledFrame = "Common_frame_metal_r4_effect";
	public const string itemCheckOrderFrame = "Lobby_default_frame_effect";

	/// <summary>
	/// A prefix rather than a full sprite name. GetUnitClassSprite completes it with the hero's
	/// numeric class through ClientUtilityDefine.StringBuild.
	/// </summary>
	public const string heroroClassType = "Lobby_hero_icon_class_";
	public const string skillTypeActive = "Lobby_icon_active";
	public const string skillTypePassive = "Lobby_icon_passive";
	
	/// <summary>
	/// Small currency icons chosen by GetGoodsIcon. The free garnet entry reuses the paid garnet
	/// sprite name, so both currencies look the same.
	/// </summary>
	public const string itemCategoryCrystalCoin_ = "Common_icon_crystal";
	public const string itemCategoryGold_ = "Common_icon_gold";
	public const string itemCategoryGarnet_ = "Common_icon_garnet";
	public const string itemCategoryFree_Garnet_ = "Common_icon_garnet";
	public const string itemCategoryStageKey_ = "Common_icon_mandolin";
	public const string itemCategoryPVPCoin_ = "Common_icon_arenacoin";
	public const string itemCategoryFriendshipPoint_ = "Common_icon_friendship";
	
	/// <summary>
	/// Large currency icons chosen by GetGoodsIconLarge and looked up in the ITEM_ICONS atlas; free
	/// garnet again shares the garnet sprite.
	/// </summary>
	public const string itemCategoryBigGold_ = "Lobby_big_icon_gold";
	public const string itemCategoryBigGarnet_ = "Lobby_big_icon_garnet";
	public const string itemCategoryBigFree_Garnet_ = "Lobby_big_icon_garnet";
	public const string itemCategoryBigPVPCoin_ = "Lobby_big_icon_arena_coin";
	public const string itemCategoryBigCrystal_ = "Lobby_big_icon_crystal";
	public const string itemCategoryBigFriendship_point_ = "Lobby_big_icon_friendship_point";
	public const string itemCategoryBigMandolin_ = "Lobby_big_icon_mandolin";

	public const string CommonItemGold = "Common_icon_gold";
	public const string CommonItemGarnet = "Common_icon_garnet";
	public const string CommonItemFriendShip = "Common_icon_friendship";
	public const string CommonItemMandolin = "Common_icon_mandolin";
	public const string CommonItemCrystal = "Common_icon_crystal";
	public const string CommonItemArenaCoin = "Common_icon_arenacoin";

    /// <summary>
    /// Prefix to which GetUnitAttributeSprite appends the attribute's numeric value. An attribute
    /// whose value is 3 gives "Lobby_attribute_large_03".
    /// </summary>
    public const string attributeHeroSprite = "Lobby_attribute_large_0";

	public const string Adv1_dailydungeon_ = "Adv1_";
	public const string Adv2_dailydungeon_ = "Adv2_";

	#endregion

	#region " 텍스트 색상 "

	// GUI 컬러코드.
	public const string c_fighterClassColor			= "[D22727FF]";
	public const string c_tankClassColor			= "[D29C27FF]";
	public const string c_mageClassColor			= "[2759D2FF]";
	public const string c_supportClassColor			= "[BBD227FF]";
	public const string c_assassinClassColor		= "[BA27D2FF]";
	public const string c_rangeClassColor			= "[42D227FF]";

	/// <summary>
	/// Attribute tags reuse the class tag values pairwise; for example, fire and fighter both use
	/// D22727FF.
	/// </summary>
	public const string c_fireAttributeColor		= "[D22727FF]";
	public const string c_waterAttributeColor		= "[2759D2FF]";
	public const string c_windAttributeColor		= "[42D227FF]";
	public const string c_lightAttributeColor		= "[D29C27FF]";
	public const string c_darkAttributeColor		= "[BA27D2FF]";

	/// <summary>
	/// Rank tags are in NGUI's [RRGGBBAA] form and match the itemRank_ Color values below. The None
	/// tag B59178 is the same brown that GetEquipmentRankColor uses as its default.
	/// </summary>
	public const string c_itemRankNone				= "[B59178FF]";
	public const string c_itemRankWhite				= "[FFFFFFFF]";
	public const string c_itemRankGreen				= "[80e156FF]";
	public const string c_itemRankBlue				= "[2fcdefFF]";
	public const string c_itemRankViolet			= "[9039e3FF]";
	public const string c_itemRankOrange			= "[ff6215FF]";
	public const string c_itemRankYellow			= "[ffd616FF]";

	public const string _AllMessageColor			= "[fc4485]";
	public const string _SystemMessageColor			= "[ff5b40]";
	public const string _NoticeColor				= "[7feb27]";
	public const string _ChannelInColor				= "[b59178]";
	public const string _UserTipColor				= "[ffd616]";
	public const string UserAlarm_Color_Name		= "[ffd52d]";
	public const string LevelColor					= "[b59178]";
	public const string ConnectColor				= "[ffd616]";

	/// <summary>
	/// Prepended by CheckHavingCurrency to amounts the player cannot afford. UGUITextParsing can
	/// turn such bracket tags into rich text color markup.
	/// </summary>
	public const string lackCurrencyColor			= "[ff0000]";

	#endregion

	#region [ 속성 및 요일 보너스 계수 ]
	/// <summary>
	/// These factors are static and writable rather than const, so any code can change them at run
	/// time. GetUnitAttributeFactor returns whatever value is current, and attributeNoneFactor is
	/// also its fallback for attributes it does not match.
	/// </summary>
	public static float attributeNoneFactor = 2.0f;
	public static float attributeFireFactor = 2.0f;
	public static float attributeWaterFactor = 2.0f;
	public static float attributeWindFactor = 2.0f;
	public static float attributeLightFactor = 2.0f;
	public static float attributeDarknessFactor = 2.0f;
	#endregion

	public static string Replace_BadWord_Wildcard = "*";
	public static byte MESSAGE_SHOW_TIME = 4;
	public static string NumberDivisionCharacter = "/";

	// 적부대 무적 옵션 (임시)
	public static bool enemyUnbeatable = false;
	
	// 맵 로딩 완료까지 기다림
	public static bool loadingSceneComplete = false;

	/// <summary>
	/// Scene roots cached by GetRoot. Each field is filled when GetRoot itself creates the matching
	/// root object, and it stays null until then.
	/// </summary>
	static Transform unitRoot = null;
	static Transform effectRoot = null;
	static Transform singletonRoot = null;
	static Transform dontDestroySingletonRoot = null;

	#region [Color Property]
	// 기본 라벨/프레임 색상.
	public static Color defaultLabel = new Color(181/255.0f, 144/255.0f, 120/255.0f, 1.0f);
	/// <summary>
	/// Channels are written as 0–255 byte values divided by 255.0f because UnityEngine.Color works
	/// in 0–1 floats; for example, 107/255 is about 0.42.
	/// </summary>
	public static Color defaultFrame = new Color(107/255.0f, 85/255.0f, 71/255.0f, 1.0f);
	public static Color highlightLabel = new Color(255/255.0f, 227/255.0f, 190/255.0f, 1.0f);
	public static Color highlightOutlineLabel = new Color(195/255.0f, 70/255.0f, 2/255.0f, 1.0f);

	public static Color reasearchStandbyColor = new Color(255/255.0f, 199/255.0f, 90/255.0f, 1.0f); // FFC75A
	public static Color underReasearchColor = new Color(181/255.0f, 145/255.0f, 200/255.0f, 1.0f); // B591C8
	public static Color reasearchCompleteColor = new Color(255/255.0f, 91/255.0f, 64/255.0f, 1.0f); // FF5B40

	public static Color normalModeColor = new Color(198/255.0f, 225/255.0f, 0/255.0f, 1.0f);
	public static Color eliteModeColor = new Color(255/255.0f, 199/255.0f, 90/255.0f, 1.0f);
	public static Color mythModeColor = new Color(255/255.0f, 0/255.0f, 0/255.0f, 1.0f);

	public static Color windowFrameColor = new Color(107/255.0f, 85/255.0f, 71/255.0f, 1.0f); // 6B5547
	public static Color activedBlue = new Color(76/255.0f, 255/255.0f, 251/255.0f, 1.0f);
	public static Color disabledBlue = new Color(61/255.0f, 170/255.0f, 165/255.0f, 1.0f);
	public static Color outlineBlue = new Color(0/255.0f, 60/255.0f, 255/255.0f, 1.0f);
	/// <summary>
	/// The three-argument Color constructor sets alpha to 1, so this matches the four-argument
	/// entries around it.
	/// </summary>
	public static Color activedRed = new Color(255/255.0f, 0/255.0f, 0/255.0f);
	public static Color disabledRed = new Color(200/255.0f, 0/255.0f, 0/255.0f, 1.0f);
	public static Color outlineRed = new Color(0/255.0f, 0/255.0f, 0/255.0f, 1.0f);

	//아이템 등급별 컬러
	public static Color itemRank_1 = new Color(181/255.0f, 145/255.0f, 120/255.0f, 1.0f);
	/// <summary>
	/// Indexed by the equipment RARING_INDEX values 1 to 6 in GetEquipmentRankColor; rank 2 is
	/// plain white.
	/// </summary>
	public static Color itemRank_2 = Color.white;
	public static Color itemRank_3 = new Color(128/255.0f, 225/255.0f, 86/255.0f, 1.0f);
	public static Color itemRank_4 = new Color(47/255.0f, 205/255.0f, 239/255.0f, 1.0f);
	public static Color itemRank_5 = new Color(144/255.0f, 57/255.0f, 227/255.0f, 1.0f);
	public static Color itemRank_6 = new Color(255/255.0f, 98/255.0f, 21/255.0f, 1.0f);
	public static Color itemOptionColor = Color.white;
	/// <summary>
	/// The grid overload of GetItemOption uses this color for labels whose index is greater than
	/// the base option count, and itemOptionColor for the rest.
	/// </summary>
	public static Color itemRandomOptionColor = new Color(255 / 255.0f, 210 / 255.0f, 190 / 255.0f, 1.0f);

	//영웅 별 등급 컬러
	public static Color[] starRankColor = {
												new Color(  210 / 255.0f, 210 / 255.0f, 210 / 255.0f, 1.0f) ,	//흰색
												new Color(  210 / 255.0f, 39 / 255.0f, 39 / 255.0f, 1.0f) ,		//빨간색
												new Color(  39 / 255.0f, 89 / 255.0f, 210 / 255.0f, 1.0f) ,		//파란색	
												new Color(  66 / 255.0f, 210 / 255.0f, 39 / 255.0f, 1.0f) ,		//녹색
												new Color(  210 / 255.0f, 156 / 255.0f, 39 / 255.0f, 1.0f) ,	//노란색
												new Color(  186 / 255.0f, 39 / 255.0f, 210 / 255.0f, 1.0f)		//보라색
											 };

	//속성 색상
	public static Color attributeNoneColor = new Color(210 / 255.0f, 210/ 255.0f, 210 / 255.0f, 1.0f) ;
	/// <summary>
	/// Same hue as the second starRankColor entry. It uses the three-argument constructor, so alpha
	/// is 1 as in its neighbours.
	/// </summary>
	public static Color attributeFireColor = new Color( 210 / 255.0f, 39 / 255.0f, 39 / 255.0f) ;
	public static Color attributeWaterColor = new Color( 39 / 255.0f, 89 / 255.0f, 210 / 255.0f, 1.0f) ;
	public static Color attributeWindColor = new Color( 66 / 255.0f, 210 / 255.0f, 39 / 255.0f, 1.0f) ;
	public static Color attributeLightColor = new Color( 210 / 255.0f, 156 / 255.0f, 39 / 255.0f, 1.0f) ;
	public static Color attributeDarknessColor = new Color( 186 / 255.0f, 39 / 255.0f, 210 / 255.0f, 1.0f) ;
	#endregion

	#region [ 전투 로직용 네트워크 데이터 열거형 ]

	// [enum] 오브젝트 타입.
	public enum ObjectType : int { None = 0, Player, Enemy, Max, }

	// [enum] 유닛 타입.
	public enum UnitType : int { Hero = 0, Monster, Max, }

	// [enum] 이동 타입.
	public enum MoveType : int { Normal = 0, Jump, Teleport, Knockback, }

	// [enum] 캐릭터 정보 화면(툴) 카메라 위치 타입.
	public enum CHAR_INFO_TOOL_TYPE : int { CHAR_INFO_NORMAL = 0, CHAR_INFO_GACHA, CHAR_INFO_EVOLVE, }

	// [enum] 회전(방향전환) 타입.
	public enum RotateType { Direct = 0, Smooth, }


	// [enum] 연출 진행용 대상자 타입.
	public enum SelectTarget { Self = 0, Target, Caster = Self, Actor = Self, }

	// [enum] 연출에 표시할 대상의 범위 타입.
	public enum ShowTargetGroup { All = 0, Caster, Targets, Others, }

	// [enum] 알림 메시지 슬라이드 방향.
	public enum SlideDirection : int { LeftToRight, RightToLeft, TopToBottom, BottomToTop, }

	// [enum] 전투 타입.
	public enum BattleType : int { None = 0, Test, Scenario, ScenarioSub, Adventure, Arena, Raid, AbyssRuins, AbyssRuinsGold, DailyDungeon, ChaosLibrary, Max, }

	// [enum] 스폰 상태.
	public enum SpawnState : int { Idle = 0, Dead, }

	// [enum] 루트 오브젝트 타입.
	public enum RootType : int { Unit = 0, Effect, Singleton, DontDestroySingleton, }

	// [enum] 페이드 타입.
	public enum FadeType : int { FadeIn = 0, FadeOut, }

	// [enum] 감정 표현.
	public enum Emoticon : int { Surprised = 0, annoyance, Worry, Anger, Delight, Curiosity, }

	// [enum] 팝업 아이콘 타입.
	public enum IconType : int { None = 0, Item, Material, Hero, Monster, Skill, }

	// [enum] 가챠 타입.
	public enum GachaType : int { None = 0, General, Rarity, Max, }

	/// <summary>
	/// Numbering starts at 1, so unlike GachaType no member has the value 0.
	/// </summary>
	public enum eGachaType : int { OneDay = 1, OneGarnet, TenGarnet, OneFriend, TenFriend, FreeGarnet, FreeFriend, }

	// [enum] 정렬 타입.
	public enum OrederType : int { Hero = 0, kind, Grade, Level, Attribute, UniqueID, Kind, Max, }

	#endregion

	#region [ Mission ]
	/// <summary>
	/// Same layout as MissionMercenaryInfo: a table index, a signed byte level (−128 to 127) and an
	/// unsigned 16-bit exp (0 to 65535).
	/// </summary>
	public struct MissionHeroInfo {
		public int index;
		public sbyte level;
		public ushort exp;
	}

	public struct MissionMercenaryInfo {
		public int index;
		public sbyte level;
		public ushort exp;
	}
	#endregion


	#region [ Delegate ]

	// [델리게이트] void func()
	public delegate void CallFunc();

	#endregion

	/// <summary>
	/// Item categories, with ItemType_None as 0 for "no item".
	/// </summary>
	public enum ItemType{
		ItemType_None = 0,	//없음
		ItemType_Equip,   	//장비
		ItemType_UnitPiece,	//영웅조각
	}

	/// <summary>
	/// Item sort keys; Max is 2 and counts the real keys Grade and Rare.
	/// </summary>
	public enum ItemOrederType{
		Grade = 0,
		Rare = 1,
		Max = 2
	}

	/// <summary>
	/// Button state and hit testing are set separately: _active drives both UIButton.enabled and
	/// isEnabled, while _collision toggles the 3D and 2D box colliders. A button can therefore look
	/// disabled yet still receive clicks, or the reverse. Missing components are skipped.
	/// </summary>
	public static void SetActiveButton(GameObject _goButton, bool _active, bool _collision)
	{
		if( _goButton == null ) return;
		UIButton button = _goButton.GetComponent<UIButton>();
		BoxCollider collider = _goButton.GetComponent<BoxCollider>();
		BoxCollider2D collider2D = _goButton.GetComponent<BoxCollider2D>();

		if( button != null ) { button.enabled = _active; button.isEnabled = _active; }
		if( collider != null ) collider.enabled = _collision;
		if( collider2D != null ) collider2D.enabled = _collision;
	}

	//Atlas : Common_Sprite01 - 통화타입 아이콘 가져오기.
	public static string GetGoodsIcon(TypeCOSTTYPE.COST_TYPE goodsType, UISprite sprite)
	{
		// Picks the small currency sprite name, then lets CheckAtlasSprite bind it to the
		// COMMON_ICONS_1 atlas when a sprite is given. A name that atlas lacks switches the widget
		// to the cancel icon. Cost types not listed, such as EXPLORE_BONUS_POINT, leave the name
		// empty. The returned string is the name chosen here even when the atlas did not have it.
		string icon = string.Empty;
		switch(goodsType)
		{
		case TypeCOSTTYPE.COST_TYPE.GOLD:			icon = itemCategoryGold_; break;	// Gold.
		case TypeCOSTTYPE.COST_TYPE.GARNET:			icon = itemCategoryGarnet_; break;	// Garnet.
		case TypeCOSTTYPE.COST_TYPE.FREE_GARNET:	icon = itemCategoryFree_Garnet_; break;		// Free Garnet.
		case TypeCOSTTYPE.COST_TYPE.CRYSTAL_COIN:	icon = itemCategoryCrystalCoin_; break;		// CrystalCoin.
		case TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT: icon = itemCategoryFriendshipPoint_; break;		//Friend Ship.
		case TypeCOSTTYPE.COST_TYPE.PVP_COIN: icon = itemCategoryPVPCoin_; break;		//Arena Coin.
		case TypeCOSTTYPE.COST_TYPE.STAGEKEY: icon = itemCategoryStageKey_; break;		//Stage Key.
		}
		CheckAtlasSprite(TypeATLAS.ATLAS.COMMON_ICONS_1, icon, sprite);

		return icon;
	}


	//Atlas : Lobby_Icons - 통화타입 아이콘(큰것) 가져오기.
	public static string GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE goodsType, UISprite sprite)
	{
		// Same mapping as GetGoodsIcon but with the large sprite names, checked against the
		// ITEM_ICONS atlas; unlisted cost types leave the name empty.
		string icon = string.Empty;
		switch(goodsType)
		{
		case TypeCOSTTYPE.COST_TYPE.GOLD:			icon = itemCategoryBigGold_; break;	// Gold.
		case TypeCOSTTYPE.COST_TYPE.GARNET:			icon = itemCategoryBigGarnet_; break;	// Garnet.
		case TypeCOSTTYPE.COST_TYPE.FREE_GARNET:	icon = itemCategoryBigFree_Garnet_; break;		// Free Garnet.
		case TypeCOSTTYPE.COST_TYPE.PVP_COIN:		icon = itemCategoryBigPVPCoin_; break;		// PvP Coin.
		case TypeCOSTTYPE.COST_TYPE.CRYSTAL_COIN:	icon = itemCategoryBigCrystal_; break;		// CrystalCoin.
		case TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT: icon = itemCategoryBigFriendship_point_; break;	// Friend Ship.
		case TypeCOSTTYPE.COST_TYPE.STAGEKEY: icon = itemCategoryBigMandolin_; break;	// Mandolin.
		}

		CheckAtlasSprite(TypeATLAS.ATLAS.ITEM_ICONS, icon, sprite);

		return icon;
	}

	//Atlas : Common_Sprite01 - 통화 공용 Atlas Sprite Name 가져오기.
	public static string GetCommonAtlasCostTypeName(TypeCOSTTYPE.COST_TYPE goodsType)
	{
		// Only maps a cost type to a common atlas sprite name and never touches a widget. Free
		// garnet shares the garnet icon, EXPLORE_BONUS_POINT reuses the gold icon, and any other
		// type returns an empty string.
		string icon = string.Empty;
		switch(goodsType)
		{
		case TypeCOSTTYPE.COST_TYPE.GOLD:					icon = CommonItemGold; break;
		case TypeCOSTTYPE.COST_TYPE.GARNET:					icon = CommonItemGarnet; break;
		case TypeCOSTTYPE.COST_TYPE.FREE_GARNET:				icon = CommonItemGarnet; break;
		case TypeCOSTTYPE.COST_TYPE.STAGEKEY:				icon = CommonItemMandolin; break;
		case TypeCOSTTYPE.COST_TYPE.CRYSTAL_COIN:			icon = CommonItemCrystal; break;
		case TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT:		icon = CommonItemFriendShip; break;
		case TypeCOSTTYPE.COST_TYPE.PVP_COIN:				icon = CommonItemArenaCoin; break;
		case TypeCOSTTYPE.COST_TYPE.EXPLORE_BONUS_POINT:	icon = CommonItemGold; break;
		}

		return icon;
	}

	/// <summary>
	/// Formats a cost with "{0:n0}" (thousands grouping in the current culture) and prefixes the
	/// red lackCurrencyColor tag when the matching AccountDataManager balance is below it. For
	/// example, with 10,000 gold and a need of 12500, the result is "[ff0000]12,500". Only gold,
	/// garnet, arena coin and mandolin are checked; other currencies always get the plain number.
	/// </summary>
	public static string CheckHavingCurrency(TypeCOSTTYPE.COST_TYPE currency, int needCount)
	{
		switch(currency)
		{
		case TypeCOSTTYPE.COST_TYPE.GOLD :
			if(AccountDataManager.gold < needCount)
				return lackCurrencyColor + string.Format("{0:n0}", needCount);
			else
				return string.Format("{0:n0}", needCount);
		case TypeCOSTTYPE.COST_TYPE.GARNET :
			if(AccountDataManager.garnet < needCount)
				return lackCurrencyColor + string.Format("{0:n0}", needCount);
			else
				return string.Format("{0:n0}", needCount);
		case TypeCOSTTYPE.COST_TYPE.PVP_COIN :
			if(AccountDataManager.arenaCoin < needCount)
				return lackCurrencyColor + string.Format("{0:n0}", needCount);
			else
				return string.Format("{0:n0}", needCount);
		case TypeCOSTTYPE.COST_TYPE.STAGEKEY:
			if(AccountDataManager.mandolin < needCount)
				return lackCurrencyColor + string.Format("{0:n0}", needCount);
			else
				return string.Format("{0:n0}", needCount);
		}

		return string.Format("{0:n0}", needCount);
	}

	// 통화 타입에 따른 아이콘 얻기.
	public static string GetCurrencyIcon(TypeCOSTTYPE.COST_TYPE _currencyType, UISprite _sprite) {
		// Assigns the ITEM_ICONS atlas only for the listed currencies, but spriteName is always
		// written, so unlisted types leave the previous atlas with an empty sprite name. _sprite
		// must not be null.
		string icon = string.Empty;
		switch (_currencyType) {
		case TypeCOSTTYPE.COST_TYPE.GOLD:
			_sprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_ICONS);
			icon = itemCategoryGold_;break;
		case TypeCOSTTYPE.COST_TYPE.GARNET:
			_sprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_ICONS);
			icon = itemCategoryGarnet_;break;
		case TypeCOSTTYPE.COST_TYPE.STAGEKEY:
			_sprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_ICONS);
			icon = itemCategoryCrystalCoin_;
			break;
		case TypeCOSTTYPE.COST_TYPE.PVP_COIN:
			_sprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_ICONS);
			icon = itemCategoryPVPCoin_;break;
		}

		_sprite.spriteName = icon;
		return icon;
	}

	/// <summary>
	/// The hero's class column is cast to HERO_CLASS, and that enum member's name is used as the
	/// localization key.
	/// </summary>
	public static string GetHeroClassString(int HeroTDBID)
	{
		if( !ClientTableDataBaseDefine.Hero.Check(HeroTDBID) ) return c_fighterClassColor;

		int heroTDBClassID = ClientTableDataBaseDefine.Hero.GetintColumn(HeroTDBID, FieldHero.FIELD.HERO_CLASS);
		TypeHEROCLASS.HERO_CLASS classType = (TypeHEROCLASS.HERO_CLASS) heroTDBClassID;

		// 클래스 이름 번역.
		return Localization.Get(classType.ToString());
	}

	// Skill 슬롯 인덱스별 타입 목록.
	public static Hero_Skill.FLAG GetSkillType(int skillIndex)
	{
		// Slot indices below maxSkillCount map directly onto Hero_Skill.FLAG values. Index 5 or
		// more falls back to ACTIVE01 rather than failing.
		if(skillIndex >= maxSkillCount)
			return Hero_Skill.FLAG.ACTIVE01;	//없는것은 기본 Active

		return (Hero_Skill.FLAG)skillIndex;
	}

	// Skill 타입별 MaxLevel.
	public static int GetSkillMaxLevel(Hero_Skill.FLAG flag)
	{
		// Returns a fixed cap of 20 for the four listed flags and 0 for any other flag. The int
		// overload further down reads the cap from the skill table instead.
		switch(flag)
		{
		case Hero_Skill.FLAG.ACTIVE01 :		return 20;
		case Hero_Skill.FLAG.PASSIVE01 :    return 20;
		case Hero_Skill.FLAG.PASSIVE02 :	return 20;
		case Hero_Skill.FLAG.ACTIVE02 :		return 20;
		}
		return 0;
	}

	// Chapter 문자열.
	public static string GetChapterString(int _chapter)
	{
		// "{0:D3}" pads to at least three digits: chapter 7 builds the key "Chapter_007_Name", and
		// 1234 stays "1234". The key is then replaced by its localized text.
		string chapterName = "Chapter_" + string.Format("{0:D3}",_chapter) + "_Name";
		chapterName = Localization.Get(chapterName);

		return chapterName;
	}


	/// <summary>
	/// Localizes the mode name and colors it with the matching mode color through
	/// ClientUtilityDefine.ConvertColorString. Any other difficulty returns an empty string.
	/// </summary>
	public static string GetDifficultyString(StageDifficult _difficulty) {
		string difficulty = string.Empty;
		if(_difficulty == StageDifficult.Normal) {
			difficulty = ClientUtilityDefine.ConvertColorString( Localization.Get("NormalMode"), normalModeColor);
		}
		else if(_difficulty == StageDifficult.Elite) {
			difficulty = ClientUtilityDefine.ConvertColorString( Localization.Get("EliteMode"), eliteModeColor);
		}
		else if(_difficulty == StageDifficult.Myth) {
			difficulty = ClientUtilityDefine.ConvertColorString ( Localization.Get("MythMode"), mythModeColor) ;
		}

		return difficulty;
	}

	//보상 아이템 이름 얻어 오기
	public static string GetRewardItemName(TypeREWARDTYPE.REWARD_TYPE _type, int _itemID = 0)
	{
		// ITEM rewards are named from the Material table, not the Equipment table, and UNIT
		// rewards from the Hero table. Both read a name key and localize it. Currency rewards use
		// fixed keys, and any other reward type yields an empty string. _itemID matters only for
		// ITEM and UNIT.
		string itemName = string.Empty;
		if(_type == TypeREWARDTYPE.REWARD_TYPE.ITEM) 
		{
			itemName = ClientTableDataBaseDefine.Material.GetStringColumn(_itemID, FieldMaterial.FIELD.NAME);
			itemName = Localization.Get(itemName);
		}
		else if(_type == TypeREWARDTYPE.REWARD_TYPE.UNIT) 
		{
			itemName = ClientTableDataBaseDefine.Hero.GetStringColumn(_itemID, FieldHero.FIELD.NAME);
			itemName = Localization.Get(itemName);
		}
		else if(_type == TypeREWARDTYPE.REWARD_TYPE.GOLD)
		{
			itemName = Localization.Get("Gold");
		}
		else if(_type == TypeREWARDTYPE.REWARD_TYPE.GARNET)
		{
			itemName = Localization.Get("GARNET");
		}
		else if(_type == TypeREWARDTYPE.REWARD_TYPE.CRYSTAL_COIN)
		{
			itemName = Localization.Get("CRYSTAL");
		}
		else if(_type == TypeREWARDTYPE.REWARD_TYPE.FRIENDSHIP_POINT)
		{
			itemName = Localization.Get("FRIENDSHIP_POINT");
		}
		else if(_type == TypeREWARDTYPE.REWARD_TYPE.PVP_COIN)
		{
			itemName = Localization.Get("ARENA_COIN");
		}
		else if(_type == TypeREWARDTYPE.REWARD_TYPE.STAGEKEY)
		{
			itemName = Localization.Get("MANDOLIN");
		}

		return itemName;
	}

	// TypeSTATUS.STATUS 를 통하여 스탯 이름 가져오기.
	public static string GetItemStatString(TypeSTATUS.STATUS _stat)
	{
		// Localization keys do not always match the enum names: HEALTH_POINT uses MAX_HP,
		// MAGICAL_ATTACK uses MAGIC_ATTACK, CRITICAL_RATE uses CRITICAL, and the DEFENCE_RATE pair
		// uses BLOCK keys. Statuses not listed return an empty string.
		string itemStatName = string.Empty;
		if(_stat == TypeSTATUS.STATUS.HEALTH_POINT) {
			itemStatName = Localization.Get("MAX_HP");
		}
		else if(_stat == TypeSTATUS.STATUS.ACTION_SPEED) {
			itemStatName = Localization.Get("ACTION_SPEED");
		}
		else if(_stat == TypeSTATUS.STATUS.PHYSICAL_ATTACK) {
			itemStatName = Localization.Get("PHYSICAL_ATTACK");
		}
		else if(_stat == TypeSTATUS.STATUS.MAGICAL_ATTACK) {
			itemStatName = Localization.Get("MAGIC_ATTACK");
		}
		else if(_stat == TypeSTATUS.STATUS.DEFENCE) {
			itemStatName = Localization.Get("DEFENCE");
		}
		else if(_stat == TypeSTATUS.STATUS.CRITICAL_RATE) {
			itemStatName = Localization.Get("CRITICAL");
		}
		else if(_stat == TypeSTATUS.STATUS.CRITICAL_DMG_UP) {
			itemStatName = Localization.Get("CRITICAL_DMG_UP");
		}
		else if(_stat == TypeSTATUS.STATUS.PHYSICAL_IMMUNITY) {
			itemStatName = Localization.Get("PHYSICAL_IMMUNITY");
		}
		else if(_stat == TypeSTATUS.STATUS.MAGICAL_IMMUNITY) {
			itemStatName = Localization.Get("MAGICAL_IMMUNITY");
		}
		else if(_stat == TypeSTATUS.STATUS.DODGE) {
			itemStatName = Localization.Get("DODGE");
		}
		else if(_stat == TypeSTATUS.STATUS.DEFENCE_RATE) {
			itemStatName = Localization.Get("BLOCK");
		}
		else if(_stat == TypeSTATUS.STATUS.DEFENCE_DMG_DOWN) {
			itemStatName = Localization.Get("BLOCK_DMG_DOWN");
		}
		else if(_stat == TypeSTATUS.STATUS.DEFENCE_PENETRATE) {
			itemStatName = Localization.Get("PENETRATE");
		}
		else if(_stat == TypeSTATUS.STATUS.DEFENCE_PENETRATION) {
			itemStatName = Localization.Get("PENETRATION");
		}
		else if(_stat == TypeSTATUS.STATUS.EFFECT_HIT_RATE) {
			itemStatName = Localization.Get("EFFECT_HIT_RATE");
		}
		else if(_stat == TypeSTATUS.STATUS.EFFECT_RESIST_RATE) {
			itemStatName = Localization.Get("EFFECT_RESIST_RATE");
		}

		return itemStatName;
	}

	//영웅 스킬 확인(각 슬롯별 필요한 별 등급)
	public static int GetHeroSkillSlotRankValue(int slotIndex)
	{
		// Star rank a hero needs before skill slot slotIndex opens: slot 0 needs none, slots 1 to
		// 3 need ranks 2, 3 and 4, and any other index reports 0.
		switch(slotIndex)
		{
		case 0 : return 0;
		case 1 : return 2;
		case 2 : return 3;
		case 3 : return 4;
		}
		return 0;
	}

	// 유닛 부제목에 속성 색상을 적용하여 반환한다.
	public static string GetUnitTitle(int uniqueID, string unitName, UILabel unitTitle)
	{
		// unitTitle must not be null. Its color comes from the hero's attribute, and its text is
		// the localized TITLE key; unitName is not read.
		string title = ClientTableDataBaseDefine.Hero.GetStringColumn(uniqueID, FieldHero.FIELD.TITLE);
		unitTitle.color = GetUnitAttributeColor(uniqueID);
		
		unitTitle.text = Localization.Get(title);
		return unitTitle.text;
	}
	
	//장비 상세 정보
	public static bool GetItemOption(int uniqueID, ref List<int> optType, ref List<int> optValue, bool _isMainEquip = false)
	{
		// Scans EquipmentStat columns 0 through 21 for the given row and appends each nonzero
		// column index and its value to the two lists. The lists are appended to, not cleared, so
		// callers pass fresh lists. Unknown equipment returns false with the lists untouched.
		if( !ClientTableDataBaseDefine.Equipment.Check(uniqueID) ) 
			return false;

		int optionValue = 0;

		if(_isMainEquip)
		{ //주무기와 보조무기는 능력치가 소숫점임.
			// For main equipment, columns 1, 3, 5, 7, 20 and 21 are stored scaled by 1000 in the
			// table, so they are divided back down while the other columns are kept as read.
			for(int cnt = 0; cnt <= 21; cnt++){
				optionValue = ClientTableDataBaseDefine.EquipmentStat.GetintColumn(uniqueID, (FieldEquipmentStatus.FIELD)cnt);
				if(optionValue == 0) 
					continue;
				
				optType.Add(cnt);
				if(cnt == 3 || cnt == 5 || cnt == 7 || cnt == 1 || cnt == 20 || cnt == 21)//공격력 or 방어력 or 마법공격력 or 최대체력 or 영웅 치명타 확률 or 영웅 치명타 공격력
				{
					// Integer division drops the fraction: a stored 12345 becomes 12, and anything
					// below 1000 becomes 0.
					optValue.Add(optionValue/1000);
				}else{
					optValue.Add(optionValue);
				}
			}
			
			// The false result comes after the lists are already filled, so a caller that ignores
			// the return value still sees every entry. The limit is 9 entries here and 6 on the
			// other branch.
			if(optType.Count > 9)
				return false;
		}else
		{
			for(int cnt = 0; cnt <= 21; cnt++){
				optionValue = ClientTableDataBaseDefine.EquipmentStat.GetintColumn(uniqueID, (FieldEquipmentStatus.FIELD)cnt);
				if(optionValue == 0) 
					continue;
				
				optType.Add(cnt);
				optValue.Add(optionValue);
			}
			
			if(optType.Count > 6)
				return false;
		}
	
		return true;
	}

	// TypeATTRIBUTE.ATTRIBUTE 를 통하여 네임별로 색을 얻어옴.
	public static Color GetUnitAttributeColor(int uniqueID)
	{
		// Reads the hero's attribute column. Any value that is not one of the five listed
		// attributes, including a row the table lacks if it reads back as zero, gets
		// attributeNoneColor.
		TypeATTRIBUTE.ATTRIBUTE attributeType = (TypeATTRIBUTE.ATTRIBUTE) ClientTableDataBaseDefine.Hero.GetintColumn(uniqueID, FieldHero.FIELD.HERO_ATTRIBUTE);

		switch(attributeType)
		{
		case TypeATTRIBUTE.ATTRIBUTE.FIRE : return attributeFireColor;// 불
		case TypeATTRIBUTE.ATTRIBUTE.WATER : return attributeWaterColor;// 물
		case TypeATTRIBUTE.ATTRIBUTE.WIND : return attributeWindColor;// 바람
		case TypeATTRIBUTE.ATTRIBUTE.LIGHT : return attributeLightColor;// 빛
		case TypeATTRIBUTE.ATTRIBUTE.DARKNESS : return attributeDarknessColor;// 어둠
		}

		return attributeNoneColor;
	}

	public static Color GetUnitStarRankColor(int rank)
	{
		// Rank 1 maps to the first entry of starRankColor. Ranks of zero or below, and ranks
		// outside the accepted range, come back as white.
		if(rank <= 0 || rank >= starRankColor.Length)return Color.white;
		return starRankColor[rank-1];
	}

	// TypeATTRIBUTE.ATTRIBUTE 를 통하여 네임별로 속성보정치를 얻어옴.
	public static float GetUnitAttributeFactor(int uniqueID)
	{
		// Same attribute lookup as GetUnitAttributeColor, but it returns the current static
		// factor, with attributeNoneFactor as the fallback.
		TypeATTRIBUTE.ATTRIBUTE attributeType = (TypeATTRIBUTE.ATTRIBUTE) ClientTableDataBaseDefine.Hero.GetintColumn(uniqueID, FieldHero.FIELD.HERO_ATTRIBUTE);

		switch(attributeType)
		{
		case TypeATTRIBUTE.ATTRIBUTE.FIRE : return attributeFireFactor;// 불
		case TypeATTRIBUTE.ATTRIBUTE.WATER : return attributeWaterFactor;// 물
		case TypeATTRIBUTE.ATTRIBUTE.WIND : return attributeWindFactor;// 바람
		case TypeATTRIBUTE.ATTRIBUTE.LIGHT : return attributeLightFactor;// 빛
		case TypeATTRIBUTE.ATTRIBUTE.DARKNESS : return attributeDarknessFactor;// 어둠
		}

		return attributeNoneFactor;
	}
	
	// 클래스 타입으로부터 문자열을 얻어온다.
	public static string GetUnitClassName(TypeHEROCLASS.HERO_CLASS classType)
	{
		// Class values 0 to 6 are localized by enum name; any higher value returns an empty
		// string.
		if( (int)classType < 7)
		{
			string strResult = classType.ToString();
			strResult = Localization.Get(strResult);
			return strResult;
		}
		return string.Empty;
	}

	// 영웅 클래스의 이미지를 만든다.
	public static string GetUnitClassSprite(int uniqueID, UISprite sprite, UISprite back = null)
	{
		// For classes below 7, the sprite name is heroroClassType built with the class number.
		// Otherwise imageName stays empty and is still assigned to the sprite. The sprite always
		// gets the ITEM_ICONS atlas, while the optional back sprite only has its name set, through
		// GetUnitAttributeSprite.
		string imageName = string.Empty;
		TypeHEROCLASS.HERO_CLASS classType = (TypeHEROCLASS.HERO_CLASS) ClientTableDataBaseDefine.Hero.GetintColumn(uniqueID, FieldHero.FIELD.HERO_CLASS);
		if ((int)classType < 7) {
			int tmp = (int)classType;
			imageName = ClientUtilityDefine.StringBuild(heroroClassType, tmp.ToString());
		}

		if(sprite != null) {
			sprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_ICONS);
			sprite.spriteName = imageName;
		}

		if(back != null) {
			GetUnitAttributeSprite(uniqueID, back, attributeHeroSprite);
		}

		return imageName;
	}
	
	// 속성 (1:불,2:물,3:바람,4:빛,5:어둠) 으로 부터 문자열을 얻어온다.
	public static string GetUnitAttributeSprite(int uniqueID, UISprite sprite, string iconType = attributeHeroSprite)
	{
		// Appends the attribute's numeric value to iconType with plain concatenation, so the
		// default prefix with value 5 gives "Lobby_attribute_large_05". The sprite's atlas is left
		// as it is.
		string imageName = string.Empty;
		TypeATTRIBUTE.ATTRIBUTE attributeType = (TypeATTRIBUTE.ATTRIBUTE) ClientTableDataBaseDefine.Hero.GetintColumn(uniqueID, FieldHero.FIELD.HERO_ATTRIBUTE);

		imageName = iconType + ((int)attributeType).ToString();

		if(sprite != null) {
			sprite.spriteName = imageName;
		}

		return imageName;
	}

	// 유닛의 얼굴용 이미지를 얻는다.
	public static string GetUnitFaceTypeImageName(string _iconName, FaceType _faceType) {
		// Normal returns the name unchanged. For any other face type, the name is cut at its first
		// underscore and the face type's enum name is appended, so "abc_01" becomes "abc_"
		// followed by that name. A name without an underscore is kept whole before the suffix is
		// added.
		if(_faceType == FaceType.Normal) // 기본 이미지.
			return _iconName;

		int index = _iconName.IndexOf("_");
		if( index != -1 ) {
			_iconName = _iconName.Substring(0, index);
		}

		return _iconName + "_" + _faceType.ToString();
	}
	
	// 영웅 UniqueID를 이용해서 영웅 번들 이름을 구한다.
	public static string GetHeroIconBundleName(int _heroUID) {
		// Each bundle name getter in this group checks that the row exists first and returns
		// string.Empty for unknown IDs, so callers can compare against string.Empty instead of
		// catching table errors.
		if( !ClientTableDataBaseDefine.Hero.Check(_heroUID) ) {
			return string.Empty;
		}
		else return ClientTableDataBaseDefine.Hero.GetStringColumn(_heroUID, FieldHero.FIELD.UI_FACE_BUNDLE);
	}

	// 몬스터 UniqueID를 이용해서 몬스터 번들 이름을 구한다.
	public static string GetMonsterIconBundleName(int _monsterUID) {
		if( !ClientTableDataBaseDefine.Monster.Check(_monsterUID) ) {
			return string.Empty;
		}
		else return ClientTableDataBaseDefine.Monster.GetStringColumn(_monsterUID, FieldMonster.FIELD.ICON_BUNDLE);
	}

	// 장비 UniqueID를 이용해서 장비 번들 이름을 구한다.
	public static string GetEquipmentIconBundleName(int _itemUID) {
		if( !ClientTableDataBaseDefine.Equipment.Check(_itemUID) ) {
			return string.Empty;
		}
		else return ClientTableDataBaseDefine.Equipment.GetStringColumn(_itemUID, FieldEquipment.FIELD.ICON_BUNDLE);
	}

	// 재료 UniqueID를 이용해서 재료 번들 이름을 구한다.
	public static string GetMaterialIconBundleName(int _itemUID) {
		if( !ClientTableDataBaseDefine.Material.Check(_itemUID) ) {
			return string.Empty;
		}
		else return ClientTableDataBaseDefine.Material.GetStringColumn(_itemUID, FieldMaterial.FIELD.ICON_BUNDLE);
	}

	// 조합서 UniqueID를 이용해서 조합서 번들 이름을 구한다.
	public static string GetRecipeIconBundleName(int _recipeUID) {
		return string.Empty;
	}

	// 영웅 UniqueID를 이용해서 얼굴 텍스쳐를 구한다. (text 용)
	public static string GetHeroIcon(int heroID, UITexture iconTexture, ABFunctionUITexture func = null)
	{
		// Returns the icon name at once, while the texture loads later through a coroutine started
		// on StaticCoroutine. An unknown hero returns an empty name and starts nothing.
		// iconTexture must not be null here, unlike in GetMonsterIcon.
		string iconName = GetHeroIconName(heroID);
		if(iconName == string.Empty) {
			return iconName;
		}
		string bundleName = GetHeroIconBundleName(heroID);

		// Skips the reload when the texture already shows an asset with the same name, so repeated
		// refreshes of the same slot cost nothing.
		if(iconTexture.mainTexture != null && iconTexture.mainTexture.name == iconName) {
			return iconName;
		}

		if(func == null) {
			// With no callback, the plain DoLoadCoroutineTexture overload is used. Otherwise func
			// is passed through and is invoked by AssetBundleManager when loading finishes.
			StaticCoroutine.DoCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutineTexture(bundleName, iconName, iconTexture));
		}else {
			StaticCoroutine.DoCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutineTexture(bundleName, iconName, iconTexture, func));
		}
		return iconName;
	}

	// 몬스터 UniqueID를 이용해서 몬스터 아이콘 텍스쳐를 구한다. (text 용)
	public static string GetMonsterIcon(int monsterUID, UITexture iconTexture, ABFunctionUITexture func = null)
	{
		// Same flow as GetHeroIcon, but a null texture is tolerated, and the texture's GameObject
		// is activated before loading so a previously hidden slot shows the result.
		string iconName = GetMonsterIconName(monsterUID);
		if(iconName == string.Empty) {
			return iconName;
		}

		if(iconTexture == null) {
			return iconName;
		}

		if(iconTexture.mainTexture != null && iconTexture.mainTexture.name == iconName) {
			return iconName;
		}
		
		iconTexture.gameObject.SetActive(true);
		string bundleName = ClientTableDataBaseDefine.Monster.GetStringColumn(monsterUID, FieldMonster.FIELD.ICON_BUNDLE);

		if(func == null) {
			StaticCoroutine.DoCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutineTexture(bundleName, iconName, iconTexture));
		}
		else {
			StaticCoroutine.DoCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutineTexture(bundleName, iconName, iconTexture, func));
		}
		return iconName;
	}
	
	// 몬스터 UniqueID를 이용해서 몬스터 아이콘 스프라이트를 구한다.
	public static string GetMonsterSprite(int monsterUID, UISprite sprite = null)
	{
		// The returned value is the table's icon name whether or not the atlas had it. Only the
		// sprite differs: it shows the icon, or CheckAtlasSprite's cancel icon when the name is
		// missing from the atlas type stored in the row.
		if( !ClientTableDataBaseDefine.Monster.Check(monsterUID) ) {
			return string.Empty;
		}

		// Icon.
		string iconName = ClientTableDataBaseDefine.Monster.GetStringColumn(monsterUID, FieldMonster.FIELD.ICON_RESOURCE);
		TypeATLAS.ATLAS atlasType = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Monster.GetintColumn(monsterUID, FieldMonster.FIELD.ATLAS_TYPE);

		// Sprite.
		if(sprite != null) {
			if( !CheckAtlasSprite(atlasType, iconName, sprite) ) {
				return iconName;
			}
		}

		return iconName;
	}

	// 영웅 UniqueID를 이용해서 UI_FACE_RESOURCE를 구한다.
	public static string GetHeroIconName(int heroID)
	{
		if( !ClientTableDataBaseDefine.Hero.Check(heroID) ) {
			return string.Empty;
		}
		else return ClientTableDataBaseDefine.Hero.GetStringColumn(heroID, FieldHero.FIELD.UI_FACE_RESOURCE);
	}

	// 스킬 UniqueID를 이용해서 스킬 아이콘.
	public static string GetHeroSkillIconName(int _skillUID, TypeATTRIBUTE.ATTRIBUTE _heroAttribute) {
		string strResult = string.Empty;
		// The skill table here is keyed by an unsigned ID together with the hero's attribute, so
		// the same skill ID is looked up separately for each attribute. A negative ID becomes a
		// large unsigned value and normally fails the check.
		uint skillUID = (uint)_skillUID;

		if( !ClientTableDataBaseDefine.Skill.Check(skillUID, _heroAttribute)) {
			return string.Empty;
		} else {
			strResult = ClientTableDataBaseDefine.Skill.GetStringColumn(skillUID, _heroAttribute, TypeSKILL.SKILL.ICON_NAME);
			return strResult;
		}
	}
	
	// 스킬 UniqueID를 이용해서 스킬 번들.
	public static string GetHeroSkillBundleName(int _skillUID, TypeATTRIBUTE.ATTRIBUTE _heroAttribute) {

		string strResult = string.Empty;
		uint skillUID = (uint)_skillUID;

		if( !ClientTableDataBaseDefine.Skill.Check(skillUID, _heroAttribute) ) {
			return string.Empty;
		} else {
			strResult = ClientTableDataBaseDefine.Skill.GetStringColumn(skillUID, _heroAttribute, TypeSKILL.SKILL.BUNDLE_NAME);
			return strResult;
		}

	}
	
	// 스킬 UniqueID를 이용해서 스킬 최대 레벨.
	public static int GetHeroSkillMaxLevel(int _skillUID, TypeATTRIBUTE.ATTRIBUTE _heroAttribute) {
		uint skillUID = (uint)_skillUID;
		
		if( !ClientTableDataBaseDefine.Skill.Check(skillUID, _heroAttribute) ) {
			return 0;
		} else return ClientTableDataBaseDefine.Skill.GetIntColumn(skillUID, _heroAttribute, TypeSKILL.SKILL.MAX_LEVEL);
	}

	// 스킬 고유UID를 이용해서 스킬 아이콘.
	public static string GetSkillIconName(int skillUID)
	{
		// These overloads key the skill table by ID alone, unlike the attribute-keyed GetHeroSkill
		// helpers above.
		if( !ClientTableDataBaseDefine.Skill.Check(skillUID) ) {
			return string.Empty;
		} else {
			string strResult = ClientTableDataBaseDefine.Skill.GetStringColumn(skillUID, FieldSkill.FIELD.ICON_NAME);

			return strResult;
		}
	}
	
	// 스킬 고유UID를 이용해서 스킬 번들.
	public static string GetSkillIBundleName(int skillUID)
	{
		if( !ClientTableDataBaseDefine.Skill.Check(skillUID) ) {
			return string.Empty;
		} else {
			string strResult = ClientTableDataBaseDefine.Skill.GetStringColumn(skillUID, FieldSkill.FIELD.BUNDLE_NAME);
			return strResult;
		}
	}
	
	// 스킬 고유UID를 이용해서 스킬 최대 레벨.
	public static int GetSkillMaxLevel(int skillUID)
	{
		if( !ClientTableDataBaseDefine.Skill.Check(skillUID) ) {
			return 0;
		} else {
			int nResult = ClientTableDataBaseDefine.Skill.GetIntColumn(skillUID, FieldSkill.FIELD.MAX_LEVEL);
			return nResult;
		}
	}

	// 몬스터 UniqueID를 이용해서 몬스터 아이콘 이름을 구한다.
	public static string GetMonsterIconName(int monsterUID)
	{
		if( !ClientTableDataBaseDefine.Monster.Check(monsterUID) ) {
			return string.Empty;
		}
		else return ClientTableDataBaseDefine.Monster.GetStringColumn(monsterUID, FieldMonster.FIELD.ICON_RESOURCE);
	}

	// 장비 UniqueID를 이용해서 장비 아이콘 스프라이트를 구한다.
	public static string GetEquipmentSprite(int itemID, UISprite sprite = null, bool grayCheck = false)
	{
		// Looks up the item's sprite name and atlas type, then lets CheckAtlasSprite assign them.
		// The name comes back even when the sprite fell back to the cancel icon.
		if( !ClientTableDataBaseDefine.Equipment.Check(itemID) ) {
			return string.Empty;
		}

		// Icon.
		string iconName = ClientTableDataBaseDefine.Equipment.GetStringColumn(itemID, FieldEquipment.FIELD.ICON_SPRITE);
		TypeATLAS.ATLAS atlasType = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Equipment.GetintColumn(itemID, FieldEquipment.FIELD.ATLAS_TYPE);

		// Sprite.
		if(sprite != null) {
			if( !CheckAtlasSprite(atlasType, iconName, sprite) ) {
				return iconName;
			}
		}

		return iconName;
	}
	
	// 영웅 UniqueID를 이용해서 UI_FACE_RESOURCE 스프라이트를 구한다.
	public static string GetHeroSprite(int heroUID, UISprite sprite = null)
	{
		if( !ClientTableDataBaseDefine.Hero.Check(heroUID) ) {
			return string.Empty;
		}

		// Icon.
		string iconName = ClientTableDataBaseDefine.Hero.GetStringColumn(heroUID, FieldHero.FIELD.UI_FACE_RESOURCE);
		TypeATLAS.ATLAS atlasType = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn(heroUID, FieldHero.FIELD.ATLAS_TYPE);

		// Sprite.
		if(sprite != null) {
			if( !CheckAtlasSprite(atlasType, iconName, sprite) ) {
				return iconName;
			}
		}

		return iconName;
	}
	
	// 재료 UniqueID를 이용해서 재료 아이콘 스프라이트를 구한다.
	public static string GetMaterialSprite(int itemID, UISprite sprite = null, bool grayCheck = false)
	{
		if( !ClientTableDataBaseDefine.Material.Check(itemID) ) {
			return string.Empty;
		}
		
		// Icon.
		string iconName = ClientTableDataBaseDefine.Material.GetStringColumn(itemID, FieldMaterial.FIELD.ICON_SPRITE);
		TypeATLAS.ATLAS atlasType = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Material.GetintColumn(itemID, FieldMaterial.FIELD.ATLAS_TYPE);

		// Sprite.
		if(sprite != null) {
			if( !CheckAtlasSprite(atlasType, iconName, sprite) ) {
				return iconName;
			}
		}

		return iconName;
	}

	// Atlas의 스프라이트 유무 확인.
	public static bool CheckAtlasSprite(TypeATLAS.ATLAS type, string spriteName, UISprite sprite = null) {
		// Resolves the atlas through AtlasManager. A null atlas returns false without touching the
		// sprite. If the atlas lacks spriteName, the sprite is switched to
		// "Common_icon_cancel_effect" in COMMON_ICONS_1 and the result is still false, so false
		// means either no atlas or a fallback was shown.
		UIAtlas atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(type);
		if( atlas == null ) {
			return false;
		}
		if( atlas.GetSprite(spriteName) == null ) {
			atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.COMMON_ICONS_1);
			if( atlas == null ) {
				return false;
			}
			// `if (sprite)` uses UnityEngine.Object's bool conversion, which is false both for
			// null and for a destroyed widget, so the default null argument and dead references
			// are both skipped.
			if( sprite ) {
				sprite.atlas = atlas;
				sprite.spriteName = "Common_icon_cancel_effect";
			}
			return false;
		} else {
			if( sprite ) {
				sprite.atlas = atlas;
				sprite.spriteName = spriteName;
			}
			return true;
		}
	}

	// 장비 고유UID를 이용해서 무기 타입아이콘 문자열 얻기.
	public static string GetEquipmentAttackTypeSprite(int itemUID)
	{
		// Returns null, not an empty string, for unknown equipment and for attack types other than
		// the three listed, so callers must null-check before assigning a sprite name.
		if(!ClientTableDataBaseDefine.Equipment.Check(itemUID))return null;

		TypeHEROATTACKTYPE.HERO_ATTACK_TYPE attackType = (TypeHEROATTACKTYPE.HERO_ATTACK_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(itemUID, FieldEquipment.FIELD.ATTACK_TYPE);
		switch(attackType)
		{
		case TypeHEROATTACKTYPE.HERO_ATTACK_TYPE.MAGIC : return "Lobby_attribute_acc";
		case TypeHEROATTACKTYPE.HERO_ATTACK_TYPE.WARRIOR_MELEE : return "Lobby_attribute_weapon";
		case TypeHEROATTACKTYPE.HERO_ATTACK_TYPE.ARCHER_RANGE : return "Lobby_attribute_range";
		default : return null;
		}
	}
	
	public static bool GetEquipmentRankColor (int itemUID, ref Color color)
	{
		if( !ClientTableDataBaseDefine.Equipment.Check(itemUID) ) 
			return false;

		// Seeds the output with the default brown before the rank switch, so ranks outside 1–6
		// keep it and the method still returns true. Only an unknown item returns false with color
		// untouched.
		UnityEngine.ColorUtility.TryParseHtmlString("#B59178FF",out color);

		int itemRareingIndex = ClientTableDataBaseDefine.Equipment.GetintColumn(itemUID, FieldEquipment.FIELD.RARING_INDEX);
		switch(itemRareingIndex)
		{
		case 1://등급 1 : 갈색
			color = itemRank_1;
			break;
		case 2://등급 2 : 흰색
			color = itemRank_2;
			break;
		case 3://등급 3 : 녹색
			color = itemRank_3;
			break;
		case 4://등급 4 : 파랑색
			color = itemRank_4;
			break;
		case 5://등급 5 : 보라색
			color = itemRank_5;
			break;
		case 6://등급 6 : 오렌지색
			color = itemRank_6;
			break;
		}
		
		return true;
	}
	
	public static bool GetMaterialRankColor (int itemUID, ref Color color)
	{
		if( !ClientTableDataBaseDefine.Material.Check(itemUID) ) 
			return false;

		// Materials have no rank colors here: any known material gets the default brown.
		UnityEngine.ColorUtility.TryParseHtmlString("#B59178FF",out color);

		return true;
	}
	
	// 조합서 UniqueID를 이용해서 조합서의 SPRITE를 구한다.
	public static string GetRecipeSprite(int _recipeID, UISprite sprite = null, bool grayCheck = false)
	{
		return string.Empty;
	}

	// 해당영웅의 스텟분석을위한 클라쪽 로컬수치.
	public static bool GetHeroStatLocal(int uniqueID, int starRank, ref int attackPower, ref int moveRange, ref int attackRange)
	{
		// Client-only power estimate at level 1 for the given star rank. It returns false for
		// unknown heroes and leaves the ref outputs unchanged.
		int searchKeyValue = uniqueID;
		if(!ClientTableDataBaseDefine.Hero.Check(searchKeyValue))return false;

		float[] fBaseStatus = null;
		fBaseStatus = new float[unitStatusCount];
		HeroController.SetTotalStatLocal(uniqueID, 1, starRank, ref fBaseStatus);

		// The ranges are read before the power factors are applied, so they stay raw stat values
		// and are truncated to int.
		moveRange = (int)fBaseStatus[7];
		attackRange = (int)fBaseStatus[6];
		int cnt = 0; float sum = 0f; float statBonus = 0f;
		
		// 스탓 포인트 반영.
		for (cnt = 1; cnt < unitStatusCount; cnt++) 
		{
			// Row cnt of HeroPowerGrade holds the weight for stat cnt. For example, a stat of 300
			// with factor 0.5 contributes 150 to the sum. Index 0 is neither weighted nor summed.
			statBonus = ClientTableDataBaseDefine.HeroPowerGrade.GetFloatColumn(cnt, FieldHeroPowerGrade.FIELD.POWER_FACTOR); 
			fBaseStatus[cnt] *= statBonus;
		}

		// 전투력 : 각 능력치들을 보정치를 곱하고 합산 하여 산출한 값.
		cnt = 1;
		for (cnt = 1; cnt < unitStatusCount; cnt++) {
			sum += fBaseStatus[cnt];
			
		}
		
		attackPower = (int)sum;
		return true;
	}
	
	/// <summary>
	///  전투력에 표기할 영웅의 전투력 정보. 
	/// </summary>
	public static bool GetHeroRepresentStat(long uniqueKey, ref int attackPower, ref int moveRange, ref int attackRange, bool acquiredHero = false, bool isLocalValueUse = false)
	{
		// Computes the displayed combat power as the sum of stats 1 to 19, each weighted by its
		// HeroPowerGrade factor, plus 50 per skill level over the battle skill slots. It also
		// returns raw move and attack range. Returns false when the key or hero ID cannot be
		// resolved.
		int searchKeyValue = 0;

		ServerStat statInfo = null;

		// In the local path searchKeyValue is taken from uniqueKey, used directly as a Hero table
		// ID for the check and the stats.
		if(isLocalValueUse == false) {
			// On the server path, uniqueKey is an owned unit key. The unit list maps it to a Hero
			// table ID, and a negative result means the unit is unknown. acquiredHero chooses
			// between the stored server stats and a freshly built ServerStat.
			searchKeyValue = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitUniqueID(uniqueKey);
			if(searchKeyValue < 0) return false;
			if(acquiredHero) {
				statInfo = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(uniqueKey);
			}else {
			 	statInfo = new ServerStat();
				statInfo.Init(uniqueKey);
			}
		}else {
			searchKeyValue = (int)uniqueKey;
			if(!ClientTableDataBaseDefine.Hero.Check(searchKeyValue))return false;

			statInfo = new ServerStat();
			statInfo.InitClientDataOnly(uniqueKey, searchKeyValue, 1, 4);
		}

		float[] fBaseStatus = null;
		fBaseStatus = new float[unitStatusCount];
		// Both paths feed the chosen level and star rank into HeroController.SetTotalStat, which
		// fills fBaseStatus in place.
		HeroController.SetTotalStat(uniqueKey, searchKeyValue, statInfo.level, statInfo.starRank, ref fBaseStatus);



		moveRange = (int)fBaseStatus[7];

		attackRange = (int)fBaseStatus[6];

		int cnt = 0; float sum = 0f; float statBonus = 0f;

		// 스탓 포인트 반영.
		for (cnt = 1; cnt < unitStatusCount; cnt++) 
		{
			statBonus = ClientTableDataBaseDefine.HeroPowerGrade.GetFloatColumn(cnt, FieldHeroPowerGrade.FIELD.POWER_FACTOR); 
			fBaseStatus[cnt] *= statBonus;
		}

		// 전투력 : 각 능력치들을 보정치를 곱하고 합산 하고, 스킬 레벨당 보정치를 더하여 산출한 값.
		cnt = 1;
		for (cnt = 1; cnt < unitStatusCount; cnt++) {
			sum += fBaseStatus[cnt];

		}

		//Skill.
		int skilllevel = 0;
		cnt = 0;
		// Adds up the skill levels in slots 0 to battleSkillHaveCount − 1 (four slots).
		for(cnt = 0; cnt < ClientGameDefine.battleSkillHaveCount; cnt++) {
			skilllevel += statInfo.SkillLevelBySlotNumber(cnt);	
		}

		// Example: skill levels 3, 2, 1 and 0 sum to 6, adding 300 to the weighted stat total
		// before it is truncated to int.
		sum += skilllevel * 50;

		attackPower = (int)sum;
		return true;
	}

	/// <summary>
	///  전투력에 표기할 영웅의 전투력 정보. 
	/// </summary>
	public static int GetAttackPower(long uniqueKey, bool acquiredHero = false)
	{
		// Same formula as GetHeroRepresentStat but returns the power directly. There is no failure
		// result, so callers get 0 or a table-driven value even for an unknown key.
		int unitUniqKey = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitUniqueID(uniqueKey);

		ServerStat statInfo;

		int attackPower = 0;

		if(acquiredHero) {
			statInfo = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(uniqueKey);
		}else {
		 	statInfo = new ServerStat();
			statInfo.Init(unitUniqKey);
		}

		float[] fBaseStatus = null;
		fBaseStatus = new float[unitStatusCount];
		HeroController.SetTotalStat(uniqueKey, unitUniqKey, statInfo.level, statInfo.starRank, ref fBaseStatus);

		int cnt = 0; float sum = 0f; float statBonus = 0f;
		// 스탓 포인트 반영.
		for (cnt = 1; cnt < unitStatusCount; cnt++) 
		{
			statBonus = ClientTableDataBaseDefine.HeroPowerGrade.GetFloatColumn(cnt, FieldHeroPowerGrade.FIELD.POWER_FACTOR); 
			fBaseStatus[cnt] *= statBonus;
		}

		// 전투력 : 각 능력치들을 보정치를 곱하고 합산 하고, 스킬 레벨당 보정치를 더하여 산출한 값.
		cnt = 1;
		for (cnt = 1; cnt < unitStatusCount; cnt++) {
			sum += fBaseStatus[cnt];

		}

		//Skill.
		int skilllevel = 0;
		cnt = 0;
		for(cnt = 0; cnt < ClientGameDefine.battleSkillHaveCount; cnt++) {
			skilllevel += statInfo.SkillLevelBySlotNumber(cnt);	
		}

		sum += skilllevel * 50;

		attackPower = (int)sum;
		return attackPower;
	}
	
	//인벤 장착가능한 주무기.
	public static bool SetEquipableMainItem(int heroGroupID, MainEquipmentSlot slot)
	{
		// The return value is inverted relative to CheckEquipableMainItem: true means the item
		// cannot be equipped and the slot was marked Disabled, while false clears the mark.
		if( !ClientGameDefine.CheckEquipableMainItem(heroGroupID, slot.uniqueID) ) {
			slot.SetChecked(true, InventoryItemSlot.ItemCheckType.Disabled, 0);
			return true;
		}

		slot.SetChecked(false, InventoryItemSlot.ItemCheckType.None, 0);
		return false;
	}

	//인벤 장착가능한 주무기.
	public static bool CheckEquipableMainItem(int heroID, int itemUID) {
		// Only equipment of type 1 is restricted; every other type is reported as equipable. A
		// HERO_GROUP_ID of 0 means the weapon fits any hero with the same attack type. Any other
		// value must equal the hero's own group ID.
		int equipmentType = ClientTableDataBaseDefine.Equipment.GetintColumn(itemUID, FieldEquipment.FIELD.EQUIP_TYPE);

		if(equipmentType != 1)//1:주무기
			return true;

		int heroID2 = ClientTableDataBaseDefine.Equipment.GetintColumn(itemUID, FieldEquipment.FIELD.HERO_GROUP_ID);

		if(heroID2 == 0)
		{
			TypeHEROATTACKTYPE.HERO_ATTACK_TYPE equipAttackType = (TypeHEROATTACKTYPE.HERO_ATTACK_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(itemUID, FieldEquipment.FIELD.ATTACK_TYPE);
			TypeHEROATTACKTYPE.HERO_ATTACK_TYPE heroAttackType = (TypeHEROATTACKTYPE.HERO_ATTACK_TYPE)ClientTableDataBaseDefine.Hero.GetintColumn(heroID, FieldHero.FIELD.ATTACK_TYPE);
			if(equipAttackType != heroAttackType)
				return false;
		}else
		{
			int heroGroupID = ClientTableDataBaseDefine.Hero.GetintColumn(heroID, FieldHero.FIELD.HERO_GROUP_ID);
			if(heroID2 != heroGroupID)
				return false;
		}
		
		return true;
	}

	/**
	 *  장비 강화 가능 여부
	 *  레벨 30 이후, 단계 최대 레벨에 도달
	 *  최대레벨 50 이하
	 *  등급 6 필요
	 */
	public static bool IsEnableCraftItem(int _exp, int _level, int _grade, int _enhanceLimit) {

		// All four rules must hold. For example, level 40 with limit 40 and grade 6 passes, while
		// limit 50, level 29 or grade 5 fails.
		if(_level < 30)
			return false;
		if(_level != _enhanceLimit)
			return false;
		if(_enhanceLimit >= 50)
			return false;
		if(_grade < ClientGameDefine.maxItemStarRank)
			return false;

		return true;
	}

	//아이템 강화 정보(경험치)
	public static bool GetItemEnchantExpInfo(int _nItemUID, int _nItemLevel, ref int _needExp)
	{
		int unique = _nItemUID;
		// Levels below 1 are rejected because the enchant table rows are indexed by level.
		if(_nItemLevel < 1) { return false; }

		int _type = ClientTableDataBaseDefine.Equipment.GetintColumn(unique, FieldEquipment.FIELD.EQUIP_TYPE);
		int _grade = ClientTableDataBaseDefine.Equipment.GetintColumn(unique, FieldEquipment.FIELD.RARING_INDEX);
		// Type 2 items read the ADD_STAT_EXP column that matches their grade, and type 1 items
		// read the WEAPON_EXP column. An unknown grade sets the need to 0 and returns false.
		if(_type == 2) {
			switch(_grade) {
			case 1:	_needExp = ClientTableDataBaseDefine.EquipmentEnchant.GetintColumn(_nItemLevel, FieldEquipmentEnchant.FIELD.ADD_STAT_EXP_1); return true;
			case 2:	_needExp = ClientTableDataBaseDefine.EquipmentEnchant.GetintColumn(_nItemLevel, FieldEquipmentEnchant.FIELD.ADD_STAT_EXP_2); return true;
			case 3:	_needExp = ClientTableDataBaseDefine.EquipmentEnchant.GetintColumn(_nItemLevel, FieldEquipmentEnchant.FIELD.ADD_STAT_EXP_3); return true;
			case 4:	_needExp = ClientTableDataBaseDefine.EquipmentEnchant.GetintColumn(_nItemLevel, FieldEquipmentEnchant.FIELD.ADD_STAT_EXP_4); return true;
			case 5:	_needExp = ClientTableDataBaseDefine.EquipmentEnchant.GetintColumn(_nItemLevel, FieldEquipmentEnchant.FIELD.ADD_STAT_EXP_5); return true;
			case 6:	_needExp = ClientTableDataBaseDefine.EquipmentEnchant.GetintColumn(_nItemLevel, FieldEquipmentEnchant.FIELD.ADD_STAT_EXP_6); return true;
			default: _needExp = 0; return false;
			}
		}
		else if(_type == 1) {
			switch(_grade) {
			case 1:	_needExp = ClientTableDataBaseDefine.EquipmentEnchant.GetintColumn(_nItemLevel, FieldEquipmentEnchant.FIELD.WEAPON_EXP_1); return true;
			case 2:	_needExp = ClientTableDataBaseDefine.EquipmentEnchant.GetintColumn(_nItemLevel, FieldEquipmentEnchant.FIELD.WEAPON_EXP_2); return true;
			case 3:	_needExp = ClientTableDataBaseDefine.EquipmentEnchant.GetintColumn(_nItemLevel, FieldEquipmentEnchant.FIELD.WEAPON_EXP_3); return true;
			case 4:	_needExp = ClientTableDataBaseDefine.EquipmentEnchant.GetintColumn(_nItemLevel, FieldEquipmentEnchant.FIELD.WEAPON_EXP_4); return true;
			case 5:	_needExp = ClientTableDataBaseDefine.EquipmentEnchant.GetintColumn(_nItemLevel, FieldEquipmentEnchant.FIELD.WEAPON_EXP_5); return true;
			case 6:	_needExp = ClientTableDataBaseDefine.EquipmentEnchant.GetintColumn(_nItemLevel, FieldEquipmentEnchant.FIELD.WEAPON_EXP_6); return true;
			default: _needExp = 0; return false;
			}
		}
		// Any other equipment type returns true without writing _needExp, so the caller's previous
		// value is kept.
		return true;
	}

	//아이템 강화 정보(소비 비용)
	public static bool GetItemEnchantNeedCostInfo(int _nItemUID, ref int needCost)
	{
		int unique = _nItemUID;

		int _type = ClientTableDataBaseDefine.Equipment.GetintColumn(unique, FieldEquipment.FIELD.EQUIP_TYPE);
		// Only types 1 and 2 have an enchant cost; both read the same ENCHANT_COST column of the
		// item's row.
		if(_type != 2 && _type != 1) { return false; }
		
		if(_type == 2) {
			needCost = ClientTableDataBaseDefine.Equipment.GetintColumn(unique, FieldEquipment.FIELD.ENCHANT_COST);
		}
		else if(_type == 1) {
			needCost = ClientTableDataBaseDefine.Equipment.GetintColumn(unique, FieldEquipment.FIELD.ENCHANT_COST);
		}
		return true;
	}

	// 강화하는 비용 관련
	public static bool GetEnchantCost(ItemDataManager.ItemInfo slotInfo, List<long> materialList, ref int ulAddMoney, ref int usAddExp,
	                                         ref int resultLV, ref int resultExp)
	{
		// Previews an enchant: sums the material exp, charges the per-item enchant cost for each
		// material, then adds the exp to the item's current exp and walks levels up to the limit.
		// The outputs are the level and leftover exp the item would reach. An item already at its
		// limit returns false with no outputs written.
		int i = 0;

		int usItemTDBID = slotInfo.uniqueID;
		int usItemTDBLevel = slotInfo.level;
		uint usLimitTDBLevel = slotInfo.limitLevel;
		int usItemTDBExp = slotInfo.exp;

		// 아이템 레어 인덱스.
		int _usItemTDBRareingIndex = 0;
		_usItemTDBRareingIndex = ClientTableDataBaseDefine.Equipment.GetintColumn(usItemTDBID, FieldEquipment.FIELD.RARING_INDEX);

		// 장비 타입 (1:주무기 2:강화물)
		TypeEQUIPTYPE.EQUIP_TYPE usItemType = TypeEQUIPTYPE.EQUIP_TYPE.NONE;
		usItemType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(usItemTDBID, FieldEquipment.FIELD.EQUIP_TYPE);

		if(usItemTDBLevel >= usLimitTDBLevel)
		{
			return false;
		}

		//강화 재료의 경험치 총합을 구한다.
		for(i = 0; i < materialList.Count; i++)
		{
			// usAddExp is added to, not assigned, so the caller must pass 0. Each key in
			// materialList must resolve in ItemDataManager, because the returned info is
			// dereferenced directly.
			ItemDataManager.ItemInfo enchantMaterialItem = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(materialList[i]);
			usAddExp += ClientTableDataBaseDefine.Equipment.GetintColumn(enchantMaterialItem.uniqueID, FieldEquipment.FIELD.ENCHANT_EXP);
		}
	
		int usEnhancementcost = 0;

		//강화 비용 처리 부분.
		int ulEnchantCost = 0;
		if( false == ClientGameDefine.GetItemEnchantNeedCostInfo(usItemTDBID, ref ulEnchantCost) ) {
			return false;
		}

		//재료 갯수만큼 비용 소비
		usEnhancementcost = ulEnchantCost * materialList.Count;  //아이템 갯수
		// Cost scales with the number of materials, not with the exp gained: an ENCHANT_COST of
		// 200 with three materials charges 600.
		ulAddMoney = usEnhancementcost;
		
		int unitCostaddExp = 0;
	
		int toTalExp = usAddExp + usItemTDBExp;

		// Example: level 3, limit 5, current exp 10 and material exp 100 give 110 in total. If
		// level 3 needs 50, the item reaches level 4 with 60 left. If level 4 needs 80, the loop
		// stops at level 4 with 60 exp. A failed exp lookup aborts the whole preview.
		for(i = usItemTDBLevel; i < usLimitTDBLevel; i++)
		{ 			
			if( false == GetItemEnchantExpInfo(usItemTDBID, usItemTDBLevel, ref unitCostaddExp) )
			{
				return false;
			}
			if(toTalExp < unitCostaddExp)
			{
				break;
			}
			usItemTDBLevel++;

			toTalExp-=unitCostaddExp;
		}
		
		// Reaching the limit discards any exp beyond it, so the result is reported as the limit
		// level with 0 exp.
		if(usItemTDBLevel >= usLimitTDBLevel)
		{
			resultLV = (int)usLimitTDBLevel;
			resultExp = 0;
		}
		else
		{
			resultLV = usItemTDBLevel;
			resultExp = toTalExp;
		}

		return true;
	}

	// 어드벤쳐 난이도 아이콘 설정.
	public static void SetAdventureIcon(int _questID, UISprite _difficultySprite, UISprite _typeSprite, UISprite _repeatSprite)
	{
		if(_difficultySprite == null || _typeSprite == null || _repeatSprite == null)
			return;
	}

	public static void SetCameraCullingMask(Camera _camera, string _layer, bool _culling) {
		if(_camera == null) {
			return;
		}

		if(_culling) {
			// LayerMask.NameToLayer returns −1 for unknown names, and the & 31 keeps the shift
			// between 0 and 31, so an unknown name acts on layer 31. True removes the layer from
			// the mask (it stops being drawn), and false adds it back.
			_camera.cullingMask &= ~(1 << (LayerMask.NameToLayer(_layer) & 31));
		}else {
			_camera.cullingMask |= (1 << (LayerMask.NameToLayer(_layer) & 31));
		}
	}
	
	// 특정 오브젝트 하위에 활성화된 스크립트가 있는지 확인.
	public static bool IsExistActiveObjectInParent(string _parentName) {
		// GameObject.Find only finds an active object with that name. Only its direct children are
		// tested with activeSelf, so deeper descendants are not considered.
		GameObject go = GameObject.Find(_parentName);
		if(go == null) {
			return false;
		}
		
		foreach(Transform tf in go.transform) {
			if(tf.gameObject.activeSelf) {
				return true;
			}
		}
		
		return false;
	}
	
	// 재귀적으로 숨기기.
	public static void ShowRecursive(Transform _transform, bool _show) {
		if(_transform == null) {
			return;
		}

		// Hides or shows by toggling Renderer.enabled over the whole subtree, leaving the objects
		// active so their scripts keep running.
		if(_transform.GetComponent<Renderer>() != null) {
			_transform.GetComponent<Renderer>().enabled = _show;
		}
		
		foreach(Transform tf in _transform) {
			ShowRecursive(tf, _show);
		}
	}
	
	// 하이어라키 상에서 자식 게임오브젝트 찾기.
	public static GameObject FindChildGameObject(GameObject _parent, string _childName) {
		// GetComponentsInChildren without the includeInactive flag searches the parent itself and
		// its active descendants in hierarchy order, and the first name match wins. Inactive
		// children are never found, and _parent must not be null.
		Transform[] tf = _parent.GetComponentsInChildren<Transform>();
		
		foreach(Transform trans in tf) {
			if(trans.gameObject.name == _childName) {
				return trans.gameObject;
			}
		}
		
		return null;
	}
	
	// 하이어라키 상에서 자식 트렌스폼 찾기.
	public static Transform FindChildTransform(Transform _parent, string _childName) {
		// Same search as FindChildGameObject, returning the Transform; the parent itself can match
		// if it has the name.
		Transform[] tf = _parent.GetComponentsInChildren<Transform>();
		
		foreach(Transform trans in tf) {
			if(trans.gameObject.name == _childName) {
				return trans;
			}
		}
		
		return null;
	}

	// 최상위 계층의 트렌스폼 얻기.
	public static Transform GetRoot(RootType _type) {
		GameObject go = null;
		bool exist = false;

		// The root is found or created by a name built from the enum name in brackets with
		// ClientUtilityDefine.StringBuild. GameObject.Find only sees active objects, so an
		// inactive root leads to a second one being created.
		string rootName = ClientUtilityDefine.StringBuild("[", _type.ToString(), "]");

		go = GameObject.Find(rootName);
		if(go != null) {
			exist = true;
		}else {
			go = new GameObject(rootName);
		}

		// For Unit, Effect and Singleton, the cached field is set only when this call creates the
		// root. If the object was found instead, the previously cached transform is returned as
		// is.
		if(_type == RootType.Unit) {
			if(!exist) {
				unitRoot = go.transform;
			}

			return unitRoot;
		}else if(_type == RootType.Effect) {
			if(!exist) {
				effectRoot = go.transform;
			}
			return effectRoot;
		}else if(_type == RootType.Singleton) {
			if(!exist) {
				singletonRoot = go.transform;
			}
			
			return singletonRoot;
		}else if(_type == RootType.DontDestroySingleton) {
			// DontDestroyOnLoad is applied only to a root created here, while the cached field is
			// refreshed on every call, found or created.
			if(!exist) {
				GameObject.DontDestroyOnLoad(go);
			}
			dontDestroySingletonRoot = go.transform;

			return dontDestroySingletonRoot;
		}

		return null;
	}

	public static void HideInHierarchy(GameObject _obj) {
	}

	// 오브젝트 리셋.
	public static void ResetTransform(Transform _transform) {
		if(_transform == null)
			return;

		// Quaternion.Euler(Vector3.zero) is the identity rotation, so scale 1, no rotation and
		// zero offset match the parent exactly.
		_transform.localScale = Vector3.one;
		_transform.localRotation = Quaternion.Euler(Vector3.zero);
		_transform.localPosition = Vector3.zero;
	}

	// y 축이 영향을 받지 않도록 목표 쪽으로 회전.
	public static void LookAtTarget(Transform _org, Transform _target) {
		if(_org == null || _target == null) {
			return;
		}

		Vector3 targetPos = Vector3.zero;
		targetPos = _target.position;
		// Copying the origin's own height into the target point keeps LookAt from tilting the
		// object up or down, so it only turns around the vertical axis.
		targetPos.y = _org.position.y;
		_org.LookAt(targetPos);
	}

	// Gizmo 에 Draw 하기.
	public static void DrawGizmoLabel(string _text, Vector3 _pos, Vector3 _offset) {
	}

	//[주의] GUIStyle의 richText와는 파싱 규칙이 다름
	public static string UGUITextParsing(string _src)
	{
		// Converts NGUI-style "[RRGGBB]" tags into rich text color markup. "[ff0000]A[00ff00]B"
		// becomes "<color=#ff0000>A</color><color=#00ff00>B</color>": each tag after the first
		// closes the previous color, and one closing tag is appended at the end.
		StringBuilder sb = new StringBuilder();
		sb.Append(_src);
		// Every ']' in the text is replaced, not only those that close a tag, so a literal bracket
		// in the message also becomes '>'.
		sb.Replace("]", ">");

		List<int> listPos = new List<int>();
		int len = sb.Length;
		for(int i = 0; i < len; ++i)
		{
			if(sb[i] == '[')
			{
				listPos.Add(i);
			}
		}


		// Replacements run from the last '[' back to the first. Each replacement lengthens the
		// text after its position, which keeps the earlier recorded indices valid.
		for(int i = listPos.Count - 1; i >= 0; --i)
		{
			if(i == 0)
				sb = sb.Replace("[", "<color=#", listPos[i], 1);
			else
				sb = sb.Replace("[", "</color><color=#", listPos[i], 1);
		}


		// The single trailing close tag is added only when at least one tag was seen, so text
		// without tags passes through with only its ']' characters changed.
		if(listPos.Count > 0)
			sb.Append("</color>");

		return sb.ToString();
	}

	// 스킬 툴팁 생성.
	public static string GenerateSkillTooltip(int _skillID, int _skillLV, TypeATTRIBUTE.ATTRIBUTE _mainAttribute, bool _uguiParsing = false) {
		return string.Empty;
	}

	// 게임 메세지 출력.
	public static void MsgNotify(string msg, bool localKey = false) {

		// With localKey, msg is used only as a localization key for a plain confirm dialog.
		// Otherwise msg is first matched as a raw message name against the cases below, and then
		// shown with its localized text.
		if(localKey) {
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
				PopupDialog.Type.ConfirmButton, 
				Localization.Get("Notice"), 
				Localization.Get(msg),
				null, null, null, null,
				ClientGameDefine.IconType.None, 0, string.Empty, null);
		}else {
			// Gold and mandolin shortages offer a second button that opens the matching store tab.
			// Account-level messages log the player out when the dialog ends, and full inventories
			// use a one-button dialog titled Warning.
			switch(msg)
			{
			case "MSG_GOLD_SHORTAGE" :
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
					PopupDialog.Type.TwoButton, 
					Localization.Get("Notice"), 
					Localization.Get(msg),
					null, Localization.Get("Cancel"), new ClientGlobalDefine.OnEvent(GotoGoldStore), Localization.Get("move_shop"),
					ClientGameDefine.IconType.None, 0, string.Empty, null);
				break;
			case "MSG_MANDOLIN_SHORTAGE" :
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
					PopupDialog.Type.TwoButton, 
					Localization.Get("Notice"), 
					Localization.Get(msg),
					null, Localization.Get("Cancel"), new ClientGlobalDefine.OnEvent(GotoMandolinStore), Localization.Get("move_shop"),
					ClientGameDefine.IconType.None, 0, string.Empty, null);
				break;
			case "MSG_USER_OVERPOPULATION" :
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
					PopupDialog.Type.ConfirmButton, 
					Localization.Get("Notice"), 
					Localization.Get(msg),
					null, null, null, null,
					ClientGameDefine.IconType.None, 0, string.Empty, new PopupDialog.EndCallback(ISingletonDontDestroy<Main>.Instance.Logout));
				// Set right after queuing the dialog; it is a static flag on Main that stays set
				// after this call returns.
				Main._stopPopup = true;
				break;
			case "MSG_PLAYER_SAME_CONNECT":
					ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton,
																			Localization.Get("Notice"),
																			Localization.Get(msg),
																			null, null, null, null,
																			ClientGameDefine.IconType.None,0 , string.Empty, new PopupDialog.EndCallback(ISingletonDontDestroy<Main>.Instance.HiveLogout));
					// Same as the overpopulation case, except that it uses the other logout
					// callback on Main.
					Main._stopPopup = true;
				break;
			case "MSG_HERO_INVENTORY_FULL" :
			case "MSG_ITEM_INVENTORY_FULL" :
			case "MSG_MATERIAL_INVENTORY_FULL" :
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
					PopupDialog.Type.OneButton, 
					Localization.Get("Warning"), 
					Localization.Get(msg),
					null, null, null, null,
					ClientGameDefine.IconType.None, 0, string.Empty, null);
				break;
			default:
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
					PopupDialog.Type.ConfirmButton, 
					Localization.Get("Notice"), 
					Localization.Get(msg),
					null, null, null, null,
					ClientGameDefine.IconType.None, 0, string.Empty, null);
				break;
			}
		}
	}

	public static void GotoGoldStore()
	{
		// Used as the OnEvent callback for the shortage dialog; StorePageManager.Instance must
		// exist when the button is pressed.
		StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.GOLD);
	}

	public static void GotoMandolinStore()
	{
		StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.MANDOLIN);
	}

	public static void MsgError(string msg) {
		// Drops the message silently when the lobby has no message widget, for example outside the
		// lobby page.
		if(LobbyPage.Instance.msg == null) {
			return;
		}
		LobbyPage.Instance.msg.OnMsg(msg, SimpleField.MessageType.Log_Error, 2.0f, 0.2f, 0.5f);
	}


	// Shader Reset.
	public static void ResetShader(GameObject gobj, Shader shader) {
		// Renderer.materials hands back per-renderer material instances, so only this object's
		// renderers change and the shared material assets stay untouched. Null entries in a
		// material array are skipped.
		Renderer[] rds = gobj.GetComponentsInChildren<Renderer>();

		Renderer rd = null;
		Material mtr = null;
		for(int i = 0; i < rds.Length; ++i) {
			rd = rds[i];

			Material[] mtrs = rd.materials;
			for(int j = 0; j < mtrs.Length; ++j) {
				mtr = mtrs[j];

				if(mtr != null) {
					mtr.shader = shader;
				}
			}
		}
	}

	// 클릭한 스테이지에 따른, 획득 가능 아이템 아이콘 표시.
	public static void DisplayObtainableItemIcon(int _stageUniqueID, UIGrid _itemGrid) {
		// Resets every reward slot before filling. An empty or missing grid returns early, before
		// the stage row is read.
		List<Transform> childs = _itemGrid.GetChildList();
		if(childs == null || childs.Count == 0) return;

		for(int i = 0; i < childs.Count; i++) {
			RewardItemSlot rs = childs[i].GetComponent<RewardItemSlot>(); 
			if(rs != null)
				rs.Initialize();
		}

		TypeREWARDTYPE.REWARD_TYPE[] _type = new TypeREWARDTYPE.REWARD_TYPE[ClientGameDefine.maxRewardItemCount];
		int[] _uniqueID = new int[ClientGameDefine.maxRewardItemCount];

		_type[0] = (TypeREWARDTYPE.REWARD_TYPE)ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.REWARD_TYPE_1);
		_type[1] = (TypeREWARDTYPE.REWARD_TYPE)ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.REWARD_TYPE_2);
		_type[2] = (TypeREWARDTYPE.REWARD_TYPE)ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.REWARD_TYPE_3);
		_type[3] = (TypeREWARDTYPE.REWARD_TYPE)ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.REWARD_TYPE_4);
		_type[4] = (TypeREWARDTYPE.REWARD_TYPE)ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.REWARD_TYPE_5);

		_uniqueID[0] = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.REWARD_ID_1);
		_uniqueID[1] = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.REWARD_ID_2);
		_uniqueID[2] = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.REWARD_ID_3);
		_uniqueID[3] = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.REWARD_ID_4);
		_uniqueID[4] = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.REWARD_ID_5);

		// _type and _uniqueID hold exactly maxRewardItemCount entries, so the grid must not have
		// more than five children.
		for(int i = 0; i < childs.Count; i++) {
			RewardItemSlot rs = childs[i].GetComponent<RewardItemSlot>(); 
			if(rs != null) {
				rs.Display(_type[i], _uniqueID[i], false);
			}
		}
	}
	
	// 클릭한 스테이지에 따른, 출현 몬스터 표시.
	public static void DisplayAppearMonster(int _stageUniqueID, UIGrid _monsterGrid) {
		// Clears UnitDeckManager's spawn enemy info before anything else, even when the grid turns
		// out to be empty, and then fills the slots from the stage's spawn list.
		UnitDeckManager.ClearSpawnEnemyInfo();

		List<Transform> childs = _monsterGrid.GetChildList();
		if(childs == null || childs.Count == 0) return;
		
		List<int> monsterID = new List<int>();
		List<int> monsterLevel = new List<int>();
		
		int monsterSpawnID = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.MONSTER_SPAWN_ID);
		
		ClientTableDataBaseDefine.MonsterSpawn.GetMonsterList(monsterSpawnID, ref monsterID, ref monsterLevel);

		// 스테이지에 표시할 출몰 몬스터를 몬스터 스폰 설정에 따라서 표시. 
		int arrayIndex = 0;
		for(int i = 0; i < childs.Count; i++) {

			Transform child = childs[i];
			if(child == null) continue;

			MonsterSlot ms = child.gameObject.GetComponent<MonsterSlot>();
			if(ms == null) continue;

			// Each slot is hidden first, so slots beyond the number of spawned monsters stay
			// hidden. The remaining slots receive their monster's level and ID in spawn list
			// order.
			ms.gameObject.SetActive(false);

			if(i >= monsterID.Count) continue;

			ms.SetLevel(monsterLevel[arrayIndex], 0, true);
			ms.Display(monsterID[arrayIndex]);

			arrayIndex++; 
		}
	}

	// 버튼 활성화 조정.
	public static void DisableButton(GameObject _button, bool _imageDisable, bool _eventDisable = true) {
		if(_button == null) {
			return;
		}

		// _eventDisable controls only the 2D collider, and _imageDisable only the visual state, so
		// a button can be shown disabled while still clickable. The label under the button takes
		// the disabled color or returns to its original color.
		BoxCollider2D bc = _button.GetComponent<BoxCollider2D>();
		if(bc != null) {
			bc.enabled = !_eventDisable;
		}

		UIButton btn = _button.GetComponent<UIButton>();
		if(btn != null) {
			UILabel lb = _button.GetComponentInChildren<UILabel>();

			if(_imageDisable) {
				btn.state = UIButtonColor.State.Disabled;
				if(lb != null) {
					lb.SetOrigColor();
					lb.color = btn.disabledColor;
				}
			}else {
				btn.state = UIButtonColor.State.Normal;
				if(lb != null) {
					lb.SetOrigColor();
					lb.color = lb.origColor;	// 레이블을 원래 색으로 되돌린다.
				}
			}
		}

	}

	// 뉴 마크 연출.
	public static void ShowNewMark(GameObject _parent, bool _show) {

		if(_parent == null) {
			return;
		}

		// Looks for the "NewMarkSprite" child under the parent's transform. A missing child or a
		// missing UISprite quietly does nothing.
		Transform tf = _parent.transform.FindChild("NewMarkSprite");
		if(tf == null) {
			return;
		}

		UISprite marker = tf.GetComponent<UISprite>();
		if(marker == null) {
			return;
		}
		
		marker.gameObject.SetActive(_show);
	}

	#region [ 현재 요일 확인 ]
	public static TypeDAY.DAY GetDayOfWeek() {

		// Uses the device's local date. Sunday is reached through the final else, so INIT is never
		// returned.
		DateTime dt = DateTime.Today;

		TypeDAY.DAY day = TypeDAY.DAY.INIT;

		if (dt.DayOfWeek == DayOfWeek.Monday) {
			day = TypeDAY.DAY.MONDAY;
		} else if (dt.DayOfWeek == DayOfWeek.Tuesday) {
			day = TypeDAY.DAY.TUESDAY;

		} else if (dt.DayOfWeek == DayOfWeek.Wednesday) {
			day = TypeDAY.DAY.WEDNESDAY;

		} else if (dt.DayOfWeek == DayOfWeek.Thursday) {
			day = TypeDAY.DAY.THURSDAY;

		} else if (dt.DayOfWeek == DayOfWeek.Friday) {
			day = TypeDAY.DAY.FRIDAY;

		} else if (dt.DayOfWeek == DayOfWeek.Saturday) {
			day = TypeDAY.DAY.SATURDAY;

		} else { // (dt.DayOfWeek == DayOfWeek.Sunday)
			day = TypeDAY.DAY.SUNDAY;
				}

		return day;
	}
	#endregion

	#region [ 프리팹 연결 위치 ( 포토샵 Link 로 참조 ) ]
		/// <summary>
		/// Names that match child objects searched with GetLinkNodePosition, presumably via their
		/// ToString names; None and Max bracket the real entries.
		/// </summary>
		public enum LinkNode {
			None = 0, Link_Top, Link_RightHand, Link_LeftHand, Link_Damage, Link_Attack, Link_Bottom,
			Link_Camera_0, Link_Camera_1, Link_Camera_2, Link_Camera_3, Link_Camera_4, Link_Camera_5, Link_Camera_6, Link_Camera_7, 
			Link_Camera_8, Link_Camera_9, Link_Camera_10, Link_CameraOrigin, Link_Camera, Link_Head, Link_CurrentCamera, Max,
		}

	// gobj 의 자식에서 linkName 을 찾는다.
		public static Transform GetLinkNodePosition(GameObject gobj, string linkName ) {
		// Only direct children are searched, so a link node nested deeper in the hierarchy returns
		// null.
		int size = gobj.transform.childCount;
		for(int i = 0; i < size; i++) {
			Transform t = gobj.transform.GetChild(i);
			if(t.name == linkName) {
				return t;
			}
		}
		return null;
	}
	#endregion

	/**
	 *  장비 옵션만 표시 
	 */
	public static void ShowItemDefaultOption(int itemUID, UIGrid optionTypes, UIGrid optionValues) {
		// Shows the nonzero stats of an EquipmentStat row as label pairs. Nothing changes when the
		// row is unknown, when there are more than six options, or when the type grid has fewer
		// children than options.
		if(!ClientTableDataBaseDefine.EquipmentStat.Check(itemUID))
			return;

		int cnt = 0;
		int optionValue = 0;

		List<int> optTypes = new List<int>();
		List<int> optValues = new List<int>();

		for(cnt = 0; cnt <= 21; cnt++){
			optionValue = ClientTableDataBaseDefine.EquipmentStat.GetintColumn(itemUID, (FieldEquipmentStatus.FIELD)cnt);
			if(optionValue == 0) 
				continue;

			optTypes.Add(cnt);
			optValues.Add(optionValue);
		}

		if(optTypes.Count > ClientGameDefine.maxItemOptionCount)
			return;

		List<Transform> childTypes = optionTypes.GetChildList();
		List<Transform> childValues = optionValues.GetChildList();

		if( childTypes == null || childTypes.Count == 0 )
			return;

		if(childTypes.Count < optTypes.Count)
			return;

		UILabel label;
		UILabel label2;

		string readKey = string.Empty;
		for(cnt = 0; cnt < childTypes.Count; cnt++){
			Transform childType = childTypes[cnt];
			// childValues is indexed with the same counter as childTypes, so the value grid must
			// have at least as many children as the type grid, and each value child needs a
			// UILabel.
			Transform childValue = childValues[cnt];
			if( childType == null )
				continue;
			
			label = childType.GetComponent<UILabel>();
			label2 = childValue.GetComponent<UILabel>();
			
			if( label == null )
				continue;

			if(optTypes.Count > cnt)
			{
				label.gameObject.SetActive(true);
				readKey = ((FieldEquipmentStatus.FIELD)optTypes[cnt]).ToString();
				readKey = Localization.Get(readKey);

				label.text = readKey;
				label2.gameObject.SetActive(true);
				label2.text = optValues[cnt].ToString();
			}
			else
			{
				label.gameObject.SetActive(false);
				label2.gameObject.SetActive(false);
			}

		}
	}

	#region [ 프리팹 복제 ]. 
	// obj 인스턴스 복제.
	public static GameObject CreateDynamicObject(GameObject obj, Transform parent, SafeInstantiater.InstantiateType type = SafeInstantiater.InstantiateType.None) {
		// The clone and all of its descendants, inactive ones included, take the parent's layer,
		// so a camera culling that layer sees the whole object. Scale and position are reset under
		// the parent, but rotation is not. parent must not be null.
		GameObject go = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(obj, type) as GameObject;

		Transform[] transforms = go.GetComponentsInChildren<Transform>(true);
		foreach(Transform tf in transforms){
			tf.gameObject.layer = parent.gameObject.layer;
		}
		
		go.transform.parent = parent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;

		return go;
	}
	#endregion

	#region [ 아이템 비교 표기 ]
	//두 개를 마구 비교해서 합친다.
	public static string CompareItemStat(string myValue, string ortherValue)
	{
		// Only the text before the first '[' is compared, so color tags already attached to either
		// value are ignored. AllowThousands accepts "1,200" as 1200. int.Parse throws if that
		// leading part is not a number.
		string[] myArr = myValue.Split( '[' );
		string[] oArr = ortherValue.Split( '[' );

		int iMValue = int.Parse(myArr[0], System.Globalization.NumberStyles.AllowThousands);
		int iOValue = int.Parse(oArr[0], System.Globalization.NumberStyles.AllowThousands);

		return myArr[0] + CompareItemStat(iMValue, iOValue);
	}

	public static string CompareItemStat(int myValue, int ortherValue)
	{
		// The difference is shown in green with a plus and ▲ when larger, or in red with ▼ when
		// smaller; the negative number already carries its minus sign. For example, 1200 against
		// 1000 gives "[00ff00](+200)▲" and 950 against 1000 gives "[ff0000](-50)▼". Equal values
		// give a brown (0).
		string strResult = "0";
		string strColor = "[00ff00](+";
		string strColor2 = "[ff0000](";
		string strEqualColor = "[B97A57](0)";
		int gabs = myValue - ortherValue;

		if(gabs > 0)
		{
			strResult = ClientUtilityDefine.StringBuild(strColor, gabs.ToString(), ")▲");
			return strResult;
		}
		else if(gabs < 0)
		{
			strResult = ClientUtilityDefine.StringBuild(strColor2, gabs.ToString(), ")▼");
			return strResult;
		}

		return strEqualColor;
	}
	#endregion

	/**
	 *  장비 얻어오기
	 */
	public static bool GetItemOption(ItemDataManager.ItemInfo itemInfo, UIGrid typeGrid, UIGrid valueGrid, bool enchantOption = true) {
		// Fills the label grids with the options from the detailed overload below, with both the
		// enchant and the random options requested. It returns false when that overload fails or
		// the type grid is empty. Children beyond the option count are hidden.
		List<int> optTypes = new List<int>();
		List<int> optValues = new List<int>();

		int grade = ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.STATUS_INDEX);
		byte optionTypeCount = 0;
		if( !ClientGameDefine.GetItemOption(itemInfo, ref optTypes, ref optValues, ref optionTypeCount, true/*강화된 수치표시 true*/, 
			true) ) {
			return false;
		}

		List<Transform> childTypes = typeGrid.GetChildList();
		List<Transform> childValues = valueGrid.GetChildList();

		if(childTypes == null || childTypes.Count == 0) {
			return false;
		}
		
		UILabel label;
		UILabel label2;
		
		string readKey = string.Empty;
		for(int i = 0; i < childTypes.Count; i++) {
			label = childTypes[i].GetComponent<UILabel>();
			if(label == null) {
				continue;
			}
			
			label2 = childValues[i].GetComponent<UILabel>();
			if(label2 == null) {
				continue;
			}
			
			if(optTypes.Count > i) {
				label.gameObject.SetActive(true);
				label2.gameObject.SetActive(true);

				// Random Option 컬러 변경.
				if(i > optionTypeCount) {
					label.color = ClientGameDefine.itemRandomOptionColor;
				}else {
					label.color = ClientGameDefine.itemOptionColor;
				}

				readKey = ((FieldEquipmentStatus.FIELD)optTypes[i]).ToString();
				readKey = Localization.Get(readKey);

				label.text = readKey;
				label2.text = optValues[i].ToString();
			}else {
				label.gameObject.SetActive(false);
				label2.gameObject.SetActive(false);
			}
		}
		return true;
	}

	/**
	 *  장비 옵션만 표시 
	 */
	public static bool GetItemOption(ItemDataManager.ItemInfo itemInfo, ref List<int> types, ref List<int> values, ref byte optionTypeCount, 
		bool enchantOption, bool randomOptionInfo) {

		// Collects an item's option types and values. Base stats come from the EquipmentStat row
		// named by STATUS_INDEX, grow with the item level through the ENCHANT_INDEX row, and are
		// followed by up to three random options. Results are appended to the caller's lists.
		// Equipment types other than WEAPON and ADD_STAT skip the base stats entirely.
		int cnt = 0;
		int optionValue = 0;
		List<int> defaultTypes = new List<int>();

		float percent = 1.0f;

		int optionUID = ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.STATUS_INDEX);
		int enchantIndex = ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.ENCHANT_INDEX);

		TypeEQUIPTYPE.EQUIP_TYPE equipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.EQUIP_TYPE);
		if(equipType == TypeEQUIPTYPE.EQUIP_TYPE.WEAPON)
		{ //주무기와 보조무기는 능력치가 소숫점임.

			if(!ClientTableDataBaseDefine.EquipmentStat.Check(optionUID)) 
				return false;

			for(cnt = 0; cnt <= 21; cnt++){
				optionValue = ClientTableDataBaseDefine.EquipmentStat.GetintColumn(optionUID, (FieldEquipmentStatus.FIELD)cnt);
				if(optionValue == 0) 
					continue;

				types.Add(cnt);
				defaultTypes.Add(optionValue);
				values.Add(optionValue);
			}

			// More than six base options fails here after the lists were already filled, so
			// callers must not reuse them after a false result.
			if(types.Count > ClientGameDefine.maxItemOptionCount)
				return false;


			for(cnt = 0; cnt < types.Count; cnt++)
			{
				// GetFieldIndex maps a stat column to the matching column of the enchant table, so
				// each stat grows by its own per-level increment.
				int enhancesIndex = ClientTableDataBaseDefine.EquipmentEnchantStat.GetFieldIndex(enchantIndex, (FieldEquipmentStatus.FIELD)types[cnt]);
				optionValue = ClientTableDataBaseDefine.EquipmentEnchantStat.GetintColumn(enchantIndex, (FieldEquipmentEnchantStatus.FIELD)enhancesIndex);

				// Weapons gain the increment once per level above 1. A base of 100 with increment
				// 5 at level 4 gives 100 + 5 × 3 = 115, and level 1 shows the bare base value.
				values[cnt] += (optionValue * (itemInfo.level - 1));

				switch((FieldEquipmentStatus.FIELD)types[cnt])
				{
				case FieldEquipmentStatus.FIELD.HEALTH_POINT:
					values[cnt] = (int)(values[cnt]* percent); 
					break;
				case FieldEquipmentStatus.FIELD.PHYSICAL_ATTACK:
					values[cnt] = (int)(values[cnt]* percent); 
					break;
				case FieldEquipmentStatus.FIELD.MAGICAL_ATTACK:
					values[cnt] = (int)(values[cnt]* percent); 
					break;
				case FieldEquipmentStatus.FIELD.DEFENCE:
					values[cnt] = (int)(values[cnt]* percent);  
					break;
				}
			}
		}else if(equipType == TypeEQUIPTYPE.EQUIP_TYPE.ADD_STAT)//강화물 능력치 추가됨.
		{ 
			// Same base scan as the weapon path, but enchantOption = false returns right after the
			// base values, so the random options are skipped as well.
			if(!ClientTableDataBaseDefine.EquipmentStat.Check(optionUID)) 
				return false;

			for(cnt = 0; cnt <= 21; cnt++){
				optionValue = ClientTableDataBaseDefine.EquipmentStat.GetintColumn(optionUID, (FieldEquipmentStatus.FIELD)cnt);
				if(optionValue == 0) 
					continue;
				
				types.Add(cnt);
				defaultTypes.Add(optionValue);
				values.Add(optionValue);
			}

			if(!enchantOption)
				return true;

			if(types.Count > ClientGameDefine.maxItemOptionCount)
				return false;
			
			
			for(cnt = 0; cnt < types.Count; cnt++)
			{
				int itemUID = ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.ENCHANT_INDEX);
				int enhancesIndex = ClientTableDataBaseDefine.EquipmentEnchantStat.GetFieldIndex(itemUID, (FieldEquipmentStatus.FIELD)types[cnt]);
				optionValue = ClientTableDataBaseDefine.EquipmentEnchantStat.GetintColumn(itemUID, (FieldEquipmentEnchantStatus.FIELD)enhancesIndex);
				
				defaultTypes[cnt] = defaultTypes[cnt] + (optionValue * itemInfo.level);
				// Here the increment is multiplied by the full level. A base of 100 with increment
				// 5 at level 4 gives 120. defaultTypes receives the same running total.
				values[cnt] = values[cnt] + (optionValue * itemInfo.level);


				switch((FieldEquipmentStatus.FIELD)types[cnt])
				{
				case FieldEquipmentStatus.FIELD.HEALTH_POINT:
					values[cnt] = (int)(values[cnt]* percent); 
					break;
				case FieldEquipmentStatus.FIELD.PHYSICAL_ATTACK:
					values[cnt] = (int)(values[cnt]* percent); 
					break;
				case FieldEquipmentStatus.FIELD.MAGICAL_ATTACK:
					values[cnt] = (int)(values[cnt]* percent); 
					break;
				case FieldEquipmentStatus.FIELD.DEFENCE:
					values[cnt] = (int)(values[cnt]* percent); 
					break;
				}
			}

			
		}

		// optionTypeCount records how many base entries came first, and random slots with type 0
		// are treated as empty. With 3 base options and random types {7, 0, 9}, two entries are
		// appended and optionTypeCount is 3.
		if(randomOptionInfo) {
			optionTypeCount = (byte)types.Count;
			for(int i = 0; i < ClientGameDefine.maxItemRandomOptionCount; ++i) {
				if(itemInfo.randomType[i] != 0) {
					types.Add((int)itemInfo.randomType[i]);
					values.Add((int)itemInfo.randomValue[i]);
				}
			}
		}

		return true;
	}

	/**
	 *   강화가능항목 체크
	 */
	public static bool CheckEnchantItem(ItemDataManager.ItemInfo itemInfo, long heroUniqueKey = 0) {
		// When heroUniqueKey resolves to an owned hero, the item is looked up by key in
		// ItemDataManager; otherwise it is read through the ref overload as an unequipped item. In
		// both cases, enchanting is possible only while level is below limitLevel. For example,
		// level 12 with limit 20 passes.
		long uniqueKey = itemInfo.uniqueKey;

		// 영웅 유니크키가 주어진 경우.
		ServerStat serverStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(heroUniqueKey);
		if(serverStat != null) {
			ItemDataManager.ItemInfo item = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(uniqueKey);
			if((item != null) && (item.level < item.limitLevel)) {
				return true;
			}
		}else { // 아닌 경우, 인벤토리로 부터 확인.
			ItemDataManager.ItemInfo item = new ItemDataManager.ItemInfo();
			ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(uniqueKey, ref item); //미장착장비.

			if((item != null) && (item.level < item.limitLevel)) {
				return true;
			}
		}
		return false;
	}

	/**
	*   승급가능항목 체크
	*/
	public static bool CheckPromotionItem(ItemDataManager.ItemInfo itemInfo, long heroUniqueKey = 0) {

		long uniqueKey = itemInfo.uniqueKey;
		TypeEQUIPTYPE.EQUIP_TYPE equipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.EQUIP_TYPE);

		if(equipType != TypeEQUIPTYPE.EQUIP_TYPE.WEAPON) {
			return false;
		}

		// 영웅 유니크키가 주어진 경우.
		if( heroUniqueKey != 0 ) {
			// Promotion needs a weapon already at its level limit with a grade below
			// maxItemStarRank. When a hero key is given, that hero must also resolve in
			// AcquiredUnitList.
			ServerStat serverStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(heroUniqueKey);
			ItemDataManager.ItemInfo item = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(uniqueKey);//인벤에있는 장비.
			if((serverStat != null) &&
			(item != null) && (item.level >= item.limitLevel) && (item.GetGrade() < ClientGameDefine.maxItemStarRank ) ) {
				return true;
			}
		}else { // 아닌 경우, 인벤토리로 부터 확인.
			ItemDataManager.ItemInfo item = new ItemDataManager.ItemInfo();
			ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(uniqueKey, ref item);//인벤에있는 장비.

			if((item != null) && (item.level >= item.limitLevel) && (item.GetGrade() < ClientGameDefine.maxItemStarRank) ) {
				return true;
			}
		}
		return false;
	}

	public static long GetSelectedSameAttributeHeroKey(long _clickHeroID, EN_SERVER_COMMON.__DECK__ _deckType) {
		// Looks through the given deck for an owned hero with the same HERO_GROUP_ID and attribute
		// as the clicked hero ID, which is cast to int and used directly as a Hero table ID. Empty
		// slots hold 0 and are skipped. The first match's unit key is returned, or 0 when nothing
		// matches or the deck is missing.
		List<long> _deckList = UnitDeckManager.GetUnitList(_deckType);

		if( _deckList == null )
			return 0;

		int classId = ClientTableDataBaseDefine.Hero.GetintColumn((int)_clickHeroID, FieldHero.FIELD.HERO_GROUP_ID);
		TypeATTRIBUTE.ATTRIBUTE eAttri = (TypeATTRIBUTE.ATTRIBUTE) ClientTableDataBaseDefine.Hero.GetintColumn((int)_clickHeroID, FieldHero.FIELD.HERO_ATTRIBUTE);

		for(int cnt = 0; cnt < _deckList.Count; cnt++) {

			if( _deckList[cnt] == 0 )
				continue;

			int nUniqueID = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitUniqueID(_deckList[cnt]);

			int _classId = ClientTableDataBaseDefine.Hero.GetintColumn((int)nUniqueID, FieldHero.FIELD.HERO_GROUP_ID);
			TypeATTRIBUTE.ATTRIBUTE _eAttri = (TypeATTRIBUTE.ATTRIBUTE) ClientTableDataBaseDefine.Hero.GetintColumn((int)nUniqueID, FieldHero.FIELD.HERO_ATTRIBUTE);

			if(_classId == classId && _eAttri == eAttri) {
				return _deckList[cnt];
			}
		}

		return 0;
	}

	// 이펙트 재생 시간 얻어오기.
	public static float GetEffectPlayTime(GameObject _effect) {
		float _time = 0.0f;

		if(_effect == null) {
			return _time;
		}
		
		// Includes nested particle systems and returns the longest duration plus start delay.
		// Systems of 1.5 s with a 0.2 s delay and 2.0 s with no delay give 2.0. A null effect, or
		// one without particles, gives 0.
		ParticleSystem[] psArray = _effect.GetComponentsInChildren<ParticleSystem>();
		for(int i = 0; i < psArray.Length; i++) {
			if(_time < psArray[i].duration + psArray[i].startDelay) {
				_time = psArray[i].duration + psArray[i].startDelay;
			}
		}

		return _time;
	}

	public static int CalculateTeamBattlePower() {
		// Sums the combat power of every non-empty slot in the current deck, treating each key as
		// an owned hero. A key that fails to resolve adds 0 because attackPower starts at 0.
		List<long> listKeys = UnitDeckManager.GetUnitList(UnitDeckManager.CurrentDeck);
		if(null == listKeys)
			return 0;

		int totalTeamBattlePower = 0;
		for(int i = 0; i < listKeys.Count; i++)
		{
			if(listKeys[i] == 0) continue;
			int attackPower = 0; int moveRange = 0; int attackRange = 0;
		 	ClientGameDefine.GetHeroRepresentStat(listKeys[i], ref attackPower, ref moveRange, ref attackRange, true);
			totalTeamBattlePower += attackPower;
		}
		
		return totalTeamBattlePower;
	}

	// 남은 시간 계산하기.
	public static string TimeCalc(uint _GetMinute,bool isSecView = false) {

		// The arithmetic treats _GetMinute as seconds. For 3725 it gives 1 hour, 2 minutes and 5
		// seconds, and for 90000 it gives 1 day and 1 hour. Spans under a day show hours and
		// minutes (plus seconds when isSecView), and longer ones show days and hours.
		System.Text.StringBuilder time=new System.Text.StringBuilder();
		time.Remove(0,time.Length);
		uint day = 0;
		uint hour = 0;
		uint minute = 0;
		uint second = 0;
		second = _GetMinute % 60;
		minute  = (_GetMinute / 60) % 60;
		hour =  (_GetMinute / 3600) % 24;
		day = (_GetMinute / 86400);


		// Without isSecView, anything under two minutes is shown only as the localized "1minute"
		// text.
		if(!isSecView && (day == 0) && (hour == 0) && (minute < 2)) {
			time.Append("[FF0000]");
			return Localization.Get("1minute");
		} else if((hour < 25) && (day == 0)) {
			time.Append("[FF0000]");
			time.Append(hour);
			time.Append(Localization.Get("Hour"));
			time.Append(" ");
			time.Append(minute);
			time.Append(Localization.Get("Minute"));
			if(isSecView) {
				time.Append(" ");
				time.Append(second);
				time.Append(Localization.Get("second"));
			}
			return time.ToString();
		}else {
			time.Append("[FF0000]");
			time.Append(day);
			time.Append(Localization.Get("day"));
			time.Append(hour);
			time.Append(Localization.Get("Hour"));
			return time.ToString();
		}
	}

	public static void Setlayer(GameObject obj, int layer) {
		// Applies the layer to obj and every descendant through recursion, so cameras and raycasts
		// that filter by layer treat the whole hierarchy alike.
		obj.layer = layer;
		for (int i = 0; i < obj.transform.childCount; ++i) {
			obj.transform.GetChild(i).gameObject.layer = layer;
			if (obj.transform.GetChild(i).childCount > 0) {
				Setlayer(obj.transform.GetChild(i).gameObject, layer);
			}
			
		}
	}

	public static void NetworkMsgNotify(EN_MESSAGE_FLAG.FLAG _msg)
	{
		// Two flags map to specific localization keys and are shown as plain confirm dialogs.
		// Every other flag passes its enum name as a raw message, so names such as
		// MSG_GOLD_SHORTAGE reach the matching special cases in MsgNotify.
		switch(_msg)
		{
		case EN_MESSAGE_FLAG.FLAG.MSG_PVP_MATCHING_HERO_LACK:
			ClientGameDefine.MsgNotify("notenough_hero", true);
			break;
		case EN_MESSAGE_FLAG.FLAG.MSG_IMPOSSIOBLE_ENTER:
			ClientGameDefine.MsgNotify("MSG_IMPOSSIOBLE_ENTER", true);
			break;
		default:
			ClientGameDefine.MsgNotify( _msg.ToString() );
			break;
		}
	}

	public static void ApplicationQuit() {
		// Option keys are pushed only once the TDB tables have loaded, so quitting during early
		// startup skips that step. Application.Quit runs in every case.
		if (ISingletonDontDestroy<TDB>.Instance.IsLoaded()) {
			ISingletonDontDestroy<OptionManager>.Instance.RegistKeyPush();
		}

		Application.Quit();
	}
}
