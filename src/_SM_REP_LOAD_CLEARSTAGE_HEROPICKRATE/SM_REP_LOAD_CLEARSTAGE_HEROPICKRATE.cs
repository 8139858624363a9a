/*
 * Result codes numbered from zero: OK, NOT_STAGEID, NO_CLEARDATA, QRY_ERROR, then UNKNOWN_ERROR at
 * four.
 */
namespace _SM_REP_LOAD_CLEARSTAGE_HEROPICKRATE
{
	public enum SM_REP_LOAD_CLEARSTAGE_HEROPICKRATE
	{
		OK,
		NOT_STAGEID,
		NO_CLEARDATA,
		QRY_ERROR,
		UNKNOWN_ERROR
	}
}
