/*
 * Extends the reward icon with a bonus mark, star ranks and a unit attribute or equipment type
 * mark. Sprites come from BattleUI's resource container. SetIsBoxBonus only stores the flag;
 * CheckBonusImage is what shows or hides the bonus image.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleRewardItemUI : BattleRewardItemIcon
{	
	private bool	isBoxBonus;	
	
	public Image unitAttribute;	// 유닛 속성 이미지	
	public Image bonus;			// 보너스 이미지

	public Image[]	starRanks = new Image[6];

	public void Awake()
	{
		isBoxBonus = false;
	}
	
	/// <summary>
	/// 보너스 아이템 유무 설정
	/// </summary>
	/// <param name="_getBonus"></param>
	public void SetIsBoxBonus(bool _getBonus)
	{
		isBoxBonus = _getBonus;
	}
		
	public void CheckBonusImage()
	{
		if(bonus)
		{
			bonus.gameObject.SetActive(isBoxBonus);
		}
	}

	public void SetStarRank(int _rank)
	{
		if(starRanks == null) return;

		for(int i=0; i<starRanks.Length; i++)
		{
			starRanks[i].gameObject.SetActive(false);
		}
		// Every star is hidden first. A rank above the array length leaves them all hidden;
		// otherwise rank 3 lights stars 0 to 2.
		if(_rank > starRanks.Length)
			return;

		for(int rank=0; rank<_rank; rank++)
		{
			starRanks[rank].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 유닛 속성
	/// </summary>
	/// <param name="_attributeType"></param>
	public void SetUnitAttribute(int _attributeType)
	{
		if(unitAttribute)
		{
			// Zero, negative values and 6 hide the mark.
			if( _attributeType > 0 && _attributeType != 6 )
			{			
				unitAttribute.gameObject.SetActive(true);				
				unitAttribute.sprite = BattleUI.Instance.resourceContainer.GetAttributeMark(_attributeType);
			}
			else
			{
				unitAttribute.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 착용 장비 타입
	/// </summary>
	/// <param name="_equipmentRangeType"></param>
	public void SetEquipmentAttribute(int _equipmentRangeType)
	{
		if(unitAttribute)
		{
			TypeHEROATTACKTYPE.HERO_ATTACK_TYPE attackType = (TypeHEROATTACKTYPE.HERO_ATTACK_TYPE)_equipmentRangeType;
			// Types 1 and 2 use their own index in the equipment table and a healer uses index 0.
			// Any other type hides the mark.
			if(_equipmentRangeType == 1 || _equipmentRangeType == 2)
			{
				unitAttribute.gameObject.SetActive(true);
				unitAttribute.sprite = BattleUI.Instance.resourceContainer.GetEquipmentTypeMark(_equipmentRangeType);
			}
			else if(attackType == TypeHEROATTACKTYPE.HERO_ATTACK_TYPE.HEALER)
			{
				unitAttribute.gameObject.SetActive(true);
				unitAttribute.sprite = BattleUI.Instance.resourceContainer.GetEquipmentTypeMark(0);
			}
			else
			{
				unitAttribute.gameObject.SetActive(false);
				return;
			}
		}
	}
}
