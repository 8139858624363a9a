using System;

//! 게임 Enum 정의 선언
public class GameEnum
{
	public enum ENTITY_TYPE
	{   
	    /// <summary>
	    /// ENTITY_TYPE_MAX is implicitly 2, one past the last real type.
	    /// </summary>
	    ENTITY_TYPE_NONE		= 0,
	    ENTITY_TYPE_USER		= 1,
	    ENTITY_TYPE_MAX		
	};

    // Server에서 Client에 사용할 Flag 값
    // 주의!!!!!!!!!!!! : 메신저 쪽 값을 따로 두어 총 2곳의 수치를 적용
    public enum SERVER_STATUS_FLAG
    {
	    /// <summary>
	    /// All values fit in a byte; HIDE and NONE sit at 254 and 255, well apart from the ordinary
	    /// states 0 to 5.
	    /// </summary>
	    SERVER_STATUS_FINE      = 0,
	    SERVER_STATUS_NOMAL     = 1,
	    SERVER_STATUS_COMPLEX   = 2,
	    SERVER_STATUS_WAITLINE  = 3,
        SERVER_STATUS_BAD       = 4,
	    SERVER_STATUS_CHECK     = 5,
        SERVER_STATUS_HIDE      = 254,
        SERVER_STATUS_NONE      = 255,
    };
}
