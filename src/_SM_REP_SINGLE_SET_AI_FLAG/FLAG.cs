/*
 * Codes numbered from zero; E_OK is zero and E_ERROR, last, is five.
 */
namespace _SM_REP_SINGLE_SET_AI_FLAG {
	public enum FLAG {
		E_OK,
		E_ALREADY_ON,
		E_ALREADY_OFF,
		E_FORCE_FIX,
		E_ALREADY_FORCE_FIX,
		E_ERROR
	}
}
