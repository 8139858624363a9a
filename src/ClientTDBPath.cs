/*
 * Declares, in the partial ClientTDBDefine class, an enum of table data group names numbered from
 * 0 in declaration order, closed by MAX with Max as its alias.
 */
using System;

//! ClientTDBPath 정의 선언
public partial class ClientTDBDefine
{
	/////////////////////////////////////////////////////////////
	//                          Enum Type
	/////////////////////////////////////////////////////////////

	///////////////////////////////////////////////////////////
	///////////////////      EnumType      ////////////////////
	///////////////////////////////////////////////////////////
	public enum ClientTDBPath
	{
		Account,
		Battle,
		Chapter,
		Hero,
		Item,
		Monster,
		Reward,
		Scene,
		Skill,
		Stage,
		DailyDungeon,
		Store,
		Achievement,
		Raid,

		/// <summary>
		/// MAX equals the count of the fourteen groups above, 14, and Max shares it.
		/// </summary>
		MAX,
		Max = MAX
	}
}
