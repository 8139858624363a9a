/*
 * Plays the research-complete result. On each enable it clears the gauge flags, hides the rank-up
 * label and starts a coroutine that uses iTween to tween the experience gauge and the
 * earned-experience counter. Gauge updates that reach a full bar show the rank-up label once per
 * showing. In client-only mode TestSetting runs first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResearchCompletePopup : LobbyPopup
{
	public UILabel professionSkillLabel;
	public UILabel rankLabel;
	public UILabel rankUpLabel;
	public UILabel expLabel;

	public UISprite expGauge;

	public RewardItemSlot recipeIcon;

	public UILabel recipeNameLabel;

	public UIGrid rewardItemGrid;

	public GameObject newReward;
	public GameObject duplicateReward;

	private int earnedExp;
	private bool isRankUp = false;
	private float nextGaugeRate = 0.0f;
	private bool isGaugeEventTwice = false;
	private bool isPlayedRankUp = false;

	private Dictionary<int, int> rewardItems = new Dictionary<int, int>();

	private float eventTime = 1.0f;


	protected override void OnEnable()
	{
		base.OnEnable();

		if (ClientGlobalDefine.clientOnly)
		{
			TestSetting();
		}

		InitializeExpGauge();

		StartCoroutine(ExpUpEvent());
	}

	/// <summary>
	/// Clears the collected reward entries before a new result is set.
	/// </summary>
	public void Reset()
	{
		rewardItems.Clear();
	}

	public void SetGetRecipe(int _recipeID)
	{
		newReward.SetActive(true);
		duplicateReward.SetActive(false);
	}

	public void AddDuplicatedReward(int _itemID, int _count)
	{
		newReward.SetActive(true);
		duplicateReward.SetActive(true);
	} 

	void InitializeExpGauge()
	{
		isGaugeEventTwice = false;
		isPlayedRankUp = false;

		rankUpLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// When isGaugeEventTwice is set, the bar fills to 1 in half of eventTime, waits that half,
	/// drops to 0 and then fills to nextGaugeRate in the other half, so an eventTime of 1 gives two
	/// 0.5 s tweens. Otherwise the bar moves once to nextGaugeRate over the full time. The counter
	/// runs from 0 to earnedExp over eventTime in both cases.
	/// </summary>
	IEnumerator ExpUpEvent()
	{
		float from = expGauge.fillAmount;
		float to = 0.0f;
		if (isGaugeEventTwice)
		{
			to = 1.0f;
		}
		else
		{
			to = nextGaugeRate;
		}

		Hashtable gaugeHashTable = new Hashtable();
		gaugeHashTable.Add("from", from);
		gaugeHashTable.Add("to", to);
		if (isGaugeEventTwice)
		{
			gaugeHashTable.Add("time", eventTime / 2.0f);
		}
		else
		{
			gaugeHashTable.Add("time", eventTime);
		}
		gaugeHashTable.Add("easetype", "linear");
		// iTween calls UpdateGauge by name on this GameObject at each step.
		gaugeHashTable.Add("onUpdate", "UpdateGauge");

		iTween.ValueTo(gameObject, gaugeHashTable);

		Hashtable expHashTable = new Hashtable();
		expHashTable.Add("from", 0);
		expHashTable.Add("to", earnedExp);
		expHashTable.Add("time", eventTime);
		expHashTable.Add("easetype", "linear");
		expHashTable.Add("onUpdate", "UpdateExp");

		iTween.ValueTo(gameObject, expHashTable);

		if (!isGaugeEventTwice)
		{
			yield return null;
		}
		else
		{
			yield return new WaitForSeconds(eventTime / 2.0f);
		}

		if (isGaugeEventTwice)
		{
			expGauge.fillAmount = 0.0f;

			from = expGauge.fillAmount;
			to = nextGaugeRate;

			Hashtable gaugeHashTable2nd = new Hashtable();
			gaugeHashTable2nd.Add("from", from);
			gaugeHashTable2nd.Add("to", to);
			gaugeHashTable2nd.Add("time", eventTime / 2.0f);
			gaugeHashTable2nd.Add("easetype", "linear");
			gaugeHashTable2nd.Add("onUpdate", "UpdateGauge");

			iTween.ValueTo(gameObject, gaugeHashTable2nd);
		}
	}

	void UpdateGauge(float _rate)
	{
		if (expGauge != null)
		{
			expGauge.fillAmount = _rate;
		}

		if (_rate >= 1.0f)
		{
			RankUp();
		}
	}

	/// <summary>
	/// isPlayedRankUp is cleared on each enable, and it stops repeated full-bar updates from
	/// running this again.
	/// </summary>
	void RankUp()
	{
		if (isPlayedRankUp)
		{
			return;
		}

		rankUpLabel.gameObject.SetActive(true);
		isPlayedRankUp = true;
	}

	void UpdateExp(int _exp)
	{
		expLabel.text = "+" + _exp.ToString();
	}

	#region Temp
	void TestSetting()
	{
	}
	#endregion Temp
}
