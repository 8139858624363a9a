/*
 * Stores player options in PlayerPrefs and applies them to Unity's screen, quality, frame-rate and
 * sound settings, and schedules a local push. Init is the main entry point. It picks a graphic
 * quality, auto-detecting one when none is stored, and caps the resolution width at 1280. It then
 * applies quality through UpdateGraphicQuality, syncs the volumes with SoundManager in both
 * directions and reapplies any stored frame setting. LoadOption separately applies the two mute
 * flags, and OnApplicationPause registers the key push when the app is backgrounded and clears
 * local pushes on resume.
 */
using UnityEngine;

public class OptionManager : ISingletonDontDestroy<OptionManager>
{
    /// <summary>
    /// The same values also serve as frame-rate levels in SetGraphicFrame and GetGraphicFrame;
    /// DEFAULT is only a stored "not chosen" marker that Init resolves to MEDIUM or HIGH.
    /// </summary>
    public enum GraphicQuality : int
    {
        DEFAULT = 0,
        LOW = 1,
        MEDIUM = 2,
        HIGH = 3,
    }

    /// <summary>
    /// Stays DEFAULT (zero) until Init or SetGraphicQuality runs; in that state
    /// UpdateGraphicQuality picks shader quality 1 and leaves the texture limit untouched.
    /// </summary>
    private GraphicQuality graphicQuality;

    [HideInInspector]
    public bool powervr = false;

    // 원본 리졸루션 값
    [HideInInspector]
    public int originWidth = 1280;
    [HideInInspector]
    public int originHeight = 720;

    private Shader hdrBloomShader;


    public OptionManager()
    {

    }

    /// <summary>
    /// Only ever mutes; a cleared flag does not unmute anything SoundManager already muted.
    /// </summary>
    public void LoadOption()
    {
		if (IsSoundMute())
		{
			// 소리끔
			ISingletonWithPrefab<SoundManager>.Instance.MuteSound(true);
		}

		if (IsBGMMute())
		{
			// 배경음끔 ㅠ
			ISingletonWithPrefab<SoundManager>.Instance.MuteBGM(true);
		}
    }

	public static bool IsSoundMute()
	{
		// A missing key reads as 0, so sound starts unmuted, and any stored value other than 1
		// counts as unmuted.
		if (PlayerPrefs.GetInt("SoundMute") == 1)
			return true;
		return false;
	}

	public static bool IsBGMMute()
	{
		if (PlayerPrefs.GetInt("BGMMute") == 1)
			return true;
		return false;
	}

	public static bool IsSkillEventOn()
	{
		return true;
	}

    public void Init()
    {
		// 원본 해상도 받아두기
        int oW = Screen.width;
        int oH = Screen.height;

		// 그래픽 퀄리티 셋팅
		GraphicQuality gq = (GraphicQuality)PlayerPrefs.GetInt("GraphicQuality", 0);
		// 그래픽 퀄리티값이 아직 셋팅 되지 않았으면 기본으로 설정
		if (gq < GraphicQuality.LOW || gq > GraphicQuality.HIGH)
		{
			gq = GraphicQuality.DEFAULT;
		}

		if (gq == GraphicQuality.DEFAULT)
		{
			// HIGH only for screens wider than 1280 pixels that pass IsSupportHDR, e.g. 1920 wide
			// with ARGBHalf support gives HIGH, while 1280 wide always gives MEDIUM.
			if (oW > 1280 && IsSupportHDR())
			{
				// HDR 지원 높음
				graphicQuality = GraphicQuality.HIGH;
			}
			else
			{
				// HDR 지원 안하면 무조건 보통
				graphicQuality = GraphicQuality.MEDIUM;
			}
		}
		else
		{
			// 기존 설정값에 따름
			graphicQuality = gq;
		}

		// Caps the width at 1280 while keeping the aspect ratio: for 2560x1440, adjust = 1280/2560
		// = 0.5, giving 1280x720. Screens 1280 wide or less get adjust 1 and keep their size.
		float h = Mathf.Min(oW, 1280);
		float adjust = h / oW;
        
		// 리졸루션 조절
		int width = (int)(oW * adjust);
		int height = (int)(oH * adjust);

		// 리졸루션 조절
		Screen.SetResolution(width, height, true);
        
		// FPS 60 고정
		Application.targetFrameRate = 60;

		// 그래픽 품질 적용
		UpdateGraphicQuality();

		// 사운드 볼륨 적용
		if (PlayerPrefs.HasKey("BGMVolume"))
		{
			// A saved volume wins; otherwise SoundManager's current volume is written back so the
			// key exists on the next launch.
			ISingletonWithPrefab<SoundManager>.Instance.SetBGMVolume(PlayerPrefs.GetFloat("BGMVolume"));
		}
		else
		{
			PlayerPrefs.SetFloat("BGMVolume", ISingletonWithPrefab<SoundManager>.Instance.GetBGMVolume());
		}

		if (PlayerPrefs.HasKey("EffectVolume"))
		{
			ISingletonWithPrefab<SoundManager>.Instance.SetEffectVolume(PlayerPrefs.GetFloat("EffectVolume"));
		}
		else
		{
			PlayerPrefs.SetFloat("EffectVolume", ISingletonWithPrefab<SoundManager>.Instance.GetEffectVolume());
		}
		
		// 그래픽 프레임 적용
		if (PlayerPrefs.HasKey("GraphicFrame") == true)
        {
            // Runs after the fixed 60 FPS target is set, so a stored frame setting overrides it
            // and is rewritten to the same key.
            int frame = PlayerPrefs.GetInt("GraphicFrame");
            SetGraphicFrame((GraphicQuality)frame);
		}

		// Runs on every Init, so on iPads the saved battle-end vibration choice is reset to off at
		// each launch.
		if (SystemInfo.deviceModel.Contains("iPad"))
		{
			// 아이패드는 디폴트로 진동 꺼준다.
			SetBattleEndVibration(false);
		}
    }

