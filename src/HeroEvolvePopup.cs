/*
 * Confirmation popup for hero evolution. OpenWindow stores the hero key and a callback, looks up
 * the stats, and hides every material anchor group. It then draws the hero slot with current and
 * next star rank, the required materials with owned/needed counts, and the cost passed in.
 * Confirming runs the callback (the page passes SendHeroEvolveReq) and hides the popup. The hero
 * slot and material slots are created on first use and reused on later opens.
 */
using System;
using UnityEngine;

public class HeroEvolvePopup : LobbyPopup
{
	public GameObject materialPrefab_;

	public Transform[] promotionPos1_;

	public UILabel[] promotionCount1_;

	public Transform[] promotionPos2_;

	public UILabel[] promotionCount2_;

	public Transform[] promotionPos3_;

	public UILabel[] promotionCount3_;

	/// <summary>
	/// The group chosen last, kept so the next open can hide it before switching layouts.
	/// </summary>
	private Transform[] _currentPromotionPos;

	private UILabel[] _currentPromotionCount;

	public GameObject heroPrefab_;

	public Transform heroSlotPos_;

	public HeroSettingPage settingPage_;

	/// <summary>
	/// Material slots are reused across opens; the array only ever grows.
	/// </summary>
	private MaterialSlot[] needItemSlot_;

	private int[] _needItemUID;

	private int[] _needItemCnt;

	private int _costGold;

	private HeroSlot heroSlot_;

	private ServerStat stat;

	public UILabel costLabel;

	public UISprite[] heroStarRank = new UISprite[6];

	public UISprite[] heroStarRankBackground = new UISprite[6];

	public UISprite[] nextHeroStarRank = new UISprite[6];

	public UISprite[] nextHeroStarRankBackground = new UISprite[6];

	/// <summary>
	/// Action run on confirm, replaced on each OpenWindow.
	/// </summary>
	private Action _callBack;

	private int _heroUniqueID = -1;

	private long _heroUniqueKey = -1L;

