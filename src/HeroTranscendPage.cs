/*
 * A page where the player picks a target hero and then one material hero, pays gold, and
 * transcends the target. The scroll list in handler_ routes every click to OnClickHeroSlot, and
 * isSelectSlot decides which phase the click belongs to. The first click sets heroUniqueKey and
 * narrows the list to heroes of the same group; the second sets materialUniqueKey and shows the
 * cost. ClickTranscendButton opens a confirm popup that calls SendHeroTranscendReq, and the
 * effect's end callback shows the result and resets the page through OnClickCancel. A value of -1
 * in either key means nothing is chosen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroTranscendPage : RevertiblePage
{
	private HeroSlot heroSelectSlot_;

	/// <summary>
	/// Gold cost of the next transcendence, recomputed by SetCostLabel; it stays 0 while no
	/// material is chosen, and 0 also disables the transcend button.
	/// </summary>
	private int needCost_;

	/// <summary>
	/// Server stat of the target hero, fetched again in RefreshContents; it may be null, which
	/// RefreshInfo handles.
	/// </summary>
	private ServerStat stat;

	private float addPreExp;

	private int addAfterExp;

	private int addExpLevel;

	private float addExpAfterPer;

	private int totalExp;

	private bool coroutineing;

	private HeroSlot _selectHeroSlot;

	public HeroScrollHandler handler_;

	public UITexture blurTexture_;

	public GameObject heroPrefab_;

	public Transform heroSelectSlotPos_;

	public Transform materialSlotPos_;

	private Transform materialSlot_;

	private Transform emptySlot_;

	/// <summary>
	/// The target's maxLevel captured before the request, so the result popup can show the before
	/// and after values.
	/// </summary>
	private int saveHeroPreLevel;

	private long saveHeroUKEY = -1L;

	private long heroUniqueKey = -1L;

	private long materialUniqueKey = -1L;

	public UILabel heroNameLabel;

	public UILabel heroClassNameLabel;

	public UILabel heroTranscendLabel;

	public UILabel heroTranscendAddLabel;

	public UILabel materialCost;

	public UIButton buttonLevelUp;

	/// <summary>
	/// False while the player chooses the target; true once a target is set, so that later list
	/// clicks choose the material.
	/// </summary>
	private bool isSelectSlot;

	public HeroReinfocePopup _heroTranscendPopup;

	public HeroTranscendResultPopup _heroTranscendResultPopup;

	public GameObject MaxTranscendComment;

	public GameObject NoSelectComment;

	public GameObject NoMaterialComment;

	public UI_EnchantEffect enchantEffect;

	public HeroListSort sortButton;

	public HelpPopupManager HelpManager;

	/// <summary>
	/// The stat must be fetched first, because RefreshInfo and SetCostLabel both read it.
	/// </summary>
	private void RefreshContents()
	{
		this.stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(this.heroUniqueKey);
		this.RefreshInfo(this.stat);
		this.SetCostLabel();
	}

	/// <summary>
	/// Creates the target slot only once, under heroSelectSlotPos_, hidden until a hero is shown;
	/// clicking it runs OnClickCancel and resets the page.
	/// </summary>
	private void RefreshHeroSlot()
	{
		if (this.heroSelectSlot_ == null)
		{
			GameObject heroIcon = ClientGameDefine.CreateDynamicObject(this.heroPrefab_, this.heroSelectSlotPos_, SafeInstantiater.InstantiateType.None);
			this.heroSelectSlot_ = heroIcon.gameObject.GetComponent<HeroSlot>();
			IconScaleModifier scaleModifier = this.heroSelectSlotPos_.GetComponent<IconScaleModifier>();
			scaleModifier.CopyComponentToChild();
			this.heroSelectSlot_.gameObject.SetActive(false);
		}
		if (this.heroUniqueKey == -1L)
		{
			this.heroSelectSlot_.Initialize();
		}
		else
		{
			this.heroSelectSlot_.Display(this.heroUniqueKey, true);
		}
		UIButton selectSlotButton = this.heroSelectSlot_.GetComponent<UIButton>();
		if (selectSlotButton)
		{
			EventDelegate eventDelegate = new EventDelegate(this, "OnClickCancel");
			EventDelegate.Add(selectSlotButton.onClick, eventDelegate);
		}
	}

	private void RefreshInfo(ServerStat stat)
	{
		this.RefreshHeroSlot();
		if (stat == null)
		{
			this.SetInfoEmpty();
			return;
		}
		this.DisplayHeroInfo();
	}

	private void DisplayHeroInfo()
	{
		string stringColumn = ClientTableDataBaseDefine.Hero.GetStringColumn(this.stat.uniqueID, FieldHero.FIELD.Name, false);
		if (this.heroClassNameLabel)
		{
			ClientGameDefine.GetUnitTitle(this.stat.uniqueID, stringColumn, this.heroClassNameLabel);
		}
		if (this.heroNameLabel)
		{
			this.heroNameLabel.text = Localization.Get(stringColumn);
		}
		if (this.heroSelectSlot_)
		{
			this.heroSelectSlot_.gameObject.SetActive(true);
		}
	}

	private void SetInfoEmpty()
	{
		if (this.heroNameLabel)
		{
			this.heroNameLabel.text = string.Empty;
		}
		if (this.heroClassNameLabel)
		{
			this.heroClassNameLabel.text = string.Empty;
		}
		if (this.heroSelectSlot_)
		{
			this.heroSelectSlot_.gameObject.SetActive(false);
		}
	}

	private void SetCostLabel()
	{
		this.needCost_ = 0;
		if (this.materialUniqueKey != -1L)
		{
			// Looks up the cost row whose ContentsID matches the given value and whose Filter is
			// the next transcendence step; for example, transcendence 2 reads the row with Filter
			// 3.
			this.needCost_ = ClientTableDataBaseDefine.Hero_Contents_Cost.GetintTwoField(3, FieldHeroContentsCost.FIELD.ContentsID, (int)(this.stat.transcendence + 1), FieldHeroContentsCost.FIELD.Filter, FieldHeroContentsCost.FIELD.Cost);
		}
		if (this.materialCost)
		{
			// "n0" adds group separators and drops decimals, so 12500 shows as 12,500 under an
			// English culture.
			this.materialCost.text = string.Format("{0:n0}", this.needCost_);
		}
		if (this.buttonLevelUp)
		{
			this.buttonLevelUp.isEnabled = (this.needCost_ > 0);
		}
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
		this.OnClickCancel();
	}

	/// <summary>
	/// Routes list clicks to OnClickHeroSlot and builds the hidden material slot once.
	/// </summary>
	private void Start()
	{
		this.handler_.SetCallFunc(new BaseScroll.CallBackFunc(this.OnClickHeroSlot));
		this.CreateSellSlot();
	}

	/// <summary>
	/// Each time the page is shown, the selection is cleared and the list is re-sorted by the
	/// max-level filter.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		this.Init();
		this.sortButton.OnSoringReSet(AcquiredUnitList.Condition.MAXLEVEL_MAXSTAR_NOTEXP_NOTSKILL, false);
		this.handler_.Init();
	}

	public void OnDisable()
	{
	}

	/// <summary>
	/// The keys are cleared before RefreshContents, so the refresh sees no hero and empties the
	/// labels; the hint shown afterwards is the "no selection" one.
	/// </summary>
	public void Init()
	{
		this.heroUniqueKey = -1L;
		this.materialUniqueKey = -1L;
		this.handler_.UnRegisterAll();
		this.RefreshContents();
		this.isSelectSlot = false;
		this.ClearAllSlot();
		this.SetCostLabel();
		this.SetVisibleComment(false, true, false);
		if (this.heroTranscendLabel)
		{
			this.heroTranscendLabel.text = string.Empty;
		}
		if (this.heroTranscendAddLabel)
		{
			this.heroTranscendAddLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Besides clearing the selection, this restores the full sorted list, undoing the same-group
	/// filter applied in OnClickHeroSlotOk.
	/// </summary>
	public void OnClickCancel()
	{
		this.Init();
		this.SortListReSet();
	}

	private void SortListReSet()
	{
		ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.MAXLEVEL_MAXSTAR_NOTEXP_NOTSKILL, 0, -1);
		this.sortButton.OnSortingByCurrent();
	}

	/// <summary>
	/// Builds the material display slot, which stays hidden until a material is picked; clicking it
	/// calls OnClickMaterialCancel with this slot's object.
	/// </summary>
	public void CreateSellSlot()
	{
		GameObject gameObject = ClientGameDefine.CreateDynamicObject(this.heroPrefab_, this.materialSlotPos_.transform, SafeInstantiater.InstantiateType.None);
		this.AddClickEvent(gameObject, "OnClickMaterialCancel");
		this.materialSlot_ = gameObject.transform;
		IconScaleModifier component = this.materialSlotPos_.gameObject.GetComponent<IconScaleModifier>();
		if (component)
		{
			component.UpdateScale();
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The object is stored as the delegate's first parameter, so the callback receives the slot
	/// that was clicked.
	/// </summary>
	public void AddClickEvent(GameObject obj, string callFunc)
	{
		HeroSlot component = obj.GetComponent<HeroSlot>();
		EventDelegate eventDelegate = new EventDelegate(this, callFunc);
		eventDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(obj, typeof(GameObject));
		EventDelegate.Add(component.GetComponent<UIButton>().onClick, eventDelegate);
	}

	/// <summary>
	/// Unchecks the slot's hero in the list by its key, then clears the material and resets the
	/// cost to 0.
	/// </summary>
	public void OnClickMaterialCancel(GameObject selectSlot)
	{
		HeroSlot component = selectSlot.GetComponent<HeroSlot>();
		this.handler_.UnRegister(component.uniqueKey);
		this.ClearAllSlot();
	}

	public override void OnOpenPage(Texture blurTexture)
	{
		this.blurTexture_.mainTexture = blurTexture;
		this.RefreshContents();
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// In the material phase, the player's representative hero is refused with a notice and is not
	/// selected.
	/// </summary>
	public void OnClickHeroSlot(GameObject obj, bool enable = false)
	{
		this._selectHeroSlot = obj.GetComponent<HeroSlot>();
		if (this.isSelectSlot)
		{
			if (this._selectHeroSlot.uniqueKey == AccountDataManager.RepresentHeroUniqueKey)
			{
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_cant_use_material_leaderhero"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
				return;
			}
		}
		this.SelectHeroCheck();
	}

	private void SelectHeroCheck()
	{
		this.OnClickHeroSlotOk(this._selectHeroSlot);
	}

	/// <summary>
	/// Clicking the current target again does nothing. In the first phase the target is fixed, and
	/// the list is rebuilt to max-star heroes sharing the target's Group column. The target itself
	/// is removed from that list so it can't be its own material.
	/// </summary>
	public void OnClickHeroSlotOk(HeroSlot obj)
	{
		if (this._selectHeroSlot == null)
		{
			return;
		}
		if (this._selectHeroSlot.uniqueKey == this.heroUniqueKey)
		{
			return;
		}
		if (!this.isSelectSlot)
		{
			this.heroUniqueKey = this._selectHeroSlot.uniqueKey;
			this.handler_.UnRegisterAll();
			this.RefreshContents();
			int heroGroup = ClientTableDataBaseDefine.Hero.GetintColumn(this.stat.uniqueID, FieldHero.FIELD.Group);
			ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.MAXSTAR_SAMEGROUP, heroGroup, -1);
			this.handler_.RemoveItem(this._selectHeroSlot.uniqueKey);
			this.isSelectSlot = true;
			int transcendence = (int)this.stat.transcendence;
			if (this.heroTranscendLabel)
			{
				this.heroTranscendLabel.text = this.stat.level.ToString();
			}
			if (this.heroTranscendAddLabel)
			{
				this.heroTranscendAddLabel.text = "+2";
			}
			// At transcendence 5 or higher the "max" hint is shown; below that the page asks for a
			// material.
			if (this.stat.transcendence >= 5u)
			{
				this.SetVisibleComment(true, false, false);
			}
			else
			{
				this.SetVisibleComment(false, false, true);
			}
		}
		else
		{
			// Clicking an already checked hero undoes the material choice.
			if (this._selectHeroSlot.IsChecked)
			{
				this._selectHeroSlot.SetChecked(false, HeroCheckType.Default);
				this.OnClickMaterialCancel(this._selectHeroSlot.gameObject);
				return;
			}
			// Only one material is allowed, so a second pick while the material slot is visible is
			// refused.
			if (this.materialSlot_.gameObject.activeSelf)
			{
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NotSelectItem"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
			}
			else
			{
				// The list slot is checked, the key is recorded and the hero is shown in the
				// material slot; SetCostLabel then finds a cost because the key is set.
				this.handler_.RegisterSlot(this._selectHeroSlot.gameObject, -1, HeroCheckType.Default);
				this.materialUniqueKey = this._selectHeroSlot.uniqueKey;
				HeroSlot component = this.materialSlot_.gameObject.GetComponent<HeroSlot>();
				this.materialSlot_.gameObject.SetActive(true);
				component.Display(this._selectHeroSlot.uniqueKey);
				this.SetCostLabel();
				this.SetVisibleComment(false, false, false);
			}
		}
	}

	/// <summary>
	/// Hides and resets the material slot and clears its key, which sets the cost back to 0.
	/// </summary>
	private void ClearAllSlot()
	{
		if (this.materialSlot_)
		{
			this.materialSlot_.gameObject.SetActive(false);
			this.materialSlot_.GetComponent<HeroSlot>().Initialize();
		}
		this.materialUniqueKey = -1L;
		this.SetCostLabel();
	}

	/// <summary>
	/// Gold is checked before the material, and the popup is given SendHeroTranscendReq to run on
	/// confirm.
	/// </summary>
	public void ClickTranscendButton()
	{
		if (AccountDataManager.gold < this.needCost_)
		{
			ClientGameDefine.MsgNotify("MSG_GOLD_SHORTAGE", false);
			return;
		}
		if (this.materialUniqueKey == -1L)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NotSelectItem"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
			return;
		}
		if (this._heroTranscendPopup)
		{
			List<long> list = new List<long>();
			list.Add(this.materialUniqueKey);
			this._heroTranscendPopup.SetInfo(this.heroUniqueKey, list, this.needCost_, new Action(this.SendHeroTranscendReq));
		}
	}

	public void ShowEffect(ServerStat resultStat)
	{
		if (this.enchantEffect)
		{
			this.enchantEffect.EffectStart();
		}
	}

	/// <summary>
	/// The result popup gets the maxLevel saved before the request alongside the current one. The
	/// page is then reset.
	/// </summary>
	public void OnClickReinforceCharViewEnd()
	{
		if (this._heroTranscendResultPopup)
		{
			this._heroTranscendResultPopup.SetInfo(this.stat.uniqueKey, this.saveHeroPreLevel, this.stat.maxLevel, null);
		}
		this.enchantEffect.gameObject.SetActive(false);
		ResourceMenu.Instance.OnDisplay();
		this.OnClickCancel();
	}

	/// <summary>
	/// The key and maxLevel are saved before the stat can change, and touch is blocked while the
	/// effect runs. With clientOnly set, the result is simulated locally: the material is removed,
	/// transcendence is raised by 1, the stat is stored and the gold display is lowered by the
	/// cost. Otherwise the server request is sent with ShowEffect as its callback.
	/// </summary>
	public void SendHeroTranscendReq()
	{
		this.saveHeroUKEY = this.heroUniqueKey;
		this.saveHeroPreLevel = this.stat.maxLevel;
		ISingletonDontDestroy<Main>.Instance.SetTouchBlock(true);
		List<long> list = new List<long>();
		list.Add(this.materialUniqueKey);
		if (this.enchantEffect)
		{
			this.enchantEffect.SetData(this.saveHeroUKEY, list, new Action(this.OnClickReinforceCharViewEnd));
		}
		if (ClientGlobalDefine.clientOnly)
		{
			ISingletonDontDestroy<AcquiredUnitList>.Instance.RemoveHero(this.materialUniqueKey);
			this.stat.transcendence += 1;
			ISingletonDontDestroy<AcquiredUnitList>.Instance.SetHeroStat(this.stat.uniqueKey, this.stat);
			this.ShowEffect(this.stat);
			ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.COST_GOLD, AccountDataManager.gold - this.needCost_);
		}
		else
		{
			ISingletonDontDestroy<AcquiredUnitList>.Instance.SendHeroTranscendReq(this.stat, this.materialUniqueKey, new AcquiredUnitList.HeroTranscendReq(this.ShowEffect));
		}
	}

	/// <summary>
	/// Each of the three hint objects is toggled only if it is assigned.
	/// </summary>
	private void SetVisibleComment(bool maxTranscend = false, bool noSelect = true, bool noMaterial = false)
	{
		if (this.MaxTranscendComment)
		{
			this.MaxTranscendComment.gameObject.SetActive(maxTranscend);
		}
		if (this.NoSelectComment)
		{
			this.NoSelectComment.gameObject.SetActive(noSelect);
		}
		if (this.NoMaterialComment)
		{
			this.NoMaterialComment.gameObject.SetActive(noMaterial);
		}
	}

	public void OnTouchHelpButton()
	{
		this.HelpManager.InitDescTab(TypeHELP.HELP.UNIT_TRANSCENDENCE);
	}
}
