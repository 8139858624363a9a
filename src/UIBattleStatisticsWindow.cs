/*
 * Displays sorted battle statistics for the player or enemy side, for the chosen statistic type.
 * Units must be registered with AddStatisticsUnitInfos so their face and attribute can be shown.
 * Tab and toggle handlers re-sort BattleUI's statistics and rebuild the page, reusing rows and
 * creating new ones only when needed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIBattleStatisticsWindow : MonoBehaviour
{
	public enum StatisticsType
	{
		PlayerBattleData,
		EnemyBattleData,
	}
	public StatisticsType statisticsType;
	public BattleStatisticsType statisticsDataType;
		
	public GameObject onTogglePlayerTab;			// 아군 탭 클릭 상태 모습
	public GameObject onToggleEnemyTab;				// 적군 탭 클릭 상태 모습
	public UIToggleElement [] toggleGroup;			// 피해량/ 회복량 toggle 그룹
	public Transform battleStatisticsElementPrefab;	// UI 리스트 프리팹
	private int createListCount;
	private List<UIBattleStatisticsList> statisticsList = new List<UIBattleStatisticsList>();

	public struct UIStatisticsUnitInfo
	{
		public Sprite faceImg;
		public int attributeType;
	}

	/// <summary>
	/// Keyed by battleId. Adding the same unit twice throws, as Dictionary.Add does on a duplicate
	/// key.
	/// </summary>
	public Dictionary<int, UIStatisticsUnitInfo> statisticsUnitInfos = new Dictionary<int, UIStatisticsUnitInfo>();

	void Awake()
	{
		createListCount = 0;
		statisticsList.Clear();
	}

	void OnEnable()
	{
		toggleGroup[(int)statisticsDataType].SetActive(false);
		statisticsDataType = BattleStatisticsType.GiveDmg;
		toggleGroup[(int)statisticsDataType].SetActive(true);
		// Set to the enemy side first so the guard in SetPlayerStatisticsPage does not return
		// early. Each time the window opens, it shows the player tab with GiveDmg data.
		statisticsType = StatisticsType.EnemyBattleData;
		SetPlayerStatisticsPage();
	}

	public void AddStatisticsUnitInfos(UnitBase _unit)
	{
		if(_unit == null) return;
		
		UIStatisticsUnitInfo info = new UIStatisticsUnitInfo();
		info.faceImg = _unit.faceIcon;
		info.attributeType = (int)_unit.AttributeType;
		statisticsUnitInfos.Add(_unit.battleId, info);
	}

	/// <summary>
	/// 전투통계 페이지로 셋팅한다. 
	/// </summary>
	/// <param name="_battleStatistics"></param>
	private void SetStatisticsPage(BattleStatistics _battleStatistics)
	{
		int max = _battleStatistics.GetGaugeMaxPoint();
		Dictionary<int, StatisticsInfo>.Enumerator iter = _battleStatistics.statisticsInfos.GetEnumerator();
		int index = 0;
		
		ScrollRect scrollRect = this.transform.GetComponentInChildren<ScrollRect>();
		while (iter.MoveNext())
		{
			// Entries for units with no registered info are skipped and take no row.
			if(statisticsUnitInfos.ContainsKey(iter.Current.Key) == false) continue;

			UIStatisticsUnitInfo unitInfo = statisticsUnitInfos[iter.Current.Key];
			
			// A row is created only when more entries need rows than exist. Its number and rank
			// mark are set once here, since they depend only on position.
			if(index >= createListCount)
			{
				// create
				Transform battleStatisticsElement = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(battleStatisticsElementPrefab, SafeInstantiater.InstantiateType.UI) as Transform;
				// false keeps the prefab's local layout under the scroll content.
				battleStatisticsElement.SetParent(scrollRect.content, false);

				// This local shadows the statisticsList field. After this block, statisticsList
				// refers to the field again.
				UIBattleStatisticsList statisticsList = battleStatisticsElement.GetComponent<UIBattleStatisticsList>();
				if(statisticsList)
				{
					statisticsList.listNumber.text = (index+1).ToString();
					statisticsList.rankImg.sprite = BattleUI.Instance.resourceContainer.GetStatisticsRankMark(index);
					this.statisticsList.Add(statisticsList);
					createListCount++;
				}
			}
			
			statisticsList[index].unitFace.sprite = unitInfo.faceImg;
			statisticsList[index].attribute.sprite = BattleUI.Instance.resourceContainer.GetAttributeMark(unitInfo.attributeType);
			statisticsList[index].gameObject.SetActive(true);
			// The maxima are set right after StartAnimation in the same call, so they are in place
			// before any Update runs on the row.
			statisticsList[index].StartAnimation(max,1.0f);
			statisticsList[index].maxGiveDmgValue = iter.Current.Value.giveDmg;
			statisticsList[index].maxTakeDmgValue = iter.Current.Value.takeDmg;
			statisticsList[index].maxHealValue = iter.Current.Value.heal;
			index ++;
		}

		// Rows beyond this page's entries are hidden, not destroyed.
		for(int i=index; i<statisticsList.Count; i++)
		{
			statisticsList[i].gameObject.SetActive(false);	
		}

		// Scrolls the list back to the top.
		scrollRect.verticalNormalizedPosition = 1.0f;
	}

	/// <summary>
	/// 버튼 입력시
	/// </summary>
	public void SetPlayerStatisticsPage()
	{
		if(statisticsType == StatisticsType.PlayerBattleData)
			return;

		statisticsType = StatisticsType.PlayerBattleData;
		if(onTogglePlayerTab) onTogglePlayerTab.SetActive(true);
		if(onToggleEnemyTab) onToggleEnemyTab.SetActive(false);

		BattleUI.playerStatistics.SortingData(statisticsDataType);
		SetStatisticsPage(BattleUI.playerStatistics);
	}

	public void SetEnemyStatisticsPage()
	{
		if(statisticsType == StatisticsType.EnemyBattleData)
			return;
		
		statisticsType = StatisticsType.EnemyBattleData;
		if(onTogglePlayerTab) onTogglePlayerTab.SetActive(false);
		if(onToggleEnemyTab) onToggleEnemyTab.SetActive(true);

		BattleUI.enemyStatistics.SortingData(statisticsDataType);
		SetStatisticsPage(BattleUI.enemyStatistics);
	}
	
	public void OnValueChangedToggleButton( int __idx )
	{
		// A new type swaps the highlighted toggle and rebuilds whichever side is showing.
		BattleStatisticsType idx = (BattleStatisticsType)__idx;
		// Selecting the current type does nothing.
		if(statisticsDataType != idx)
		{
			toggleGroup[(int)statisticsDataType].SetActive(false);
			statisticsDataType = idx;
			toggleGroup[(int)statisticsDataType].SetActive(true);
			if( statisticsType == StatisticsType.PlayerBattleData)
			{
				BattleUI.playerStatistics.SortingData(statisticsDataType);
				SetStatisticsPage(BattleUI.playerStatistics);
			}
			else
			{
				BattleUI.enemyStatistics.SortingData(statisticsDataType);
				SetStatisticsPage(BattleUI.enemyStatistics);
			}
		}
	}
}
