/*
 * Drives the hero evolution screen. The player picks a hero from the scroll list, and the page
 * shows its star rank, required materials and gold, then opens a confirmation popup.
 * OnClickHeroSlot and SetFirstSlot set _heroUniqueKey and _heroUniqueID, and RefreshContents
 * fetches stat and picks either the promotable layout or the max-star layout. Init clears the
 * selection; it runs on enable, on cancel and when the selected hero is clicked again. After
 * confirmation, SendHeroEvolveReq blocks touch and routes the reply to ShowEffect, and EffectEnd
 * resets the page through OnClickCancel.
 */
using UnityEngine;

public class HeroEvolvePage : RevertiblePage
{
	private HeroSlot heroBeforeSlot_;

	private HeroSlot heroResultSlot_;

	/// <summary>
	/// Material slot components are created lazily and reused across selections. The array only
	/// ever grows, so it can hold more entries than the current requirement.
	/// </summary>
	private MaterialSlot[] needItemSlot_;

	/// <summary>
	/// _needItemUID and _needItemCnt are parallel arrays filled by GetMaterialForPromotion: entry i
	/// is a required item id and its required count.
	/// </summary>
	private int[] _needItemUID;

	private int[] _needItemCnt;

	/// <summary>
	/// Gold cost of the current evolution. Zero disables the evolve button.
	/// </summary>
	private int _needCost;

	/// <summary>
	/// Server stats of the selected hero, fetched in RefreshContents. SendHeroEvolveReq
	/// dereferences it, so a hero must be selected before the popup confirms.
	/// </summary>
	private ServerStat stat;

	public HeroScrollHandler handler_;

	public UITexture blurTexture_;

	public GameObject defaultContents_;

	public GameObject maxContents_;

	public GameObject heroPrefab_;

	public Transform heroBeforePos_;

	public Transform heroResultPos_;

	public GameObject equipmentPrefab_;

	public GameObject materialPrefab_;

	/// <summary>
	/// Three layout groups of material anchors and count labels, one for each material count (1, 2
	/// or 3). RefreshMaterialSlot picks one by _needItemUID.Length.
	/// </summary>
	public Transform[] promotionPos1_;

	public UILabel[] promotionCount1_;

	public Transform[] promotionPos2_;

	public UILabel[] promotionCount2_;

	public Transform[] promotionPos3_;

	public UILabel[] promotionCount3_;

	public UILabel promotionCost_;

	/// <summary>
	/// The group chosen last, kept so the next refresh can hide it before switching to another.
	/// </summary>
	private Transform[] _currentPromotionPos;

	private UILabel[] _currentPromotionCount;

	public GameObject _materialLayer;

	public GameObject _selectComment;

	public HeroEvolvePopup _heroEvolvePopup;

	public UILabel labelClassName;

	public UILabel labelName;

	/// <summary>
	/// ShowStarRank dereferences every entry of these star arrays, so each sprite must be assigned.
	/// </summary>
	public UISprite[] heroStarRank = new UISprite[6];

	public UISprite[] heroStarRankBackground = new UISprite[6];

	public UISprite[] nextHeroStarRank = new UISprite[6];

	public UISprite[] nextHeroStarRankBackground = new UISprite[6];

	public HeroReinForceEffect reinForceEffect;

	public HeroEvolveResult_Popup evolveResultPopup;

	public UIButton buttonEvole;

	public HeroListSort sortButton;

	public UIButton buttonEnchantEnd;

	public HelpPopupManager HelpManager;

	/// <summary>
	/// -1 means no hero is selected; Init restores this value.
	/// </summary>
	private int _heroUniqueID = -1;

	private long _heroUniqueKey = -1L;

	/// <summary>
	/// While true, OnClickPromotion skips the material-count check, leaving only the level and gold
	/// checks.
	/// </summary>
	public bool TestNoMaterial = true;

	private long _saveHeroUKEY = -1L;

	private long _firstSlotKey = -1L;

	/// <summary>
	/// Id before evolution, captured in SendHeroEvolveReq and passed to the effect together with
	/// the id from the reply; Init sets it to 0.
	/// </summary>
	private int _preHeroId = -1;

	private void RefreshContents()
	{
		stat = AcquiredUnitList.Instance.GetHeroServerStat(_heroUniqueKey);
		// If the key yields no stats, the layout is left unchanged.
		if (stat == null)
		{
			return;
		}
		int starRank = (int)stat.starRank;
		// Below six stars the hero can still evolve; six or more shows the max layout. For
		// example, starRank 5 is promotable and 6 is max.
		if (starRank < 6)
		{
			RefreshPromotionableSlots(starRank);
		}
		else
		{
			RefreshUnPromotionableSlots();
		}
	}

