/*
 * Updates a hero face icon. Level-up shows the level-up object and, when a sprite is assigned,
 * swaps the border to it. The star setter matches BattleUnitPortrait's, but the attribute mark
 * here is never hidden and always takes the container's sprite for the given value.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroFaceIcon : MonoBehaviour
{
	public Image boxBorder;
	public Sprite boxBorderSprite;
	public GameObject showGroup;
	public Image faceIcon;
	public Image expGauge;
	public Text expPoint;
	public Text expMaxPoint;
	public Text addExpPoint;
	public Text heroLevel;

	public GameObject levelUp;

	public UIGaugeAnimation animGauge;
	public Image attribute;
	public Image[] starRanks = new Image[6];

	public void HeroLevelUp()
	{
		levelUp.SetActive(true);
		if (boxBorderSprite)
		{
			boxBorder.sprite = boxBorderSprite;
		}
	}

	public void SetUnitAttribute(int _attributeType)
	{
		if (attribute)
		{
			attribute.sprite = BattleUI.Instance.resourceContainer.GetAttributeMark(_attributeType);
		}
	}

	public void SetStarRank(int _rank)
	{
		if (starRanks != null)
		{
			for (int i = 0; i < starRanks.Length; i++)
				starRanks[i].gameObject.SetActive(false);

			if (_rank > starRanks.Length)
				return;

			for (int i = 0; i < _rank; i++)
				starRanks[i].gameObject.SetActive(true);
		}
	}
}
