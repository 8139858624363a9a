/*
 * Codes from zero to eight; SUCCESS aliases OK, so both equal zero and compare equal.
 */
namespace _SM_REP_SKILL_ENCHANT
{
	public enum SM_REP_SKILL_ENCHANT
	{
		OK,
		NOT_ITEM,
		NOT_MONEY,
		MAX_SKILL_LEVEL,
		NOT_SKILL_POint,
		NOT_HERO,
		NOT_ACCOUNTCURRECNY,
		NOT_SKILLID,
		UNKNOW_ERROR,
		SUCCESS = OK
	}
}
