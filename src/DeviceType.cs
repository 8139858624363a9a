//! 단말기 타입 정보 
public class DeviceType
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 names no member.
    /// </summary>
    public enum DEVICETYPE
    {
        ANDROID                 = 1,
        IOS				        = 2,
        UNKWON                  = 3,
    };
}
