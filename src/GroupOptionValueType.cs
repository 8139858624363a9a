//! 옵션 값 타입
//! 그룹 값 타입 정보
public class GroupOptionValueType
{
    public enum GROUPOPTIONVALUETYPE
    {
        GROUP_VALUE_GRAPHIC		        = 1,                ///< 전체 설정값
        /// <summary>
        /// Implicitly 2, one past the single real value.
        /// </summary>
        GROUP_VALUE_MAX                                     ///< max 값
    };
}