	private void RefreshHeroSlot()
	{
		_ = ClientTableDataBaseDefine.Hero.Check(_heroUniqueID);
		// Created once, on first need. Clicking it calls Init, which deselects the hero.
		if (heroBeforeSlot_ == null)
		{
			GameObject obj = ClientGameDefine.CreateDynamicObject(heroPrefab_, heroBeforePos_);
			heroBeforeSlot_ = obj.gameObject.GetComponent<HeroSlot>();
			AddClickEvent(obj, "Init");
		}
		if ((bool)heroBeforeSlot_)
		{
			// Key -1 means no hero, so the slot is shown empty.
			if (_heroUniqueKey == -1)
			{
				heroBeforeSlot_.Initialize();
			}
			else
			{
				heroBeforeSlot_.Display(_heroUniqueKey, true);
			}
			heroBeforeSlot_.gameObject.SetActive(value: true);
		}
	}

	private void RefreshMaterialSlot()
	{
		// flag is whether the id exists in the hero table; it controls visibility of material
		// anchors, counts and cost.
		bool flag = ClientTableDataBaseDefine.Hero.Check(_heroUniqueID);
		int promotionId = ClientTableDataBaseDefine.Hero.GetintColumn(_heroUniqueID, FieldHero.FIELD.UNIT_INIT_PROMOTION_ID);
		DisplayHeroInfo();
		// For a known hero, a failed material lookup returns before any slot is touched. For an
		// unknown id the lookup still runs and slots are built but hidden.
		if (flag)
		{
			bool materialForPromotion = ClientTableDataBaseDefine.HeroEvolve.GetMaterialForPromotion(promotionId, ref _needItemUID, ref _needItemCnt, ref _needCost);
			if (!materialForPromotion)
			{
				return;
			}
		}
		else
		{
			ClientTableDataBaseDefine.HeroEvolve.GetMaterialForPromotion(promotionId, ref _needItemUID, ref _needItemCnt, ref _needCost);
		}
		// On first use, allocate exactly one slot per material and choose the layout by that
		// count.
		if (needItemSlot_ == null)
		{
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
				SlotToolTip toolTip = needItemSlot_[i].GetComponent<SlotToolTip>();
				if ((bool)toolTip)
				{
					toolTip.useTooltip = true;
				}
				int ownedCount = ItemDataMaterialManager.Instance.GetItemCount(_needItemUID[i]);
				// Label reads owned/needed in white when there are enough and red when short,
				// using NGUI colour tags. For example, 3 owned of 5 needed gives a red "3/5".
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
			// Hide the previous layout's anchors first; otherwise both layouts could stay visible.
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
				// A slot is reused if present, and is moved under the current layout's anchor,
				// since it may have been created under a different layout group.
				if (needItemSlot_[m] == null)
				{
					GameObject materialIcon = ClientGameDefine.CreateDynamicObject(materialPrefab_, _currentPromotionPos[m]);
					needItemSlot_[m] = materialIcon.GetComponent<MaterialSlot>();
				}
				needItemSlot_[m].transform.SetParent(_currentPromotionPos[m], false);
				needItemSlot_[m].Display(_needItemUID[m], 0);
				needItemSlot_[m].SetCount(0);
				SlotToolTip toolTip = needItemSlot_[m].GetComponent<SlotToolTip>();
				if ((bool)toolTip)
				{
					toolTip.useTooltip = true;
				}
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
		if ((bool)buttonEvole)
		{
			// Enabled only for a positive cost. Gold and materials are checked later in
			// OnClickPromotion.
			buttonEvole.isEnabled = _needCost > 0;
		}
		// n0 groups digits and drops decimals, e.g. 12500 becomes "12,500" under an English
		// culture.
		promotionCost_.text = $"{_needCost:n0}";
		promotionCost_.gameObject.SetActive(flag);
	}

	private void RefreshPromotionableSlots(int starRank)
	{
		if ((bool)defaultContents_)
		{
			defaultContents_.SetActive(value: true);
		}
		if ((bool)maxContents_)
		{
			maxContents_.SetActive(value: false);
		}
		RefreshHeroSlot();
		RefreshMaterialSlot();
	}

	private void RefreshUnPromotionableSlots()
	{
		if ((bool)defaultContents_)
		{
			defaultContents_.SetActive(value: false);
		}
		if ((bool)maxContents_)
		{
			maxContents_.SetActive(value: true);
		}
		// The result slot is created on first need but given no data here.
		if (heroResultSlot_ == null)
		{
			GameObject obj = ClientGameDefine.CreateDynamicObject(heroPrefab_, heroResultPos_);
			heroResultSlot_ = obj.gameObject.GetComponent<HeroSlot>();
		}
		if ((bool)heroBeforeSlot_)
		{
			// The before slot is refreshed but hidden in the max layout.
			heroBeforeSlot_.Display(_heroUniqueKey);
			heroBeforeSlot_.gameObject.SetActive(value: false);
		}
	}

	private void DisplayHeroInfo()
	{
		// With no stats, the labels are cleared and ShowStarRank(0, 0, 6) shows six empty
		// backgrounds in both rows.
		if (stat == null)
		{
			if ((bool)labelClassName)
			{
				labelClassName.text = string.Empty;
			}
			if ((bool)labelName)
			{
				labelName.text = string.Empty;
			}
			ShowStarRank(0, 0, 6);
		}
		else
		{
			string stringColumn = ClientTableDataBaseDefine.Hero.GetStringColumn(stat.uniqueID, FieldHero.FIELD.UNIT_ID);
			if ((bool)labelClassName)
			{
				ClientGameDefine.GetUnitTitle(stat.uniqueID, stringColumn, labelClassName);
			}
			if ((bool)labelName)
			{
				labelName.text = Localization.Get(stringColumn);
			}
			// The next rank is the current one plus one. With 3 of 5 stars, the current row shows
			// 3 filled and 2 empty, and the next row shows 4 filled and 1 empty.
			ShowStarRank((int)stat.starRank, (int)(stat.starRank + 1), stat.maxStarRank);
		}
	}

	/// <summary>
	/// Binds the slot's UIButton click through an NGUI EventDelegate; callFunc is resolved as a
	/// method name on this page.
	/// </summary>
	public void AddClickEvent(GameObject obj, string callFunc)
	{
		HeroSlot component = obj.GetComponent<HeroSlot>();
		EventDelegate eventDelegate = new EventDelegate(this, callFunc);
		EventDelegate.Add(component.GetComponent<UIButton>().onClick, eventDelegate);
	}

	/// <summary>
	/// A full refresh deselects the hero and re-sorts the list through OnClickCancel.
	/// </summary>
	public override void RefreshAll()
	{
		base.RefreshAll();
		OnClickCancel();
	}

	/// <summary>
	/// Each time the page is shown, it clears the selection, resets the sort condition,
	/// reinitialises the list and hides the end button left from an earlier effect.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		Init();
		sortButton.OnSoringReSet(AcquiredUnitList.Condition.MAXLEVEL_NOTMAXSTAR_NOTEXP_NOTSKILL);
		handler_.Init();
		if ((bool)buttonEnchantEnd)
		{
			buttonEnchantEnd.gameObject.SetActive(value: false);
		}
	}

