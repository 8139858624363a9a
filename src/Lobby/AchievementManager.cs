using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Achievement screen, on the same object as AchievementPage. It lists the achievements or
/// missions of the tab in _MyPageState from the copy AchievementPopupManager keeps, one
/// AchievementItemController row each in display order, and redraws whenever that copy changes.
/// A row's go-to button moves to the page where the achievement is made. On a mission tab, the
/// tab's all-clear row (display number 0) goes to the top item instead of the list.
/// </summary>
public class AchievementManager : MonoBehaviour
{
	public static AchievementManager Instance = null;

	public TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP _MyPageState = TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_1;

	public UIScrollView _MyScrollView;
	public UIGrid _MyGrid;
	public GameObject _AchvItemPrefab;
	public GameObject _NoAchvObject;
	public AchievementTopItemController _MissionTopItem;

	private List<AchievementItemController> _Items = new List<AchievementItemController>();

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void RefreshCall()
	{
		CallAchievementPage();
	}

	/// <summary>
	/// Rows of the current tab, ordered by the table's display number.
	/// </summary>
	public void CallAchievementPage()
	{
		List<AchievementPopupManager.AchvInformation> list = new List<AchievementPopupManager.AchvInformation>();
		List<AchievementPopupManager.AchvInformation> all = ISingletonDontDestroy<AchievementPopupManager>.Instance._AchvInformation;
		bool missionTab = _MyPageState == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPED_ACHIEVEMENT_TAP_DAILY
			|| _MyPageState == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPE_ACHIEVEMENT_TAP_WEEKLY
			|| _MyPageState == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPE_ACHIEVEMENT_TAP_REPETITION;
		bool allClear = false;
		for (int i = 0; i < all.Count; ++i)
		{
			if (all[i].ACHIEVEMENT_TAP_TYPE != _MyPageState)
				continue;
			if (missionTab && all[i].DISPLAY_NUMBER == 0 && _MissionTopItem != null)
			{
				_MissionTopItem.InitItem(all[i]);
				allClear = true;
			}
			else
				list.Add(all[i]);
		}
		if (_MissionTopItem != null)
			_MissionTopItem.gameObject.SetActive(allClear);
		list.Sort((a, b) => a.DISPLAY_NUMBER.CompareTo(b.DISPLAY_NUMBER));

		for (int i = _Items.Count; i < list.Count; ++i)
		{
			GameObject itemObject = ClientGameDefine.CreateDynamicObject(_AchvItemPrefab, _MyGrid.transform);
			itemObject.name = "AchvItem_" + i.ToString("D3");
			_Items.Add(itemObject.GetComponent<AchievementItemController>());
		}

		for (int i = 0; i < _Items.Count; ++i)
		{
			if (_Items[i] == null)
				continue;

			if (i < list.Count)
			{
				_Items[i].gameObject.SetActive(true);
				_Items[i].InitItem(list[i], (TypeACHIEVEMENTDIVISION.ACHIEVEMENT_DIVISION)list[i].ACHIEVEMENT_TYPE, list[i].IS_REWARD_ACHIEVEMENT);
			}
			else
			{
				_Items[i].gameObject.SetActive(false);
			}
		}

		if (_NoAchvObject != null)
			_NoAchvObject.SetActive(list.Count == 0);

		_MyGrid.Reposition();
		if (_MyScrollView != null)
			_MyScrollView.ResetPosition();
	}

	/// <summary>
	/// Opens the page where the achievement is made: the hero page, the adventure map, the
	/// equipment page or the tavern. Camp buildings with no page yet only say so.
	/// </summary>
	public void AchvMovePage(TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE _MovePos)
	{
		string pageName = null;
		switch (_MovePos)
		{
		case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_HERO:
		case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_Training:
			pageName = "HeroPage";
			break;
		case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_LOAD:
			pageName = "AdventurePage";
			break;
		case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_EQUIPMENT_1:
		case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_EQUIPMENT_2:
		case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_EQUIPMENT_3:
			pageName = "EquipmentPage";
			break;
		case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_TAVERN:
			pageName = "GachaPage";
			break;
		}

		GameObject page = (pageName == null) ? null : UIPageManager.GetPage(pageName, "UI_Page");
		if (page == null)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Notice"), Localization.Get("msg_preparering"), null, null, null, null,
				ClientGameDefine.IconType.None);
			return;
		}

		gameObject.SetActive(false);
		UIPageManager.SetPage(pageName);
	}
}
