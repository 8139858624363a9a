//! 옵션 타입
//! 옵션 전체 타입 정보
public class OptionType
{
    public enum OPTIONTYPE
    {
		// 게임 관련 set
        SOUND_BGM = 10000,          
		/// <summary>
		/// Option keys are spaced 10000 apart.
		/// </summary>
		SOUND_FX = 20000,
    }
}