	public void OnDisable()
	{
	}

	private void Start()
	{
		// Routes hero list clicks to OnClickHeroSlot.
		handler_.SetCallFunc(OnClickHeroSlot);
	}

	/// <summary>
	/// Selects the first hero of the sorted list. A key of -1 means the list is empty, and nothing
	/// changes.
	/// </summary>
	public void SetFirstSlot()
	{
		_firstSlotKey = AcquiredUnitList.Instance.GetSortedFirstUnitUniqueKey();
		if (_firstSlotKey != -1)
		{
			PreRegisteHero(_firstSlotKey);
			_materialLayer.SetActive(value: true);
			_heroUniqueKey = _firstSlotKey;
			_heroUniqueID = AcquiredUnitList.Instance.GetUnitUniqueID(_firstSlotKey);
			handler_.UnRegisterAll();
			handler_.RegisterSlot(handler_.GetHeroSlot(_firstSlotKey).gameObject);
			RefreshContents();
		}
	}

	public void OnClickCancel()
	{
		Init();
		SortListReSet();
	}

	private void SortListReSet()
	{
		AcquiredUnitList.Instance.ReSetSortList(AcquiredUnitList.Condition.MAXLEVEL_NOTMAXSTAR_NOTEXP_NOTSKILL);
		sortButton.OnSortingByCurrent();
	}

	/// <summary>
	/// Registers the hero with the list only when its key resolves to an id.
	/// </summary>
	public void PreRegisteHero(long uniqueKey)
	{
		_heroUniqueKey = uniqueKey;
		_heroUniqueID = AcquiredUnitList.Instance.GetUnitUniqueID(uniqueKey);
		if (_heroUniqueID != -1)
		{
			handler_.Register(_heroUniqueKey, HeroCheckType.Default);
		}
	}

	public override void OnOpenPage(Texture blurTexture)
	{
		blurTexture_.mainTexture = blurTexture;
		base.gameObject.SetActive(value: true);
	}

