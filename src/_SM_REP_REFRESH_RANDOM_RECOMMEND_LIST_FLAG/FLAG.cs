/*
 * Explicitly int-backed: OK is zero, REFRESH_LIMIT_TIME one, UNKNOWN_ERROR two.
 */
namespace _SM_REP_REFRESH_RANDOM_RECOMMEND_LIST_FLAG
{
    public enum FLAG : int
    {
        OK,
        REFRESH_LIMIT_TIME,
        UNKNOWN_ERROR,
    }
}
