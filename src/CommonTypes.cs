using UnityEngine;

/// <summary>
/// Callback signatures that receive a loaded UnityEngine.Object plus a key or extra context and
/// report back through the return value.
/// </summary>
public delegate bool ABFunction(UnityEngine.Object obj, string abName);
public delegate bool ABFunctionCinematicUnit(UnityEngine.Object obj, string abName, HutongGames.PlayMaker.Actions.CinematicUnitSpawn _spawnInfo);
public delegate bool ABFunctionTDBID(UnityEngine.Object obj, int tdbId);
public delegate bool ABFunctionUITexture(UnityEngine.Object obj, string abName, UITexture tex);
public delegate UnityEngine.AudioClip ABFunctionReturnObject(UnityEngine.Object obj, string abName);
public delegate bool ABFunctionScenarioBattle(UnityEngine.Object obj, int param1, TypeMONSTERTYPE.MONSTER_TYPE param2, ClientGameDefine.ObjectType param3, int param4);

#region Default Load Type

/// <summary>
/// Loading categories; Max closes the list, so new values go before it.
/// </summary>
public enum ABLoadingType
{   
	None = 0,
	Atlas,
	Lobby,
	HeroDisplay,
	HeroOpen,
	Cinematic,
	BattleScene,
	TDB,
	Font,
	LoadingScreen,

	HeroDeckModel,
	COMMON_EFFECT,
	HeroIcon, // 영웅 리스트 아이콘 리로딩 문제 수정
	BattleUI, // Battle UI 리로딩 문제 수정
	
	Max
}

#endregion

/// <summary>
/// Settings for one after-image burst.
/// </summary>
[System.Serializable]
public struct AfterImageInfo
{
	public AfterImage.AfterImageType afterImageType;
	public int imageCount;					// 생성할 잔상의 개수.
	public float interval;					// 잔상 생성 간격.
	public float alpha;						// 최초 생성될 잔상의 알파값.
}

[System.Serializable]
public struct FontColor
{
	public Color PhysicalDamage;
	public Color MagicDamage;
	public Color CriticalDamage;
	public Color Block;
	public Color TrueDamage;
	public Color IgnoreDamage;
	public Color Restore;
	public Color Debuff;
	public Color Buff;
}

/// <summary>
/// Max closes the list, so new values go before it.
/// </summary>
public enum BattleDamageFontType
{
	Damage = 0,
	Critical,
	Heal,
	Condition,
	Max
}


public enum BattleTurnState
{
	TurnWait = 0,
	TurnNone = TurnWait,
	TurnReady = TurnWait,
	TurnOn,
	FocusCamera,
}

/// <summary>
/// Each skill entry is paired with a monster entry, so the order of the pairs must hold.
/// </summary>
public enum FxTableType
{
	Attack = 0,		// Skill Attack
	Attack_Monster, // Monster Attack
	Buff,			// Skill Buff
	Buff_Monster,	// Monster Buff
	CC,				// Skill CC
	CC_Monster,		// Monster CC
}

public enum CinematicPostEffectType
{
	None = 0,		// Normal
	SepiaTone,		// Sepia
	Grayscale,		// Gray
}

public enum CinematicAnimationEvent
{
	AE_Effect = 0,		// 이펙트 보여주기
	AE_Skill_Start,		// 카메라 이동 (위, 아래)
	AE_Skill_Shoot,		// 카메라 흔들기
}

public enum CinematicSoundType
{
	BGM = 0,			// 배경음
	Effect,				// 효과음
	Voice,				// 목소리
	Tutorial			// 튜토리얼 음성
}

public enum FacePosition
{
	Left = 0,
	Right,
	None,
}

/// <summary>
/// Values are set explicitly, so stored or table data can refer to them by number; keep them fixed.
/// </summary>
public enum FaceType
{ 
	Normal = 0,
	Serious = 1,
	Smile = 2,

	Surprised = 3,
	Sigh = 4,
	Delight = 5,
	Anger = 6,
	Dying = 7,
	Panic = 8,
	Sorrow = 9,
	Gag = 10,
	Question = 11,
	Special = 12,
	Pain = 13,
	Irritation = 14
};

/// <summary>
/// Max closes the list, so new values go before it.
/// </summary>
public enum HeroCheckType
{
	Default = 0,
	BlueTeam,
	RedTeam,
	BlueTeamLock,
	RedTeamLock,
	Effect,
	Max
}

#region Cinematic Related