	public void OnClickHeroSlot(GameObject obj, bool enable)
	{
		HeroSlot component = obj.GetComponent<HeroSlot>();
		if (component == null)
		{
			return;
		}
		// Clicking the selected hero again deselects it.
		if (component.uniqueKey == _heroUniqueKey)
		{
			Init();
			return;
		}
		_materialLayer.SetActive(value: true);
		_selectComment.SetActive(value: false);
		_heroUniqueKey = component.uniqueKey;
		_heroUniqueID = component.uniqueID;
		// Only one slot stays registered at a time.
		handler_.UnRegisterAll();
		handler_.RegisterSlot(obj);
		RefreshContents();
	}

	/// <summary>
	/// Returns the page to the no-hero state. RefreshContents runs while the key is -1 and before
	/// stat is cleared; stat is then nulled so DisplayHeroInfo shows empty labels and stars.
	/// </summary>
	public void Init()
	{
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
		_materialLayer.SetActive(value: false);
		_selectComment.SetActive(value: true);
		_heroUniqueKey = -1L;
		_heroUniqueID = -1;
		_preHeroId = 0;
		_needCost = 0;
		if ((bool)buttonEvole)
		{
			buttonEvole.isEnabled = _needCost > 0;
		}
		promotionCost_.text = _needCost.ToString();
		if ((bool)heroBeforeSlot_)
		{
			heroBeforeSlot_.gameObject.SetActive(value: false);
		}
		RefreshContents();
		handler_.UnRegisterAll();
		stat = null;
		DisplayHeroInfo();
	}

	/// <summary>
	/// Checks run in order: known hero, max level, materials (skipped in client-only mode or while
	/// TestNoMaterial), then gold. The first failure shows a message and stops; success opens the
	/// popup with SendHeroEvolveReq as its confirm callback.
	/// </summary>
	public void OnClickPromotion()
	{
		if (!ClientTableDataBaseDefine.Hero.Check(_heroUniqueID))
		{
			return;
		}
		if (heroBeforeSlot_.GetLevel() < heroBeforeSlot_.GetMaxLevel())
		{
			ClientGameDefine.MsgNotify("msg_Evolve_NeedMaxLv", true);
			return;
		}
		if (!ClientGlobalDefine.clientOnly && !TestNoMaterial)
		{
			for (int i = 0; i < _needItemUID.Length; i++)
			{
				int itemCount = ItemDataMaterialManager.Instance.GetItemCount(_needItemUID[i]);
				if (itemCount < _needItemCnt[i])
				{
					ClientGameDefine.MsgNotify("msg_Evolve_NeedMaterial", true);
					return;
				}
			}
		}
		if (AccountDataManager.gold < _needCost)
		{
			ClientGameDefine.MsgNotify("MSG_GOLD_SHORTAGE", false);
		}
		else
		{
			_heroEvolvePopup.OpenWindow(_heroUniqueKey, _needCost, SendHeroEvolveReq);
		}
	}

	/// <summary>
	/// Receives the updated stats and starts the effect with the old id from _preHeroId and the new
	/// id from stat.
	/// </summary>
	public void ShowEffect(ServerStat stat)
	{
		if ((bool)reinForceEffect)
		{
			reinForceEffect.DoEffectStart(stat, null, _preHeroId, stat.uniqueID);
		}
	}

	public void ShowPopupEvolveUp()
	{
		if ((bool)buttonEnchantEnd)
		{
			buttonEnchantEnd.gameObject.SetActive(value: true);
		}
	}

	public void OnClickReinforceCharViewEnd()
	{
		reinForceEffect.EffectEnd();
		ResourceMenu.Instance.OnDisplay();
		OnClickCancel();
	}

	public void SendHeroEvolveReq()
	{
		// While the effect plays, back navigation goes to EffectEnd.
		goBackEvent = EffectEnd;
		Main.Instance.SetTouchBlock(true);
		_saveHeroUKEY = _heroUniqueKey;
		_preHeroId = stat.uniqueID;
		// Client-only mode skips the server and plays the effect with the current stats.
		if (ClientGlobalDefine.clientOnly)
		{
			ShowEffect(stat);
		}
		else
		{
			AcquiredUnitList.Instance.SendHeroEvolveReq(stat, ShowEffect);
		}
	}

	/// <summary>
	/// Each row lights backgrounds up to maxStarCount, then swaps the first N for filled stars. For
	/// example, (2, 3, 5) shows 2 filled and 3 empty in the current row, and 3 filled and 2 empty
	/// in the next.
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

	public void EffectEnd()
	{
		// goBackEvent is cleared first so back navigation stops routing here; then the effect is
		// closed and the page reset.
		goBackEvent = null;
		OnClickReinforceCharViewEnd();
	}

	public void OnTouchHelpButton()
	{
		HelpManager.InitDescTab(TypeHELP.HELP.EVOLVE);
	}
}
