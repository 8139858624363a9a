/*
 * Two values only: E_FROM_ME is zero and E_FROM_OPPONENT is one.
 */
namespace _SM_REP_SEND_EMOTICON_FLAG
{
	public enum FLAG
	{
		E_FROM_ME,
		E_FROM_OPPONENT
	}
}
