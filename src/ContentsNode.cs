/*
 * A content map node button. For the seven weekday types it locks itself unless its day equals
 * DailyDungeonPopup.Today, and clicking today's node records the selected day and opens the daily
 * dungeon popup. Other types return early in both RefreshDailyDungeon and OnClick.
 */
using UnityEngine;

public class ContentsNode : RevertibleButton
{
	public ContentsType type;

	bool IsDailyDungeon(ContentsType _type)
	{
		if(_type == ContentsType.Monday
		   || _type == ContentsType.Tuesday
		   || _type == ContentsType.Wednesday
		   || _type == ContentsType.Thursday
		   || _type == ContentsType.Friday
		   || _type == ContentsType.Saturday
		   || _type == ContentsType.Sunday)
		{
			return true;
		}
		return false;
	}

	TypeDAY.DAY ConvertTypeDay(ContentsType _type)
	{
		if(_type == ContentsType.Monday) { return TypeDAY.DAY.MONDAY; }
		if(_type == ContentsType.Tuesday) { return TypeDAY.DAY.TUESDAY; }
		if(_type == ContentsType.Wednesday) { return TypeDAY.DAY.WEDNESDAY; }
		if(_type == ContentsType.Thursday) { return TypeDAY.DAY.THURSDAY; }
		if(_type == ContentsType.Friday) { return TypeDAY.DAY.FRIDAY; }
		if(_type == ContentsType.Saturday) { return TypeDAY.DAY.SATURDAY; }
		if(_type == ContentsType.Sunday) { return TypeDAY.DAY.SUNDAY; }
		// Non-day types map to MAX, so they do not match a real weekday.
		return TypeDAY.DAY.MAX;
	}

	void OnEnable()
	{
	}

	public void RefreshDailyDungeon()
	{
		// 잠금처리
		if (!IsDailyDungeon(type))
		{
			return;
		}

		// The second argument is true only for days other than today; the third is false in both
		// cases.
		if (DailyDungeonPopup.Today == ConvertTypeDay(type))
		{
			ClientGameDefine.DisableButton(gameObject, false, false);
		}
		else
		{
			ClientGameDefine.DisableButton(gameObject, true, false);
		}
	}

	void ShowDailyDungeonPopup()
	{
		GameObject pageObj = UIPageManager.GetPage("DailyDungeonPopup", "UI_Popup");

		if (pageObj != null)
		{
			pageObj.SetActive(true);
		}
	}

	public override void OnClick()
	{
		if(IsDailyDungeon(type))
		{
			// SelectedDay is recorded before the today check, so clicking another day's node still
			// updates it.
			DailyDungeonPopup.SelectedDay = ConvertTypeDay(type);

			if (DailyDungeonPopup.Today == ConvertTypeDay(type))
			{
				ShowDailyDungeonPopup();
			}
			else
			{
			}
		}
	}

	void ConfirmEnterAnotherDay()
	{
		// Opens the popup without the today check that OnClick applies.
		ShowDailyDungeonPopup();
	}
}
