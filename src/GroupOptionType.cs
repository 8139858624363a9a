//! 옵션 타입
//! 그룹 옵션 타입 정보
public class GroupOptionType
{
    public enum GROUPOPTIONTYPE
    {
        GROUP_SOUND_BGM                         = 1,	        ///< BGM Sound 값을 옵션에서 읽어옴
        GROUP_SOUND_FX                          = 2,        ///< FX Sound 값을 옵션에서 읽어옴
        /// <summary>
        /// Values start at 1, so MAX of 3 is one past the last option and not a count of entries.
        /// </summary>
        GROUP_OPTION_MAX                        = 3,        ///< MAX 값 <-- 문제가 있으면 이전 값으로 세팅 필요
    }
}
