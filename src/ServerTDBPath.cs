/*
 * Declares the server's table data group names as an enum numbered from 0 in order, ending with
 * MAX as the count, 17.
 */
using System;

//! ServerTDBPath 정의 선언
public class ServerTDBDefine
{
	/////////////////////////////////////////////////////////////
	//                          Enum Type
	/////////////////////////////////////////////////////////////

	///////////////////////////////////////////////////////////
	///////////////////      EnumType      ////////////////////
	///////////////////////////////////////////////////////////
	public enum ServerTDBPath
	{
		Account,
		Chapter,
		Experience,
		Hero,
		Item,
		Monster,
		Reward,
		Scene,
		Skill,
		Stage,
		Star,
		DailyDungeon,
		Store,
		AbyssRuins,
		Achievement,
		Raid,
		ChaosLibrary,

		/// <summary>
		/// Experience, Star, AbyssRuins and ChaosLibrary do not appear in ClientTDBPath, so
		/// positions differ between the two enums.
		/// </summary>
		MAX
	}
}
