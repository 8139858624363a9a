/*
 * Three codes: OK is zero, INVALID_USERINFO one, UNKNOWN_ERROR two.
 */
namespace _SM_REP_USER_SIMPLE_INFO_FLAG
{
    public enum FLAG
    {
        OK,
        INVALID_USERINFO,
        UNKNOWN_ERROR
    }
}
