/*
 * Holds sprite tables set in the inspector and returns one sprite by index.
 */
using UnityEngine;

public class BattleResourceContainer : MonoBehaviour
{
	public Sprite[] unitClassMark;
	public Sprite[] unitAttributeMark;
	public Sprite[] equipmentTypeMark;
	public Sprite[] statisticsRankMark;
	public FontColor fontColor;

	public Sprite GetAttributeMark(int _attributeType)
	{
		// Out-of-range indexes are clamped to the ends. For example, -1 gives element 0 and a
		// value past the end gives the last sprite.
		int idx = Mathf.Clamp(_attributeType,0,unitAttributeMark.Length-1);
		return unitAttributeMark[idx];
	}

	public Sprite GetEquipmentTypeMark(int _arrIdx)
	{
		int idx = Mathf.Clamp(_arrIdx,0,equipmentTypeMark.Length-1);
		return equipmentTypeMark[idx];
	}

	public Sprite GetStatisticsRankMark(int _rank)
	{
		int idx = Mathf.Clamp(_rank,0,statisticsRankMark.Length-1);
		return statisticsRankMark[idx];
	}
}