	/// <summary>
	/// Only stores the value; SoundManager picks it up at the next Init.
	/// </summary>
	public void SetBGMVolume(float value)
	{
		PlayerPrefs.SetFloat("BGMVolume", value);
	}

	public void SetEffectVolume(float value)
	{
		PlayerPrefs.SetFloat("EffectVolume", value);
	}

	/// <summary>
	/// Returns HIGH (60 FPS) when nothing is saved, matching Init, which then keeps its 60 FPS
	/// target.
	/// </summary>
	public GraphicQuality GetGraphicFrame()
	{
		if (PlayerPrefs.HasKey("GraphicFrame") == true)
		{
			return (GraphicQuality)PlayerPrefs.GetInt("GraphicFrame");
		}

		return GraphicQuality.HIGH;
	}

	// 프레임 설정
	public void SetGraphicFrame(GraphicQuality frame)
	{
		PlayerPrefs.SetInt("GraphicFrame", (int)frame);
		// The value is saved first; DEFAULT or any other value outside the three cases stores the
		// key but changes neither vSync nor the frame target.
		switch (frame)
		{
			case GraphicQuality.HIGH:
				QualitySettings.vSyncCount = 0;
				Application.targetFrameRate = 60;
				break;

			case GraphicQuality.MEDIUM:
				QualitySettings.vSyncCount = 1;
				Application.targetFrameRate = 30;
				break;

			case GraphicQuality.LOW:
				QualitySettings.vSyncCount = 2;
				Application.targetFrameRate = 15;
				break;
		}
	}

	// 퀄리티 조정
	public GraphicQuality GetGraphicQuality()
	{
		return graphicQuality;
	}

    /// <summary>
    /// Applies the quality before saving, so the stored value is the one in effect.
    /// </summary>
    public void SetGraphicQuality(GraphicQuality _gq)
    {
		graphicQuality = _gq;

		// 그래픽 품질 적용
		UpdateGraphicQuality();

		PlayerPrefs.SetInt("GraphicQuality", (int)graphicQuality);
	}

	public void UpdateGraphicQuality()
	{
		// 쉐이더 퀄리티 적용
		ISingletonWithPrefab<ShaderManager>.Instance.shaderQuality = (ShaderManager.ShaderQuality)((graphicQuality > GraphicQuality.LOW) ? 0 : 1);
		ISingletonWithPrefab<ShaderManager>.Instance.UpdateShaderQuality();

		// 퀄리티 세팅
		switch (graphicQuality)
		{
			case GraphicQuality.LOW:
				// A limit of 1 drops the top mipmap level, halving texture resolution in each
				// dimension.
				QualitySettings.masterTextureLimit = 1;
				break;

			case GraphicQuality.MEDIUM:
			case GraphicQuality.HIGH:
				QualitySettings.masterTextureLimit = 0;
				break;
		}
	}

