/*
 * Adds account skill experience and an owned/required count to a reward icon for material items.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class BattleRewardMaterialItemIcon : BattleRewardItemIcon
{	
	public Text accountSkillExp;
	public Text accountSkillNeedCount;

	public override void DisplayAccountSkillInfo(uint _exp)
	{
		// Item IDs that fail the material check show nothing.
		if( !ClientTableDataBaseDefine.Material.Check(itemID) )
		{
			return;
		}

		// 전승학교 플러스 경험치.
		SetAccountSkillExp(_exp);
		// 재료 수.			

		if ( itemID == ISingletonDontDestroy<AdventurerAssociationManager>.Instance.SelectMaterialItemID )
		{
			// The count appears only for the material currently selected in
			// AdventurerAssociationManager. It shows the owned count over the required count.
			SetAccountSkillNeedCount(ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(itemID), ISingletonDontDestroy<AdventurerAssociationManager>.Instance.SelectMaterialRequireCount );
		}
	}

	public override void SetAccountSkillExp(uint _exp)
	{
		if(accountSkillExp)
		{
			accountSkillExp.gameObject.SetActive(true);
			accountSkillExp.text = _exp.ToString();
		}
	}

	public override void SetAccountSkillNeedCount(int _get, int _need)
	{
		if(accountSkillNeedCount)
		{
			accountSkillNeedCount.gameObject.SetActive(true);
			System.Text.StringBuilder sb = new StringBuilder(10);
			// Three owned of ten needed shows as 3/10.
			accountSkillNeedCount.text = sb.AppendFormat("{0}/{1}", _get, _need).ToString();
		}
	}
}
