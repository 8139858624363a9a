/*
 * Fills a battle unit portrait's widgets: face, class icon, attribute mark, level text and a row
 * of star images. Each setter does nothing when its inspector reference is unassigned. The
 * attribute sprite comes from the resource container on the BattleUI singleton, so that instance
 * must exist before SetUnitAttribute is called with a value that shows the mark.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleUnitPortrait : MonoBehaviour
{
	public Image unitSprite;
	public Text unitLv;
	public Image unitAttribute;
	public Image unitClass;
	public Image[] starRanks = new Image[6];

	public void SetUnitFace(Sprite _face)
	{
		if (unitSprite)
			unitSprite.sprite = _face;
	}

	public void SetUnitClass(Sprite _class)
	{
		if (unitClass)
			unitClass.sprite = _class;
	}

	public void SetUnitAttribute(int _attributeType)
	{
		if (unitAttribute)
		{
			// The mark is shown for any positive value other than 6; otherwise it is hidden.
			if (_attributeType > 0 && _attributeType != 6)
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

	public void SetUnitLV(uint _lv)
	{
		if (unitLv)
		{
			// Any uint prints as plain digits with no padding or grouping, so 0 shows "0".
			unitLv.text = _lv.ToString();
		}
	}

	/// <summary>
	/// Hides every star first, then lights the first _rank. A rank larger than the array leaves all
	/// stars hidden: 7 with six slots shows none. Zero or a negative rank also shows none, because
	/// the second loop never runs.
	/// </summary>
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