	public void OpenWindow(long uniqueKey, int needCost, Action callBack)
	{
		_callBack = callBack;
		_heroUniqueKey = uniqueKey;
		_heroUniqueID = AcquiredUnitList.Instance.GetUnitUniqueID(uniqueKey);
		// RefreshHeroSlot dereferences stat, so the key must resolve to stats.
		stat = AcquiredUnitList.Instance.GetHeroServerStat(uniqueKey);
		base.gameObject.SetActive(value: true);
		// Hide every anchor group so only the one chosen by RefreshMaterialSlot shows.
		for (int i = 0; i < promotionPos1_.Length; i++)
		{
			promotionPos1_[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < promotionPos2_.Length; j++)
		{
			promotionPos2_[j].gameObject.SetActive(value: false);
		}
		for (int k = 0; k < promotionPos3_.Length; k++)
		{
			promotionPos3_[k].gameObject.SetActive(value: false);
		}
		RefreshHeroSlot();
		RefreshMaterialSlot();
		if ((bool)costLabel)
		{
			// The label shows the needCost passed in, formatted with digit grouping.
			costLabel.text = $"{needCost:n0}";
		}
	}

	private void RefreshHeroSlot()
	{
		_ = ClientTableDataBaseDefine.Hero.Check(_heroUniqueID);
		if (heroSlot_ == null)
		{
			GameObject obj = ClientGameDefine.CreateDynamicObject(heroPrefab_, heroSlotPos_);
			heroSlot_ = obj.gameObject.GetComponent<HeroSlot>();
		}
		// The next row shows one star more than the current rank.
		ShowStarRank((int)stat.starRank, (int)(stat.starRank + 1), stat.maxStarRank);
		heroSlot_.Display(_heroUniqueKey);
	}

	private void RefreshMaterialSlot()
	{
		// flag is whether the id exists in the hero table; it alone decides whether anchors and
		// counts are visible.
		bool flag = ClientTableDataBaseDefine.Hero.Check(_heroUniqueID);
		int promotionId = ClientTableDataBaseDefine.Hero.GetintColumn(_heroUniqueID, FieldHero.FIELD.UNIT_INIT_PROMOTION_ID);
		// Here the lookup result doesn't stop drawing, so slots are built even for an unknown hero
		// and then hidden by flag.
		ClientTableDataBaseDefine.HeroEvolve.GetMaterialForPromotion(promotionId, ref _needItemUID, ref _needItemCnt, ref _costGold);
		if (needItemSlot_ == null)
		{
			// On first open, allocate one slot per material and choose the layout by material
			// count (1, 2 or 3).
			needItemSlot_ = new MaterialSlot[_needItemUID.Length];
			if (_needItemUID.Length == 1)
			{
				_currentPromotionPos = promotionPos1_;
				_currentPromotionCount = promotionCount1_;
			}
			else if (_needItemUID.Length == 2)
			{
				_currentPromotionPos = promotionPos2_;
				_currentPromotionCount = promotionCount2_;
			}
			else if (_needItemUID.Length == 3)
			{
				_currentPromotionPos = promotionPos3_;
				_currentPromotionCount = promotionCount3_;
			}
			for (int i = 0; i < _needItemUID.Length; i++)
			{
				GameObject materialIcon = ClientGameDefine.CreateDynamicObject(materialPrefab_, _currentPromotionPos[i]);
				needItemSlot_[i] = materialIcon.GetComponent<MaterialSlot>();
				needItemSlot_[i].Display(_needItemUID[i], 0);
				needItemSlot_[i].SetCount(0);
				int ownedCount = ItemDataMaterialManager.Instance.GetItemCount(_needItemUID[i]);
				// White "owned/needed" when there are enough, red when short; e.g. 1 owned of 2
				// needed gives a red "1/2".
				if (ownedCount >= _needItemCnt[i])
				{
					_currentPromotionCount[i].text = "[FFFFFFFF]" + ownedCount + "/" + _needItemCnt[i];
				}
				else
				{
					_currentPromotionCount[i].text = "[FF0000FF]" + ownedCount + "/" + _needItemCnt[i];
				}
				_currentPromotionPos[i].gameObject.SetActive(flag);
				_currentPromotionCount[i].gameObject.SetActive(flag);
			}
		}
		else
		{
			// Grow while keeping existing slots, so a hero needing more materials than an earlier
			// one doesn't index past the end.
			if (needItemSlot_.Length < _needItemUID.Length)
			{
				MaterialSlot[] grownSlots = new MaterialSlot[_needItemUID.Length];
				for (int j = 0; j < grownSlots.Length; j++)
				{
					grownSlots[j] = null;
				}
				for (int k = 0; k < needItemSlot_.Length; k++)
				{
					grownSlots[k] = needItemSlot_[k];
				}
				needItemSlot_ = grownSlots;
			}
			// Hide the previous layout's anchors before switching.
			for (int l = 0; l < _currentPromotionPos.Length; l++)
			{
				_currentPromotionPos[l].gameObject.SetActive(value: false);
				_currentPromotionCount[l].gameObject.SetActive(value: false);
			}
			if (_needItemUID.Length == 1)
			{
				_currentPromotionPos = promotionPos1_;
				_currentPromotionCount = promotionCount1_;
			}
			else if (_needItemUID.Length == 2)
			{
				_currentPromotionPos = promotionPos2_;
				_currentPromotionCount = promotionCount2_;
			}
			else if (_needItemUID.Length == 3)
			{
				_currentPromotionPos = promotionPos3_;
				_currentPromotionCount = promotionCount3_;
			}
			for (int m = 0; m < _needItemUID.Length; m++)
			{
				// A missing slot is created under the anchor; an existing one is moved to the
				// current layout's anchor, since it may sit under another group.
				if (needItemSlot_[m] == null)
				{
					GameObject materialIcon = ClientGameDefine.CreateDynamicObject(materialPrefab_, _currentPromotionPos[m]);
					needItemSlot_[m] = materialIcon.GetComponent<MaterialSlot>();
				}
				else
				{
					needItemSlot_[m].transform.SetParent(_currentPromotionPos[m], false);
				}
				needItemSlot_[m].Display(_needItemUID[m], 0);
				needItemSlot_[m].SetCount(0);
				int ownedCount = ItemDataMaterialManager.Instance.GetItemCount(_needItemUID[m]);
				if (ownedCount >= _needItemCnt[m])
				{
					_currentPromotionCount[m].text = "[FFFFFFFF]" + ownedCount + "/" + _needItemCnt[m];
				}
				else
				{
					_currentPromotionCount[m].text = "[FF0000FF]" + ownedCount + "/" + _needItemCnt[m];
				}
				_currentPromotionPos[m].gameObject.SetActive(flag);
				_currentPromotionCount[m].gameObject.SetActive(flag);
			}
		}
	}

	/// <summary>
	/// Runs the callback before hiding. With no callback, the popup just hides.
	/// </summary>
	public void OnClickConfirm()
	{
		if (_callBack != null)
		{
			_callBack();
		}
		Hide();
	}

	/// <summary>
	/// Same star logic as the page: backgrounds up to maxStarCount, then the first N replaced by
	/// filled stars. For example, (4, 5, 6) shows 4 filled and 2 empty in the current row, and 5
	/// filled and 1 empty in the next.
	/// </summary>
	public void ShowStarRank(int starCount, int nextStarCount, int maxStarCount)
	{
		for (int i = 0; i < heroStarRankBackground.Length; i++)
		{
			if (maxStarCount > i)
			{
				heroStarRankBackground[i].gameObject.SetActive(value: true);
			}
			else
			{
				heroStarRankBackground[i].gameObject.SetActive(value: false);
			}
		}
		for (int j = 0; j < heroStarRank.Length; j++)
		{
			if (starCount > j)
			{
				heroStarRank[j].gameObject.SetActive(value: true);
				heroStarRankBackground[j].gameObject.SetActive(value: false);
			}
			else
			{
				heroStarRank[j].gameObject.SetActive(value: false);
			}
		}
		for (int k = 0; k < nextHeroStarRankBackground.Length; k++)
		{
			if (maxStarCount > k)
			{
				nextHeroStarRankBackground[k].gameObject.SetActive(value: true);
			}
			else
			{
				nextHeroStarRankBackground[k].gameObject.SetActive(value: false);
			}
		}
		for (int l = 0; l < heroStarRank.Length; l++)
		{
			if (nextStarCount > l)
			{
				nextHeroStarRank[l].gameObject.SetActive(value: true);
				nextHeroStarRankBackground[l].gameObject.SetActive(value: false);
			}
			else
			{
				nextHeroStarRank[l].gameObject.SetActive(value: false);
			}
		}
	}
}
