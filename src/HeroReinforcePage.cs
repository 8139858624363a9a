/*
 * Lets the player pick one hero to level up and up to five other owned heroes to consume as
 * material, and previews the resulting level and experience before anything is sent. Clicks from
 * the scroll list go through OnClickHeroSlot and OnClickHeroSlotOk. The first pick sets heroUKEY_
 * and loads its ServerStat, and later picks are added to materialHeros and shown in five material
 * slots. Every material change runs SetExpAddShow, which recomputes the gold cost and projected
 * level and animates the gauge with iTween inside a coroutine. Confirming leads to
 * SendHeroEnchantReq; the result plays the enchant effect, whose callback ShowPopupLevelUp writes
 * the new level and exp back and clears the materials. Init returns the page to the no-hero state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroReinforcePage : RevertiblePage
{
	/// <summary>
	/// Slot under heroSelectPos_ that shows the target hero; HeroSlotSetting creates it lazily, and
	/// Init and the exp code read level and star rank from it.
	/// </summary>
	private HeroSlot heroSelectSlot_;

	/// <summary>
	/// Gold needed for the current materials: the target's heart_point column times the material
	/// count. The Level Up button is enabled only while this is above zero.
	/// </summary>
	private int needCost_;

	/// <summary>
	/// Target hero's ServerStat, reloaded by RefreshContents; null while the lookup finds nothing.
	/// </summary>
	private ServerStat stat;

	/// <summary>
	/// Gauge percentage (0 to 100) that the next preview animation starts from.
	/// </summary>
	private float addPreExp;

	private int addAfterExp;

	/// <summary>
	/// Exp inside nextLevel after adding materials; the client-only path uses it as the new exp.
	/// </summary>
	private int calExp;

	/// <summary>
	/// Level the preview gauge currently shows, which may differ from the hero's real level.
	/// </summary>
	private int addExpLevel;

	private float addExpAfterPer;

	/// <summary>
	/// Cumulative exp of the target: exp within its level plus the total for all lower levels.
	/// </summary>
	private int totalExp;

	/// <summary>
	/// True while a gauge coroutine runs; SetExpAddShow uses it to cut a running animation short.
	/// </summary>
	private bool coroutineing;

	/// <summary>
	/// Level projected after consuming the materials; 0 when nothing is previewed.
	/// </summary>
	private int nextLevel;

	/// <summary>
	/// Set when the projection reaches max level, so ExpUpAnimaion runs a single leg straight to
	/// 100.
	/// </summary>
	private bool isMaxLevel;

	/// <summary>
	/// Start value of the current tween leg.
	/// </summary>
	private float reSetGauge;

	private float gaugeTime;

	private float heroExpPer;

	private float heroExpPerAdd;

	private HeroSlot selectHeroSlot;

	public HeroScrollHandler handler_;

	public UITexture blurTexture_;

	public GameObject heroPrefab_;

	public Transform heroSelectPos_;

	public UISlider heroExpPerSlider;

	public GameObject heroExpPerSliderFront;

	public UISlider heroExpPerAddSlider;

	public UILabel heroNameLabel;

	public UILabel heroClassNameLabel;

	public UILabel heroLevelLabel;

	public UILabel heroAddLevelLabel;

	public UILabel heroExpPerLabel;

	public UILabel materialCost;

	public UIGrid emptyGrids_;

	public UIGrid heroSelectGrids_;

	private List<Transform> emptySlots_;

	private List<Transform> heroSelectSlots_;

	public UIButton buttonLevelUp;

	/// <summary>
	/// True once a target is chosen; from then on list clicks are treated as material picks.
	/// </summary>
	private bool isSelectSlot;

	/// <summary>
	/// True when the target is already at max level; OnClickHeroSlot then ignores every click until
	/// Init clears it.
	/// </summary>
	private bool isSelectSlotMaxLevel;

	public HeroReinfocePopup _heroReinfocePopup;

	public HeroReinfoceResultPopup _heroReinfoceLevelUpPopup;

	public GameObject MaxLevelComment;

	public GameObject NoSelectComment;

	public GameObject NoMaterialComment;

	public GameObject NoSelectLvLabel;

	public UI_EnchantEffect enchantEffect;

	public HeroListSort sortButton;

	public HelpPopupManager HelpManager;

	/// <summary>
	/// Result values from ResultHeroEnchantReq, or from the preview on the client-only path,
	/// applied by SetServerStat.
	/// </summary>
	private long _HeroKey;

	private int _NextLevel;

	private uint _NextExp;

	private byte _isGreatSuccess;

	/// <summary>
	/// Exp multiplier for one material: 1.5 when its attribute matches the target's or the target's
	/// attribute type is 6, otherwise 1.
	/// </summary>
	private float sameAttributeType = 1f;

	/// <summary>
	/// Unique keys of the chosen materials in selection order; OnClickHeroSlotOk stops adding at
	/// five.
	/// </summary>
	private List<long> materialHeros = new List<long>();

	/// <summary>
	/// Target key captured when the request is sent, used by the result popup and SetServerStat.
	/// </summary>
	private long saveHeroUKEY = -1L;

	/// <summary>
	/// Unique key of the target hero; -1 means none is selected.
	/// </summary>
	private long heroUKEY_ = -1L;

	/// <summary>
	/// When the stat lookup returns null the panel is blanked. The cost label is refreshed in both
	/// cases.
	/// </summary>
	private void RefreshContents()
	{
		stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(heroUKEY_);
		if (stat == null)
		{
			RefreshInfo(null);
		}
		else
		{
			RefreshInfo(stat);
		}
		SetCostLabel();
	}

	private void RefreshInfo(ServerStat stat)
	{
		// Runs first so heroSelectSlot_ exists before DisplayHeroInfo and RefreshExpSlider read
		// from it.
		HeroSlotSetting();
		if (stat == null)
		{
			SetInfoEmpty();
		}
		else
		{
			DisplayHeroInfo();
			RefreshExpSlider((int)stat.experience);
		}
	}

	/// <summary>
	/// Creates the target slot once, hidden, then shows the hero for heroUKEY_ or resets the slot
	/// when heroUKEY_ is -1. Clicking the target slot cancels the whole selection through
	/// OnClickCancel.
	/// </summary>
	private void HeroSlotSetting()
	{
		if (heroSelectSlot_ == null)
		{
			GameObject gameObject = ClientGameDefine.CreateDynamicObject(heroPrefab_, heroSelectPos_);
			heroSelectSlot_ = gameObject.gameObject.GetComponent<HeroSlot>();
			heroSelectSlot_.gameObject.SetActive(false);
		}
		if (heroUKEY_ == -1)
		{
			heroSelectSlot_.Initialize();
		}
		else
		{
			heroSelectSlot_.Display(heroUKEY_, true);
		}
		UIButton component = heroSelectSlot_.GetComponent<UIButton>();
		if ((bool)component)
		{
			EventDelegate eventDelegate = new EventDelegate(this, "OnClickCancel");
			EventDelegate.Add(component.onClick, eventDelegate);
		}
	}

	private void DisplayHeroInfo()
	{
		// The char_name column holds a localization key, used both for the title and, through
		// Localization.Get, for the name.
		string stringColumn = ClientTableDataBaseDefine.Hero.GetStringColumn(stat.uniqueID, FieldHero.FIELD.char_name);
		if ((bool)heroClassNameLabel)
		{
			ClientGameDefine.GetUnitTitle(stat.uniqueID, stringColumn, heroClassNameLabel);
		}
		if ((bool)heroNameLabel)
		{
			heroNameLabel.text = Localization.Get(stringColumn);
		}
		if ((bool)heroLevelLabel)
		{
			heroLevelLabel.text = stat.level.ToString();
		}
		if ((bool)heroAddLevelLabel)
		{
			heroAddLevelLabel.text = string.Empty;
		}
		heroSelectSlot_.gameObject.SetActive(true);
	}

	/// <summary>
	/// exp is the experience within the current level. Example: 50 exp with a level max of 200
	/// gives 25%, shown as "25.0%" and slider 0.25. At max level CheckMaxLevel fills the gauge and
	/// the rest is skipped, so addPreExp, addExpLevel and totalExp keep their earlier values.
	/// </summary>
	private void RefreshExpSlider(int exp)
	{
		if (!CheckMaxLevel())
		{
			int maxHeroExp = (int)ClientTableDataBaseDefine.HeroExp.GetMaxHeroExp((int)heroSelectSlot_.GetLevel(), (int)heroSelectSlot_.GetStarRank());
			float percentage = ClientUtilityDefine.GetPercentage(exp, maxHeroExp);
			if (percentage > 100f)
			{
				percentage = 100f;
			}
			if ((bool)heroExpPerLabel)
			{
				heroExpPerLabel.text = percentage.ToString("F1") + "%";
			}
			if ((bool)heroExpPerSliderFront)
			{
				heroExpPerSliderFront.gameObject.SetActive(true);
			}
			if (percentage <= 0f)
			{
				heroExpPerSlider.value = 0f;
			}
			else
			{
				heroExpPerSlider.value = percentage / 100f;
			}
			addPreExp = percentage;
			addExpLevel = heroSelectSlot_.GetLevel();
			// Cumulative exp at which the current level starts; adding it turns exp into the same
			// scale as GetHeroLevelToExp uses in SetExpAddShow.
			int lowerLevelsExp = (int)ClientTableDataBaseDefine.HeroExp.GetTotalHeroExp(heroSelectSlot_.GetLevel() - 1, heroSelectSlot_.GetStarRank());
			totalExp = exp + lowerLevelsExp;
		}
	}

	private void SetInfoEmpty()
	{
		if ((bool)heroNameLabel)
		{
			heroNameLabel.text = string.Empty;
		}
		if ((bool)heroClassNameLabel)
		{
			heroClassNameLabel.text = string.Empty;
		}
		if ((bool)heroLevelLabel)
		{
			heroLevelLabel.text = string.Empty;
		}
		if ((bool)heroExpPerLabel)
		{
			heroExpPerLabel.text = "0%";
		}
		if ((bool)heroExpPerSlider)
		{
			heroExpPerSlider.value = 0f;
		}
		if ((bool)heroExpPerAddSlider)
		{
			heroExpPerAddSlider.value = 0f;
		}
		if ((bool)heroAddLevelLabel)
		{
			heroAddLevelLabel.text = string.Empty;
		}
		if ((bool)heroSelectSlot_)
		{
			heroSelectSlot_.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fills the gauge and returns true when the shown hero's level has reached its max level.
	/// </summary>
	private bool CheckMaxLevel()
	{
		if (heroSelectSlot_.GetLevel() >= heroSelectSlot_.GetMaxLevel())
		{
			if ((bool)heroExpPerLabel)
			{
				heroExpPerLabel.text = "100%";
			}
			if ((bool)heroExpPerSlider)
			{
				heroExpPerSlider.value = 1f;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Recomputes the preview after each material add or remove. If an animation is still running,
	/// it is stopped and the state is snapped to that animation's target, so the new animation
	/// starts from where the old one would have ended.
	/// </summary>
	private void SetExpAddShow()
	{
		isMaxLevel = false;
		if (coroutineing)
		{
			StopAllCoroutines();
			iTween.Stop();
			addExpLevel = nextLevel;
			SetCostLabel();
			addPreExp = addExpAfterPer;
			UpdateGauge(addExpAfterPer);
			if (heroSelectSlot_.GetLevel() == addExpLevel)
			{
				if ((bool)heroExpPerSliderFront)
				{
					heroExpPerSliderFront.gameObject.SetActive(true);
				}
			}
			else if ((bool)heroExpPerSliderFront)
			{
				heroExpPerSliderFront.gameObject.SetActive(false);
			}
		}
		int totalExpAfter = 0;
		int materialExp = 0;
		needCost_ = 0;
		// Example: heart_point 100 and three materials cost 300.
		needCost_ += ClientTableDataBaseDefine.Hero.GetintColumn(stat.uniqueID, FieldHero.FIELD.heart_point) * materialHeros.Count;
		for (int i = 0; i < materialHeros.Count; i++)
		{
			ServerStat heroServerStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(materialHeros[i]);
			int intColumn = ClientTableDataBaseDefine.Hero.GetintColumn(heroServerStat.uniqueID, FieldHero.FIELD.AttributeType);
			sameAttributeType = 1f;
			// Example: a material with 120 ingredient_experience whose attribute matches the
			// target gives 180, truncated to int.
			if (intColumn == stat.GetAttributeType() || stat.GetAttributeType() == 6)
			{
				sameAttributeType = 1.5f;
			}
			materialExp += (int)(ClientTableDataBaseDefine.Hero.GetintColumn(heroServerStat.uniqueID, FieldHero.FIELD.ingredient_experience) * sameAttributeType);
		}
		totalExpAfter = totalExp + materialExp;
		// Projected level for the new cumulative exp, with the slot's max level passed in as the
		// cap.
		nextLevel = (int)ClientTableDataBaseDefine.HeroExp.GetHeroLevelToExp(totalExpAfter, heroSelectSlot_.GetStarRank(), heroSelectSlot_.GetMaxLevel());
		int levelStartExp = (int)ClientTableDataBaseDefine.HeroExp.GetTotalHeroExp(nextLevel - 1, heroSelectSlot_.GetStarRank());
		// Example: 1000 cumulative exp with the level starting at 900 gives calExp 100; a level
		// max of 400 makes addExpAfterPer 25.
		calExp = totalExpAfter - levelStartExp;
		int maxHeroExp = (int)ClientTableDataBaseDefine.HeroExp.GetMaxHeroExp(nextLevel, heroSelectSlot_.GetStarRank());
		addExpAfterPer = ClientUtilityDefine.GetPercentage(calExp, maxHeroExp);
		coroutineing = true;
		// Measured against addExpLevel, the level the gauge shows, not the real level. The value
		// goes negative when removing a material drops the projection.
		int levelChange = nextLevel - addExpLevel;
		if (levelChange >= 0)
		{
			// At max level the gauge is pinned at 100, and ExpUpAnimaion skips its fill-to-100
			// leg.
			if (nextLevel >= heroSelectSlot_.GetMaxLevel())
			{
				isMaxLevel = true;
				addExpAfterPer = 100f;
			}
			StartCoroutine(ExpUpAnimaion(addPreExp, addExpAfterPer, addExpLevel, nextLevel, levelChange));
		}
		else
		{
			StartCoroutine(ExpDownAnimaion(addPreExp, addExpAfterPer, addExpLevel, nextLevel, Mathf.Abs(levelChange)));
		}
	}

	/// <summary>
	/// Level up: first tweens from the start value to 100, then from 0 to newExp, each at 0.01 s
	/// per percent. Example: 60% rising one level to 45% takes 0.4 s to the top, then 0.45 s from 0
	/// to 45. Gaining several levels still uses one fill leg.
	/// </summary>
	private IEnumerator ExpUpAnimaion(float preExp, float newExp, int preLevel, int newLevel, int levelCount)
	{
		reSetGauge = preExp;
		if (levelCount > 0 && !isMaxLevel)
		{
			gaugeTime = Mathf.Abs((100f - reSetGauge) * 0.01f);
			Hashtable gullGaugeHashTable = new Hashtable();
			gullGaugeHashTable.Add("from", reSetGauge);
			gullGaugeHashTable.Add("to", 100);
			gullGaugeHashTable.Add("time", gaugeTime);
			gullGaugeHashTable.Add("easetype", "linear");
			gullGaugeHashTable.Add("onUpdate", "UpdateGauge");
			// iTween calls UpdateGauge by name with each interpolated value.
			iTween.ValueTo(base.gameObject, gullGaugeHashTable);
			// Waiting the tween's own duration makes the next leg start only after this one ends.
			yield return new WaitForSeconds(gaugeTime);
			addExpLevel = newLevel;
			// Once the preview shows a level other than the real one, the bar for the hero's
			// current fill is hidden.
			if ((bool)heroExpPerSliderFront && newLevel != heroSelectSlot_.GetLevel())
			{
				heroExpPerSliderFront.gameObject.SetActive(false);
			}
			reSetGauge = 0f;
		}
		gaugeTime = Mathf.Abs((newExp - reSetGauge) * 0.01f);
		Hashtable gaugeHashTable = new Hashtable();
		gaugeHashTable.Add("from", reSetGauge);
		gaugeHashTable.Add("to", newExp);
		gaugeHashTable.Add("time", gaugeTime);
		gaugeHashTable.Add("easetype", "linear");
		gaugeHashTable.Add("onUpdate", "UpdateGauge");
		iTween.ValueTo(base.gameObject, gaugeHashTable);
		yield return new WaitForSeconds(gaugeTime);
		addPreExp = newExp;
		if ((bool)heroExpPerSliderFront && newLevel != heroSelectSlot_.GetLevel())
		{
			heroExpPerSliderFront.gameObject.SetActive(false);
		}
		coroutineing = false;
	}

	/// <summary>
	/// Level down jumps straight to newExp without a tween; within the same level it tweens like
	/// ExpUpAnimaion.
	/// </summary>
	private IEnumerator ExpDownAnimaion(float preExp, float newExp, int preLevel, int newLevel, int levelCount)
	{
		reSetGauge = preExp;
		if (levelCount > 0)
		{
			addExpLevel = newLevel;
			UpdateGauge(newExp);
		}
		else
		{
			gaugeTime = Mathf.Abs((newExp - reSetGauge) * 0.01f);
			Hashtable gaugeHashTable = new Hashtable();
			gaugeHashTable.Add("from", reSetGauge);
			gaugeHashTable.Add("to", newExp);
			gaugeHashTable.Add("time", gaugeTime);
			gaugeHashTable.Add("easetype", "linear");
			gaugeHashTable.Add("onUpdate", "UpdateGauge");
			iTween.ValueTo(base.gameObject, gaugeHashTable);
			yield return new WaitForSeconds(gaugeTime);
		}
		addPreExp = newExp;
		if ((bool)heroExpPerSliderFront && newLevel != heroSelectSlot_.GetLevel())
		{
			heroExpPerSliderFront.gameObject.SetActive(false);
		}
		coroutineing = false;
	}

	/// <summary>
	/// _rate is a percentage; the slider and label are clamped to 0–1 and 0–100. The "+N" label is
	/// nextLevel minus the real level and is blank when N is not positive.
	/// </summary>
	private void UpdateGauge(float _rate)
	{
		float value = _rate / 100f;
		if (heroExpPerAddSlider != null)
		{
			heroExpPerAddSlider.value = Mathf.Clamp(value, 0f, 1f);
		}
		if ((bool)heroExpPerLabel)
		{
			heroExpPerLabel.text = Mathf.Clamp(_rate, 0f, 100f).ToString("F1") + "%";
		}
		if ((bool)heroLevelLabel)
		{
			heroLevelLabel.text = heroSelectSlot_.GetLevel().ToString();
		}
		if ((bool)heroAddLevelLabel)
		{
			int addedLevels = nextLevel - heroSelectSlot_.GetLevel();
			if (addedLevels > 0)
			{
				heroAddLevelLabel.text = $"+{addedLevels}";
			}
			else
			{
				heroAddLevelLabel.text = string.Empty;
			}
		}
		if (heroSelectSlot_.GetLevel() == nextLevel && (bool)heroExpPerSliderFront)
		{
			heroExpPerSliderFront.gameObject.SetActive(true);
		}
		SetCostLabel();
	}

	/// <summary>
	/// "n0" groups thousands, so 12345 shows as "12,345".
	/// </summary>
	private void SetCostLabel()
	{
		if ((bool)materialCost)
		{
			materialCost.text = string.Format("{0:n0}", needCost_);
		}
		if ((bool)buttonLevelUp)
		{
			buttonLevelUp.isEnabled = (needCost_ > 0);
		}
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
		OnClickCancel();
	}

	/// <summary>
	/// Builds the material slots once when the object is created.
	/// </summary>
	protected override void Awake()
	{
		CreateSellSlot();
	}

	/// <summary>
	/// Each time the page is shown, the selection is reset and the list is sorted with the
	/// NONE_NOTEXP_NOTSKILL condition.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		if ((bool)emptyGrids_)
		{
			emptyGrids_.gameObject.SetActive(true);
		}
		Init();
		sortButton.OnSoringReSet(AcquiredUnitList.Condition.NONE_NOTEXP_NOTSKILL, false);
		handler_.Init();
	}

	public void OnDisable()
	{
		iTween.Stop();
	}

	/// <summary>
	/// List clicks from the scroll handler are routed to OnClickHeroSlot.
	/// </summary>
	private void Start()
	{
		handler_.SetCallFunc(OnClickHeroSlot);
	}

	public void OnClickCancel()
	{
		Init();
		SortListReSet();
		iTween.Stop();
	}

	private void SortListReSet()
	{
		ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.NONE_NOTEXP_NOTSKILL);
		sortButton.OnSortingByCurrent();
	}

	/// <summary>
	/// Stops coroutines first so a running gauge animation cannot write after the reset. heroUKEY_
	/// is cleared before RefreshContents so the panel loads with no hero.
	/// </summary>
	public void Init()
	{
		StopAllCoroutines();
		heroUKEY_ = -1L;
		handler_.UnRegisterAll();
		RefreshContents();
		isSelectSlot = false;
		materialHeros.Clear();
		ClearAllSlot();
		needCost_ = 0;
		SetCostLabel();
		isSelectSlotMaxLevel = false;
		nextLevel = 0;
		if ((bool)emptyGrids_)
		{
			emptyGrids_.gameObject.SetActive(true);
		}
		if ((bool)MaxLevelComment)
		{
			MaxLevelComment.gameObject.SetActive(false);
		}
		if ((bool)NoSelectComment)
		{
			NoSelectComment.gameObject.SetActive(true);
		}
		if ((bool)NoMaterialComment)
		{
			NoMaterialComment.gameObject.SetActive(false);
		}
		if ((bool)NoSelectLvLabel)
		{
			NoSelectLvLabel.gameObject.SetActive(false);
		}
		heroSelectSlot_.gameObject.SetActive(false);
	}

	/// <summary>
	/// Creates five copies of heroPrefab_ as material slots, each bound to OnClickMaterialCancel
	/// with its own GameObject as parameter, all hidden. emptySlots_ pairs with heroSelectSlots_
	/// index by index: showing material slot i hides placeholder i. The guard at the top keeps a
	/// second call from adding slots.
	/// </summary>
	public void CreateSellSlot()
	{
		if (emptySlots_ != null)
		{
			return;
		}
		for (int i = 0; i < 5; i++)
		{
			GameObject gameObject = ClientGameDefine.CreateDynamicObject(heroPrefab_, heroSelectGrids_.transform);
			AddClickEvent(gameObject, "OnClickMaterialCancel");
			gameObject.SetActive(true);
		}
		heroSelectGrids_.Reposition();
		heroSelectSlots_ = heroSelectGrids_.GetChildList();
		for (int i = 0; i < heroSelectSlots_.Count; i++)
		{
			heroSelectSlots_[i].gameObject.SetActive(false);
		}
		if (emptySlots_ == null)
		{
			emptySlots_ = emptyGrids_.GetChildList();
			heroSelectSlots_ = heroSelectGrids_.GetChildList();
		}
	}

	public void AddClickEvent(GameObject obj, string callFunc)
	{
		HeroSlot component = obj.GetComponent<HeroSlot>();
		EventDelegate eventDelegate = new EventDelegate(this, callFunc);
		// The slot's own GameObject becomes the handler's argument, so OnClickMaterialCancel knows
		// which slot was clicked.
		eventDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(obj, typeof(GameObject));
		EventDelegate.Add(component.GetComponent<UIButton>().onClick, eventDelegate);
	}

	/// <summary>
	/// Unchecks the material in the list, clears all slots, lays the remaining materials out again
	/// from the first slot so no gaps remain, then recomputes the preview.
	/// </summary>
	public void OnClickMaterialCancel(GameObject selectSlot)
	{
		HeroSlot component = selectSlot.GetComponent<HeroSlot>();
		handler_.UnRegister(component.uniqueKey);
		ClearAllSlot();
		SortMaterialSlot(component.uniqueKey);
		SetExpAddShow();
	}

	public override void OnOpenPage(Texture blurTexture)
	{
		blurTexture_.mainTexture = blurTexture;
		RefreshContents();
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Checks made before a pick is accepted. The leader hero may be the target but not a material.
	/// Once the projection reaches max level, unchecked heroes are refused. A material of star rank
	/// 4 or more asks for confirmation, and the dialog's confirm button calls SelectHeroCheck.
	/// </summary>
	public void OnClickHeroSlot(GameObject obj, bool enable = false)
	{
		if (!isSelectSlotMaxLevel)
		{
			selectHeroSlot = obj.GetComponent<HeroSlot>();
			if (isSelectSlot && selectHeroSlot.uniqueKey == AccountDataManager.RepresentHeroUniqueKey)
			{
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_cant_use_material_leaderhero"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty);
			}
			else if (isSelectSlot && heroSelectSlot_.GetMaxLevel() <= nextLevel && !selectHeroSlot.IsChecked)
			{
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("MAX_RANK"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty);
			}
			else if (materialHeros.Count < 5 && selectHeroSlot.GetStarRank() >= 4 && isSelectSlot && !selectHeroSlot.IsChecked)
			{
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_choosehero_warning"), null, null, SelectHeroCheck, null, ClientGameDefine.IconType.None, 0, string.Empty);
			}
			else
			{
				SelectHeroCheck();
			}
		}
	}

	private void SelectHeroCheck()
	{
		OnClickHeroSlotOk();
	}

	public void OnClickHeroSlotOk()
	{
		// Clicking the current target again does nothing.
		if (!(selectHeroSlot == null) && selectHeroSlot.uniqueKey != heroUKEY_)
		{
			if (!isSelectSlot)
			{
				if (selectHeroSlot.GetLevel() >= selectHeroSlot.GetMaxLevel())
				{
					if ((bool)MaxLevelComment)
					{
						MaxLevelComment.gameObject.SetActive(true);
					}
					if ((bool)emptyGrids_)
					{
						emptyGrids_.gameObject.SetActive(false);
					}
					if ((bool)NoMaterialComment)
					{
						NoMaterialComment.gameObject.SetActive(false);
					}
					isSelectSlotMaxLevel = true;
				}
				else if ((bool)NoMaterialComment)
				{
					NoMaterialComment.gameObject.SetActive(true);
				}
				if ((bool)NoSelectComment)
				{
					NoSelectComment.gameObject.SetActive(false);
				}
				if ((bool)NoSelectLvLabel)
				{
					NoSelectLvLabel.gameObject.SetActive(true);
				}
				materialHeros.Clear();
				heroUKEY_ = selectHeroSlot.uniqueKey;
				// After the first pick the list is re-sorted with the NONE_EXP condition, and the
				// target is removed from it so it cannot also be used as material.
				ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.NONE_EXP);
				handler_.UnRegisterAll();
				handler_.RemoveItem(selectHeroSlot.uniqueKey);
				isSelectSlot = true;
				RefreshContents();
			}
			else if (selectHeroSlot.IsChecked)
			{
				selectHeroSlot.SetChecked(false, HeroCheckType.Default);
				OnClickMaterialCancel(selectHeroSlot.gameObject);
			}
			else if (materialHeros.Count >= 5)
			{
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("cant_choose_morehero"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty);
			}
			else
			{
				// GetEmptySlotIndex hides the placeholder it returns, so calling it claims that
				// slot.
				int emptySlotIndex = GetEmptySlotIndex();
				if ((bool)NoMaterialComment)
				{
					NoMaterialComment.gameObject.SetActive(false);
				}
				handler_.RegisterSlot(selectHeroSlot.gameObject, -1, HeroCheckType.Default);
				materialHeros.Add(selectHeroSlot.uniqueKey);
				HeroSlot component = heroSelectSlots_[emptySlotIndex].gameObject.GetComponent<HeroSlot>();
				heroSelectSlots_[emptySlotIndex].gameObject.SetActive(true);
				component.Display(selectHeroSlot.uniqueKey);
				SetExpAddShow();
			}
		}
	}

	/// <summary>
	/// Expects ClearAllSlot to have run, so each remaining material takes the next free slot in
	/// list order. Example: materials A, B, C with B removed go to slots 0 and 1 as A, C.
	/// </summary>
	private void SortMaterialSlot(long uniqueKey)
	{
		if (materialHeros.Contains(uniqueKey))
		{
			materialHeros.Remove(uniqueKey);
		}
		if (materialHeros.Count <= 0)
		{
			if ((bool)NoMaterialComment)
			{
				NoMaterialComment.gameObject.SetActive(true);
			}
			return;
		}
		for (int i = 0; i < materialHeros.Count; i++)
		{
			int emptySlotIndex = GetEmptySlotIndex();
			HeroSlot component = heroSelectSlots_[emptySlotIndex].gameObject.GetComponent<HeroSlot>();
			heroSelectSlots_[emptySlotIndex].gameObject.SetActive(true);
			component.Display(materialHeros[i]);
		}
	}

	/// <summary>
	/// Returns the first index whose placeholder is active, or -1 when none is active or the index
	/// is above 14.
	/// </summary>
	private int GetEmptySlotIndex()
	{
		for (int i = 0; i < emptySlots_.Count; i++)
		{
			if (emptySlots_[i].gameObject.activeSelf)
			{
				if (i > 14)
				{
					return -1;
				}
				emptySlots_[i].gameObject.SetActive(false);
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Hides every material slot and reactivates its paired placeholder; emptySlots_ needs at least
	/// as many children as heroSelectSlots_.
	/// </summary>
	private void ClearAllSlot()
	{
		HeroSlot heroSlot = null;
		if (heroSelectSlots_ != null)
		{
			for (int i = 0; i < heroSelectSlots_.Count; i++)
			{
				heroSlot = heroSelectSlots_[i].gameObject.GetComponent<HeroSlot>();
				if (!(heroSlot == null))
				{
					heroSelectSlots_[i].gameObject.SetActive(false);
					emptySlots_[i].gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Gold is checked before the material count; the confirmation popup gets SendHeroEnchantReq as
	/// its confirm callback.
	/// </summary>
	public void ClickLevelUpButton()
	{
		if (AccountDataManager.gold < needCost_)
		{
			ClientGameDefine.MsgNotify("MSG_GOLD_SHORTAGE", false);
		}
		else if (materialHeros.Count <= 0)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_choosematerialhero"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty);
		}
		else if ((bool)_heroReinfocePopup)
		{
			_heroReinfocePopup.SetInfo(heroUKEY_, materialHeros, needCost_, SendHeroEnchantReq);
		}
	}

	/// <summary>
	/// Callback of the enchant effect. The old level and star rank are read before SetServerStat
	/// overwrites stat, so the popup can show before and after. The same target stays selected:
	/// materials are cleared, the list is re-sorted and the target removed from it, and a target
	/// now at max level locks the page as on a first pick.
	/// </summary>
	public void ShowPopupLevelUp()
	{
		int oldLevel = stat.level;
		int oldStarRank = stat.starRank;
		SetServerStat();
		if ((bool)_heroReinfoceLevelUpPopup)
		{
			_heroReinfoceLevelUpPopup.SetInfo(saveHeroUKEY, oldStarRank, oldLevel, _NextLevel, _isGreatSuccess);
		}
		ResourceMenu.Instance.OnDisplay();
		enchantEffect.gameObject.SetActive(false);
		handler_.UnRegisterAll();
		RefreshContents();
		materialHeros.Clear();
		ClearAllSlot();
		needCost_ = 0;
		SetCostLabel();
		nextLevel = 0;
		ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.NONE_EXP);
		handler_.UnRegisterAll();
		handler_.RemoveItem(stat.uniqueKey);
		if (stat.level >= stat.maxLevel)
		{
			if ((bool)MaxLevelComment)
			{
				MaxLevelComment.gameObject.SetActive(true);
			}
			if ((bool)emptyGrids_)
			{
				emptyGrids_.gameObject.SetActive(false);
			}
			if ((bool)NoMaterialComment)
			{
				NoMaterialComment.gameObject.SetActive(false);
			}
			isSelectSlotMaxLevel = true;
		}
		else if ((bool)NoMaterialComment)
		{
			NoMaterialComment.gameObject.SetActive(true);
		}
		if ((bool)NoSelectComment)
		{
			NoSelectComment.gameObject.SetActive(false);
		}
		if ((bool)NoSelectLvLabel)
		{
			NoSelectLvLabel.gameObject.SetActive(true);
		}
	}

	public void OnClickReinforceCharViewEnd()
	{
	}

	/// <summary>
	/// Keeps the target key and blocks touches before the effect starts. On the client-only path
	/// the materials are removed locally, the preview's nextLevel and calExp become the result, and
	/// the shown gold is reduced by the cost; otherwise the server request returns through
	/// ResultHeroEnchantReq.
	/// </summary>
	public void SendHeroEnchantReq()
	{
		saveHeroUKEY = heroUKEY_;
		ISingletonDontDestroy<Main>.Instance.SetTouchBlock(true);
		if ((bool)enchantEffect)
		{
			enchantEffect.SetData(saveHeroUKEY, materialHeros, ShowPopupLevelUp);
		}
		if (ClientGlobalDefine.clientOnly)
		{
			for (int i = 0; i < materialHeros.Count; i++)
			{
				ISingletonDontDestroy<AcquiredUnitList>.Instance.RemoveHero(materialHeros[i]);
			}
			ShowEffect();
			// nextLevel is narrowed to byte here.
			_NextLevel = (byte)nextLevel;
			_NextExp = (uint)calExp;
			ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.COST_GOLD, AccountDataManager.gold - needCost_);
		}
		else
		{
			ISingletonDontDestroy<AcquiredUnitList>.Instance.SendHeroEnchantReq(heroUKEY_, materialHeros, ResultHeroEnchantReq);
		}
	}

	/// <summary>
	/// Stores the server result for SetServerStat, then starts the effect, which was given
	/// ShowPopupLevelUp in SendHeroEnchantReq.
	/// </summary>
	public void ResultHeroEnchantReq(long heroKey, byte heroLevel, uint heroExp, byte greatSuccess)
	{
		_HeroKey = heroKey;
		_NextLevel = heroLevel;
		_NextExp = heroExp;
		_isGreatSuccess = greatSuccess;
		ShowEffect();
	}

	public void ShowEffect()
	{
		if ((bool)enchantEffect)
		{
			enchantEffect.EffectStart();
		}
	}

	/// <summary>
	/// Writes the result into the cached stat and stores it in AcquiredUnitList under saveHeroUKEY.
	/// </summary>
	public void SetServerStat()
	{
		stat.level = _NextLevel;
		stat.experience = _NextExp;
		ISingletonDontDestroy<AcquiredUnitList>.Instance.SetHeroStat(saveHeroUKEY, stat);
	}

	public void HeroEnchantEnd()
	{
		OnClickCancel();
	}

	public void OnTouchHelpButton()
	{
		HelpManager.InitDescTab(TypeHELP.HELP.enchant);
	}
}
