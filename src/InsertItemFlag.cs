/*
 * Declares item insertion result codes: FLAG_OK at zero and three other explicitly numbered
 * values.
 */
using System;

//! InsertItemFlag 정의 선언
public class InsertItemFlag
{
	/////////////////////////////////////////////////////////////
	//                          Enum Type
	/////////////////////////////////////////////////////////////

	public enum INSERT_ITEM_FLAG
	{
		FLAG_OK			=		0,
		FLAG_MAX_VALUE	=		1,
		FLAG_EMPTY_SLOT =		2,
		FLAG_INVAILD_ERROR =	3,
	}
}
