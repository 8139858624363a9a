/*
 * Monster slot whose click handler returns early when uniqueKey is zero.
 */
using UnityEngine;

public class MonsterSlot : BaseMonsterSlot
{		
	public void OnClick()
	{
		if(uniqueKey == 0)
		{return;}
	}
}