    protected override void OnDestroy()
    {

    }

	/// <summary>
	/// START and KEY share the value 1, so MAX is 2 and the unregister loop covers ID 1 only.
	/// </summary>
	public enum LocalPushID : int
	{
		START = 1,

		KEY = 1,    // 열쇠
		MAX         // 미래 확장.
	}

	public bool IsSupportHDR()
	{
		if (hdrBloomShader == null)
		{
			hdrBloomShader = Shader.Find("Hidden/HDRBloom");
		}

		// Every check must pass; ARGBHalf is the half-float render texture format that HDR
		// rendering needs.
		if (!SystemInfo.supportsImageEffects)
		{
			return false;
		}

		if (!SystemInfo.supportsRenderTextures)
		{
			return false;
		}

		if (!SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf))
		{
			return false;
		}

		return true;
	}

    public void SetRaidInviteAdmit(bool _value)
    {
        int tempValue = (_value == true) ? 1 : 0;
        PlayerPrefs.SetInt("RaidInviteAdmit", tempValue);
    }

    public bool GetRaidInviteAdmit()
    {
        // The default of 1 makes an unset option read as enabled, and any positive stored value
        // counts as true; the other getters below follow the same rule.
        int raidInviteAdmit = PlayerPrefs.GetInt("RaidInviteAdmit", 1);

        return (raidInviteAdmit > 0) ? true : false;
    }

    public void SetArenaInviteAdmit(bool _value)
    {
        int tempValue = (_value == true) ? 1 : 0;
        PlayerPrefs.SetInt("ArenaInviteAdmit", tempValue);
    }

    public bool GetArenaInviteAdmit()
    {
        int arenaInviteAdmit = PlayerPrefs.GetInt("ArenaInviteAdmit", 1);

        return (arenaInviteAdmit > 0) ? true : false;
    }

    public void SetSleepMode(bool _value)
    {
        int tempValue = (_value == true) ? 1 : 0;
        PlayerPrefs.SetInt("SleepMode", tempValue);

        if (_value == true)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            // Screen.sleepTimeout is in seconds, so with sleep mode off the screen may dim after
            // 10 idle seconds.
            Screen.sleepTimeout = 10; // 10 초 꺼짐
        }
    }

    public bool GetSleepMode()
    {
        // Only reads the flag; Screen.sleepTimeout changes only through SetSleepMode.
        int sleepMode = PlayerPrefs.GetInt("SleepMode", 1);

        return (sleepMode > 0) ? true : false;
    }

    public void SetBattleEndVibration(bool _value)
    {
        int tempValue = (_value == true) ? 1 : 0;
        PlayerPrefs.SetInt("BattleEndVibration", tempValue);
    }

    public bool GetBattleEndVibration()
    {
        int battleEndVibration = PlayerPrefs.GetInt("BattleEndVibration", 1);

        return (battleEndVibration > 0) ? true : false;
    }
    public void SetAllPush(bool _value)
    {
        int isAllpush = (_value == true) ? 1 : 0;
        PlayerPrefs.SetInt("AllPush", isAllpush);
    }
    public bool GetAllPush()
    {
        int allPush = PlayerPrefs.GetInt("AllPush", 1);
        return (allPush > 0) ? true : false;
    }

    public void SetNoticePush(bool _value)
    {
        int isNoticePush = (_value == true) ? 1 : 0;
        PlayerPrefs.SetInt("NoticePush", isNoticePush);

        // The push service is updated before the language check, so it is updated in every
        // language.
        HiveMain.PushDescription_UsePush(_value);

        // 메시지 : 알림을 [받음]
        bool isKo = true;
        // The dated confirmation is shown only when the app language is Korean, with year, month
        // and day passed to the format in that order.
        isKo = (ClientGlobalDefine._appInfo.getLanguage().ToUpper() == "KO");

        if (isKo == true)
        {
            System.DateTime timenow = System.DateTime.Now;
            if (_value == true)
            {
                string msg = Localization.Get("msg_Push_Admit");
                msg = string.Format(msg, timenow.Year, timenow.Month, timenow.Day);

                LobbyPage.Instance.msg.OnMsg(msg, SimpleField.MessageType.Log_Notify, 2f, 0.2f, 0.5f);
            }
            else
            {
                string msg = Localization.Get("msg_Push_Reject");
                msg = string.Format(msg, timenow.Year, timenow.Month, timenow.Day);

                LobbyPage.Instance.msg.OnMsg(msg, SimpleField.MessageType.Log_Notify, 2f, 0.2f, 0.5f);
            }
        }
    }
    public bool GetNoticePush()
    {
        int noticePush = PlayerPrefs.GetInt("NoticePush", 1);

        return (noticePush > 0) ? true : false;
    }

    public static void SetTicketChargePush(bool _value)
    {
        int tempValue = (_value == true) ? 1 : 0;
        PlayerPrefs.SetInt("TicketChargePush", tempValue);
    }

    public static bool GetTicketChargePush()
    {
        int ticketChargePush = PlayerPrefs.GetInt("TicketChargePush", 1);

        return (ticketChargePush > 0) ? true : false;
    }

    // 푸시들..

    public void UnregistAllLocalPush()
    {
        // Covers IDs from START up to but not including MAX.
        for (int i = (int)LocalPushID.START; i < (int)LocalPushID.MAX; ++i)
        {
            HiveMain.PushDescription_LocalUnRegister(i);
        }
    }

    // 게임 종료 되도 기억해 두는 로컬 푸시들..
    void OnApplicationPause(bool pauseStatus)
    {
        // Pausing schedules the key push; resuming clears local pushes and, if still connected and
        // logged in, asks the server for fresh key data. Both push steps need a nonzero _vid.
        if (pauseStatus == true)
        {
            // Android 로컬푸시.
            RegistKeyPush();
        }
        else
        {
            // Local Push 모두 지운다.
            if (HiveData._vid != 0)
            {
                UnregistAllLocalPush();
            }

            // 실행하면 로그인 상태 인지 확인하자.
            if (Net.Instance != null &&
                    Net.Instance.IsConnect() == true &&
                    HiveData._vid != 0)
            {
                // 재접속
                AccountDataManager.SendUpdateManDolin();
            }
        }
    }

    // 시간재서 만두 꽉찰때 로컬푸시 알림 구성
    // 최대치까지 남은 만두 개수를 돌려준다. (최대치를 알 수 없으면 -1)
    public int CalculateStageKeyPushTime()
    {
        // A negative maximum from the table means the cap is unknown and is reported as -1; a
        // count above the cap also gives a negative result. RegistKeyPush ignores both, since it
        // acts only on positive values.
        int maxMandolin = ClientTableDataBaseDefine.AccountExp.GetintStackMandolin(AccountDataManager.level);
        if (maxMandolin < 0)
        {
            return -1;
        }

        int remainMandolin = (maxMandolin - AccountDataManager.mandolin);

        return remainMandolin;
    }

    // Android Local Push
    // 열쇠
    // 푸쉬. 5 분*만두개수 후 띄우는 멘트
    public void RegistKeyPush()
    {
        // Returns early until the table database is loaded, because CalculateStageKeyPushTime
        // reads it.
        if (ISingletonDontDestroy<TDB>.Instance == null)
            return;
        if (ISingletonDontDestroy<OptionManager>.Instance == null)
            return;
        if (ISingletonDontDestroy<TDB>.Instance.IsLoaded() == false)
            return;

        // 옵션 상태 확인
        if (GetTicketChargePush() == false)
        {
            return;
        }

        // 아직 로그인은 하지 않은 상태 이므로 PUSH를 걸지 않는다.
        if (HiveData._vid == 0)
        {
            return;
        }
        
        int calculatedStageKeyPushTime = CalculateStageKeyPushTime();
        // 0인 경우는 만두가 다 찬상태.
        if (calculatedStageKeyPushTime > 0)
        {
            string title = Localization.Get("WarOfCrown");
            string body = Localization.Get("Push_msg_ticketMAX");
            
            // Five minutes per missing key, in seconds: 3 missing gives 5*60*1000*3/1000 = 900.
            // The long literal keeps the intermediate product from overflowing int.
            long t = 5L * 60 * 1000 * calculatedStageKeyPushTime / 1000; // second unit

            HiveMain.PushDescription_LocalRegister((int)(LocalPushID.KEY), title, body, t);
        }
    }
}