public enum CinematicUnitReaction
{
	None = 0,
	Damage,
	Dead,
	Miss,
}

public enum BezierControlPointMode {
    Free, Aligned, Mirrored
}

[System.Serializable]
public struct FixedPathElement
{
	public float forward;
	public float right;
	public float up;
};

public enum CinematicDialogCloseType
{
	Manual = 0, 	// 수동으로 닫습니다. (기본)
	Auto,			// 대사가 종료되면 자동으로 닫습니다.
}

public enum CinematicDialogPosition
{
	Top = 0,		// 상단에 텍스트 박스를 배치합니다.
	Bottom,			// 하단에 텍스트 박스를 배치합니다.
	All,			// 상단, 하단 모두 보입니다.
}

public enum CinematicEffectType
{
	Link = 0,		// Link 형태.
	Unit,			// Unit.
	Screen,			// 화면.
	MoveToTarget,	// 대상에게 이동.
	Stop,			// 멈춤.
}

public enum CinematicSoundAction
{
	Play = 0,	// 재생
	Stop,		// 정지
}

public enum CinematicUnitActionType
{
	Attack = 0,
	Animation,
}

public struct CinematicUnitAni
{
	public string name;
	public AnimationClip animationClip;
}

public enum CinematicType
{
	None = 0,		// 없음 (메인 등에서 그냥 실행만 해볼때)
	Openning1,		// 오프닝 - 냥돌핀
	Openning2,		// 오프닝 - 영웅씬
	PreBattle,		// 전투씬 시작 전 시네마틱
	PostBattle,		// 전투씬 종료 후 시네마틱
	ContentsOpen,	// 컨텐츠 개방 시네마틱
	Replay,			// 리플레이 시네마틱
	Scenario,		// 시나리오 시네마틱
}

#endregion

#region battle


public enum BattleUIState
{
	NONE = -1,
	Battle = 0,
	UnitInfo,
	Popup,

}

/// <summary>
/// Expected flow is StartEvent, Start, Battle, with BattleEvent during a fight, then End and
/// EndEvent. BattleFinish sits between them, so the numbers do not follow that order.
/// </summary>
public enum BattlePhase
{
	None = 0,
	StartEvent,	// 전투전 시네마틱 등
	Start,		// 전투 시작 준비
	Battle,		// 전투 중
	BattleEvent,// 전투중 시네마틱 같은 별도의 이벤트 상황
	End,		// 전투승리 화면 체크상황 끝.. 이후에 EndEvent
	BattleFinish,		// 컷신이 재생되는것은 EndEvent에서 출력되고 끝나는 상황.

	EndEvent,	// 전투후 다음 스테이지 실행 시네마틱 등
}

#endregion

#region Arena


#endregion

#region Arena Battle

public enum ArenaSelectHeroPhase
{
	None = 0,
	First2Hero, // 1차 2명 선택
	Second3Hero, // 2차 3명 선택
	First3Hero, // 3명 선택
	Second2Hero,// 2명 선택
	LastChange, // 마지막 체인지 단계.
}

#endregion

#region 아레나 글로벌 2차 개편

public enum ArenaPhase
{
	None = 0,
	SelectHero,		// 영웅 선택
	Battle,			// 전투
}

#endregion

#region 아레나 보상


#endregion

#region BattleStatistics

/// <summary>
/// MAX closes the list, so new values go before it.
/// </summary>
public enum BattleStatisticsType
{
	GiveDmg = 0,	// 준 피해
	TakeDmg,		// 받은 파해
	Heal,			// 치료량
	MAX,
}

#endregion

public enum LicenceInfoTab			// 도감 탭 타입.
{
	Gathering = 0,		// 수집
	Making,				// 조합
}


/// <summary>
/// Unit stats as floats, unlike the integer HeroStatInfo record.
/// </summary>
public struct BattleInformationServerStat // UDP 통신으로 받아온 유닛 정보
{
    public float battlePower;      // 전투력
    public float physicalAttack;   // 물리공격력
    public float magicAttack;      // 마법공격력
    public float physicalDefence;  // 물리방어력
    public float magicDefence;     // 마법방어력
    public float critical;         // 치명타
    public float actionSpeed;      // 공격속도
    public float block;            // 저항력
}


#region Change_System_Eng

public enum ClearEventType			// 스테이지 클리어 EventType
{
	None = 0,
    NextDifficulty,
    NextChapter,
    Both,
    LastStageOpen,
}

#endregion
