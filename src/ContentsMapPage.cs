/*
 * A content map whose day nodes are enabled only for the current day. On enable it collects every
 * ContentsNode child, including inactive ones, sets today's day and refreshes each node. It then
 * checks the day every second and refreshes the nodes when the day changes, and OnDisable cancels
 * that check. While no ResourceMenu exists, it also polls until one appears.
 */
using UnityEngine;
using System;

public class ContentsMapPage : RevertiblePage
{
	private ContentsNode[] contentsNode;

	protected override void OnEnable()
	{
		// The test setting runs before the base OnEnable.
		if (ClientGlobalDefine.clientOnly)
		{
			TestSetting();
		}

		base.OnEnable();

		if(ResourceMenu.Instance == null)
		{
			InvokeRepeating("CheckResourceMenu", 0.0f, 1.0f);
		}

		// Passing true includes inactive children, so hidden nodes are refreshed too.
		contentsNode = GetComponentsInChildren<ContentsNode>(true);

		DailyDungeonPopup.Today = ClientGameDefine.GetDayOfWeek();
		for (int i = 0; i < contentsNode.Length; i++)
		{
			contentsNode[i].RefreshDailyDungeon();
		}

		InvokeRepeating("CheckDayOfWeek", 0.01f, 1.0f);
	}

	void OnDisable()
	{
		CancelInvoke("CheckDayOfWeek");
	}

	void CheckResourceMenu()
	{
		if (ResourceMenu.Instance == null)
		{
			return;
		}
		CancelInvoke("CheckResourceMenu");
	}

	void CheckDayOfWeek()
	{
		System.DateTime dateTime = System.DateTime.Today;
		TypeDAY.DAY today = ClientGameDefine.GetDayOfWeek();
		// Nodes are refreshed only when the day has changed, for example after midnight.
		if (DailyDungeonPopup.Today != today)
		{
			DailyDungeonPopup.Today = today;

			for (int i = 0; i < contentsNode.Length; i++)
			{
				contentsNode[i].RefreshDailyDungeon();
			}

			DateTime n = DateTime.Now;
		}
	}

	void TestSetting()
	{
	}
}
