/*
 * Shows one hero at a time. The hero's display model is loaded from an asset bundle onto a spawn
 * point, and the page fills its name, star, level, experience and stat labels along with six
 * regular equipment slots, one main equipment slot and four skill slots. A hero is chosen in
 * OnEnable, from targetHeroUniqueKey_ or else the first sorted hero, or later through the bottom
 * hero list callback OnClickHeroSlot. OnLoadHeroModel records spawnedUniqueKey_ and spawnedHeroID_
 * before the asynchronous InstanceModel callback runs, so the refresh methods called right after
 * it already read the new hero. In the simple version the editing contents are hidden and stats
 * come from a ServerStat initialised from table data. The representative-hero and skill-enchant
 * requests store a callback and register a receive handler that invokes it, and in client-only
 * mode they call the callback directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroSettingPage : RevertiblePage
{
	/// <summary>
	/// Callback that receives the representative hero key reported back by the server, or the
	/// requested key on the client-only path.
	/// </summary>
	public delegate void ChangeRepresent(long heroUniqueKey);

    public EquipPopup itemOptionPopup_ = null;
    public SkillInfoPopup skillPopup_ = null;
    public RepresentHeroPopup representPopup_ = null;
	public GameObject characterDisplay_ = null;
	public GameObject modelSpawnPoint_ = null;
	/// <summary>
	/// Parents for the four skill slots, indexed 0 to 3 by RefreshSkillContents.
	/// </summary>
	public Transform[] skillPopupPos_ = new Transform[4];
	
	// 보유 능력	
	public UILabel heroName_ = null;
	public UISprite heroClassBack_ = null;
	public UILabel heroTitle_ = null;
	public UIGrid heroStarEmptyRank_ = null;
	public UIGrid heroStarRank_ = null;
	public UILabel heroLV_ = null;
	public UILabel heroMLV_ = null;
	public UILabel heroEXP_ = null;
	/// <summary>
	/// Full gauge width read in Awake before anything resizes the gauge; DisplayHeroInfo scales
	/// this width by the experience percentage.
	/// </summary>
	private int expGaugeWidth_ = 0;
	public UISprite heroEXPGauge_ = null;
	public UILabel heroAttackPower_ = null;
	public UILabel heroMoveRange_ = null;
	public UILabel heroInRange_ = null;
	
	// 스킬 관련
	public UIGrid heroSkillGrid_ = null;	
	public GameObject skillPrefab_ = null;	
	public UIGrid equipItemGrids_ = null;
	public UIGrid mainItemGrids_ = null;
	public GameObject heroesCam_ = null;

	// 장비 관련	
	public GameObject mainEquipPrefab_ = null;
	public GameObject equipPrefab_ = null;
	
	// 히어로 관련 팝업 및 컨텐츠	
	public GameObject equipmentContents_ = null;
	public GameObject heroInfoPopupContents_ = null;
	public GameObject representPopupContents_ = null;
	public GameObject promotionContents_ = null;
	public GameObject skillEnchantContents_ = null;

	// 하단 보유 히어로 리스트
	public BottomHeroList _bottomHeroList = null;
	
	/// <summary>
	/// When true, enabling and disabling the page keep the spawned model and the loaded HeroDisplay
	/// bundles.
	/// </summary>
	private bool dontDisable_ = false;
	
	// 히어로 로딩 완료체크 
	private bool heroLoadComplete_ = true;

	/// <summary>
	/// A value of -1 means no hero is chosen; OnEnable replaces -1, or a key the account no longer
	/// owns, with the first sorted hero.
	/// </summary>
	public long targetHeroUniqueKey_ = -1;
	
	public bool DontDisable_
	{
		set { this.dontDisable_ = value; }
	}

	/// <summary>
	/// Table id of the hero whose model was last requested.
	/// </summary>
	public int _HeroUID
	{
		get { return spawnedHeroID_; }
	}

	public long _HeroUniqueKey
	{
		get { return spawnedUniqueKey_; }
	}

	/// <summary>
	/// The three slot arrays are created on the first refresh and reused afterwards, so their slot
	/// objects are instantiated only once.
	/// </summary>
	private MainEquipmentSlot[] mainEquipSlot_ = null;
	
	private EquipmentSlot[] equipSlots_ = null;
	
	private HeroSkillSlot[] skillSlots_ = null;
	
	private GameObject spawnedHero_ = null;
	/// <summary>
	/// A value of 0 means no hero is spawned; ClearSpawnedHero resets it so that loading the same
	/// hero again is not skipped.
	/// </summary>
	private long spawnedUniqueKey_ = 0;
	private int spawnedHeroID_ = 0;

	// 장비 정보 갱신
	public void RefreshItemContents()	
	{
		// Equipment contents are hidden in the simple version, so there is nothing to fill.
		if (simpleVersion_ == true)
		{
			return;
		}

		// equipmentUniqueKey holds the six regular slots at indices 0 to 5 and the main slot at
		// index 6.
		var accountHero = AcquiredUnitList.Instance.GetHeroServerStat(spawnedUniqueKey_);
		uint i = 0;
        int _start = 0;

        GameObject objectSlot;        
		// A single ItemInfo buffer is shared by every slot below; Copy overwrites it with each
		// slot's data right before Display.
		var equipItemInfo = new ItemDataManager.ItemInfo();
		if (mainEquipSlot_ == null)
		{
            // The main slot key sits after the six regular ones, so the single loop pass with i =
            // 0 reads index 6.
            _start = 6;
            mainEquipSlot_ = new MainEquipmentSlot[1];
			for (i = 0; i < 1; i++)
			{
                var info = ItemDataManager.Instance.GetItemInfo(accountHero.equipmentUniqueKey[_start + i]);
				// An unknown or empty key yields a cleared ItemInfo, so the slot displays as empty
				// instead of failing.
				if (info == null)
				{
					info = new ItemDataManager.ItemInfo();
					info.Clear();
				}

				equipItemInfo.Copy(info);

				objectSlot = ClientGameDefine.CreateDynamicObject(mainEquipPrefab_, mainItemGrids_.transform, SafeInstantiater.InstantiateType.None);

				mainEquipSlot_[i] = objectSlot.gameObject.GetComponent<MainEquipmentSlot>();
				mainEquipSlot_[i].Display(equipItemInfo);
                // The handler is bound by method name, so renaming OnClickEquipedMainItem would
                // break the binding; the slot's GameObject is passed so the handler can read its
                // component.
                EventDelegate e = new EventDelegate(this, "OnClickEquipedMainItem");
                e.parameters[0] = ClientUtilityDefine.MakeParameter(mainEquipSlot_[i].gameObject, typeof(GameObject));
                EventDelegate.Add(mainEquipSlot_[i].itemButton.onClick, e);
			}
		}
		else
		{
            MainEquipmentSlot equipMainItemSlot;
            // Later calls reuse the slot that the first call created under mainItemGrids_; its
            // first child is the main slot.
            List<Transform> childList = mainItemGrids_.GetChildList();            
			for (i = 0; i < 1; i++)
            {
                Transform t = childList[(int)i];

				if (t == null)
				{
					continue;
				}

				equipMainItemSlot = t.gameObject.GetComponent<MainEquipmentSlot>();
				if (equipMainItemSlot == null)
				{
					// A child without MainEquipmentSlot ends the whole method, so the six regular
					// slots are not refreshed either.
					return;
				}

                var info = ItemDataManager.Instance.GetItemInfo(accountHero.equipmentUniqueKey[6 + i]);
				if (info == null)
				{
					info = new ItemDataManager.ItemInfo();
					info.Clear();
				}

				equipItemInfo.Copy(info);
				equipMainItemSlot.Display(equipItemInfo);
			}
		}

		if (equipSlots_ == null)
		{
			equipSlots_ = new EquipmentSlot[6];
			for (i = 0; i < 6; i++)
			{
				var info = ItemDataManager.Instance.GetItemInfo(accountHero.equipmentUniqueKey[i]);
				if (info == null)
				{
					info = new ItemDataManager.ItemInfo();
					info.Clear();
				}

				equipItemInfo.Copy(info);
				objectSlot = ClientGameDefine.CreateDynamicObject(equipPrefab_, equipItemGrids_.transform, SafeInstantiater.InstantiateType.None);
				// Activating each instance makes it visible whatever the prefab's own active state
				// is.
				objectSlot.SetActive(true);
				
				equipSlots_[i] = objectSlot.gameObject.GetComponent<EquipmentSlot>();
				equipSlots_[i].Display(equipItemInfo);
                EventDelegate e = new EventDelegate(this, "OnClickEquipedItem");
                e.parameters[0] = ClientUtilityDefine.MakeParameter(equipSlots_[i].gameObject, typeof(GameObject));
                EventDelegate.Add(equipSlots_[i].itemButton.onClick, e);
			}

			// Lays out the six new children; this is only needed on creation, because the slot
			// count never changes afterwards.
			equipItemGrids_.Reposition();
		}
		else
		{
			for (i = 0; i < 6; i++)
			{
				var info = ItemDataManager.Instance.GetItemInfo(accountHero.equipmentUniqueKey[i]);
				if (info == null)
				{
					info = new ItemDataManager.ItemInfo();
					info.Clear();
				}

				equipItemInfo.Copy(info);
				equipSlots_[i].Display(equipItemInfo);
			}
		}
	}
	
	public void OnClickEquipedMainItem(GameObject obj)
	{
        MainEquipmentSlot slot = obj.GetComponent<MainEquipmentSlot>();
		if (slot == null)
		{
			return;
		}
		
		// The option popup opens only when the slot's uniqueID is found in the Equipment table, so
		// a slot whose id is not in the table does nothing.
		if (ClientTableDataBaseDefine.Equipment.Check(slot.uniqueID) == false)
		{
			return;
		}

        if (itemOptionPopup_)
        {
            itemOptionPopup_.OpenWindow(slot.info_, false);
        }		
	}
	
	public void OnClickEquipedItem(GameObject obj)
	{
		EquipmentSlot slot = obj.GetComponent<EquipmentSlot>();
		if (slot == null)
		{
			return;
		}

		if (ClientTableDataBaseDefine.Equipment.Check(slot.uniqueID) == false)
		{
			return;
		}

        if (itemOptionPopup_)
        {
            itemOptionPopup_.OpenWindow(slot.info_, false);
        }
	}

	public void OnClickHeroSkillSlot(GameObject obj)
	{
	}
	
	private void RefreshHeroStat()	
	{
		int attackPower = 0;
		int moveRange = 0;
		int inRange = 0;
		// The last argument is true for the full page and false for the simple version.
		ClientGameDefine.GetHeroRepresentStat(spawnedUniqueKey_, ref attackPower, ref moveRange, ref inRange, (bool)(simpleVersion_ == false));

		// n0 adds group separators and no decimals, for example 12345 becomes "12,345" under en-US
		// culture.
		heroAttackPower_.text = string.Format("{0:n0}", attackPower);
		heroMoveRange_.text = string.Format("{0:n0}", moveRange);
		heroInRange_.text = string.Format("{0:n0}", inRange);
	}
	
	private void ClearSpawnedHero()
	{
		// Does nothing when no model exists, which leaves spawnedUniqueKey_ as it is.
		if (spawnedHero_ != null)
		{
			Destroy(spawnedHero_);
			spawnedHero_ = null;
			spawnedUniqueKey_ = 0;
		}
	}

	/// <summary>
	/// Looks up the table id for the key, reads the bundle and model names, shows the wait overlay
	/// and starts the asynchronous load; the key and id are stored at once, before InstanceModel
	/// runs.
	/// </summary>
	public void OnLoadHeroModel(long uniqueKey)
	{
		int uid = AcquiredUnitList.Instance.GetUnitUniqueID(uniqueKey);
		string bundleName = ClientTableDataBaseDefine.Hero.GetStringColumn(uid, FieldHero.FIELD.UnitPrefabPath, false);
		string modelName = ClientTableDataBaseDefine.Hero.GetStringColumn(uid, FieldHero.FIELD.DisplayModel, false);

		// Reselecting the hero that is already spawned is ignored; key 0 always loads.
		if (spawnedUniqueKey_ == uniqueKey && uniqueKey != 0)
		{
			return;
		}
		
		Main.Instance.ShowWait();
		LoadUnitPrefab(bundleName, modelName);
		
		spawnedUniqueKey_ = uniqueKey;
		spawnedHeroID_ 	= uid;
	}
	
	private void LoadUnitPrefab(string bundleName, string displayModel)
	{
        // InstanceModel is passed as the completion callback; the HeroDisplay loading type is the
        // same bundle list that OnEnable and OnDisable unload.
        StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(bundleName, displayModel, InstanceModel, SafeInstantiater.InstantiateType.Hero, true, ABLoadingType.HeroDisplay));
	}
	
	/// <summary>
	/// Load callback: removes the previous model, adopts the new object, positions the spawn point
	/// from the model's UnitDisplay offsets, starts idle animation, fills the info labels, plays
	/// the appear effect and refreshes stats; it returns true.
	/// </summary>
	private bool InstanceModel(Object obj, string abName)
	{
        int children = modelSpawnPoint_.gameObject.transform.childCount;
		// Unity defers Destroy to the end of the frame, so childCount does not shrink during the
		// loop and every old child is visited.
		for (int i = 0; i < modelSpawnPoint_.gameObject.transform.childCount; i++)
		{
			Transform t = modelSpawnPoint_.gameObject.transform.GetChild(i);
			Destroy(t.gameObject);
		}

		spawnedHero_ = (GameObject)obj;
		display = spawnedHero_.GetComponent<UnitDisplay>();
		
		if(modelSpawnPoint_ != null)
		{
			var spin = modelSpawnPoint_.GetComponent<SpinWithMouse>();
			if (spin != null)
			{
				spin.target = spawnedHero_.transform;
                // Dragging the model with the mouse triggers HeroAnimationStart.
                spin.funAction = HeroAnimationStart;
			}
			// The spawn point's base local position and rotation are captured only once, so each
			// hero's offset applies to that base and not to the previous hero's offset.
			if (firstSetting == false)
			{
				firstSetting = true;
				_oldPosition = modelSpawnPoint_.transform.localPosition;
				_oldRotation = modelSpawnPoint_.transform.localRotation.eulerAngles;
				display.SetOldTransform(_oldPosition, _oldRotation, 0);
			}

			// Only x and y take the camera offset; for example a base of (0, 1, 5) with
			// camPosition_ (0.2, -0.5, 3) gives (0.2, 0.5, 5).
			modelSpawnPoint_.transform.localPosition = new Vector3(_oldPosition.x + display.camPosition_.x, _oldPosition.y + display.camPosition_.y, _oldPosition.z);
			modelSpawnPoint_.transform.eulerAngles = _oldRotation + display.camRotation_;
			spawnedHero_.transform.localScale = display.scale_;
		}

		if (display != null)
		{
			display.spawnPoint_ = modelSpawnPoint_;
            HeroAnimationActive();	
		}	

		DisplayHeroInfo();
		StartCoroutine(AppearHero());

		RefreshHeroStat();
		heroLoadComplete_ = true;
		return true;
	}

    public void HeroAnimationActive()
    {
        // The table's appear_animation_ID seeds the display's random animation choice, and then
        // social idle animation plays with idle enabled.
        int heroFlag = ClientTableDataBaseDefine.Hero.GetintColumn(spawnedHeroID_, FieldHero.FIELD.appear_animation_ID);
        display.InitRandom(heroFlag);
        display.EnableAniName = "idle";
        StartCoroutine(display.PlaySocialIdleAnimation(false, 10));  
    }

    public void HeroAnimationStart()
    {
        int heroFlag = ClientTableDataBaseDefine.Hero.GetintColumn(spawnedHeroID_, FieldHero.FIELD.appear_animation_ID);
        display.InitRandom(heroFlag);
        StartCoroutine(display.PlaySocialAnimation(false, 10));  

    }
    IEnumerator AppearHero() // 히어로 로딩 연습
    {
        // The appear effect component is added at once, but its camera, colour and bloom are set
        // and Init is called one frame later.
        MaterialAppear ma = spawnedHero_.AddComponent<MaterialAppear>();
        
        yield return null;
        ma.materialCamera = heroesCam_.GetComponent<Camera>();
        ma.IntersectionPlaneColor = ClientGameDefine.GetUnitAttributeColor(spawnedHeroID_);
        ma.BloomIntensity = ClientGameDefine.GetUnitAttributeFactor(spawnedHeroID_);
        ma.Init();

        yield break;
    }
	
	private void DisplayHeroInfo()
	{
		// Without a table row for the id, no label is updated.
		if (ClientTableDataBaseDefine.Hero.Check(spawnedHeroID_) == false)
		{
			return;
		}

		string name = ClientTableDataBaseDefine.Hero.GetStringColumn(spawnedHeroID_, FieldHero.FIELD.Name, false);

		ServerStat accountHero = null;
		// The simple version has no account data, so a ServerStat is initialised from the table id
		// instead.
		if (simpleVersion_ == true)
		{
			accountHero = new ServerStat();
			accountHero.Init(spawnedHeroID_);
		}
		else
		{
			accountHero = AcquiredUnitList.Instance.GetHeroServerStat(spawnedUniqueKey_);
		}		
		
		if (heroClassBack_) { ClientGameDefine.GetUnitAttributeSprite(spawnedHeroID_, heroClassBack_, "Lobby_attribute_large_0"); }
		if (heroTitle_) { ClientGameDefine.GetUnitTitle(spawnedHeroID_, name, heroTitle_); }
		if (heroName_) { heroName_.text = Localization.Get(name); }	
		
		// Star i is shown when i is less than maxStarRank; with six stars and maxStarRank 3, the
		// first three are on. An empty star list returns early and skips level and experience.
		if (heroStarEmptyRank_ != null)
		{
			List<Transform> childList = heroStarEmptyRank_.GetChildList();
			if (childList == null || childList.Count == 0)
			{
				return;
			}
			
			for (int i = 0; i < childList.Count; i++)
			{
				if (accountHero.maxStarRank > i)
				{
					childList[i].gameObject.SetActive(true);
				}
				else
				{
					childList[i].gameObject.SetActive(false);
				}
			}
		}		
		List<Transform> list = heroStarRank_.GetChildList();
		if (list == null || list.Count == 0)
		{
			return;
		}
		
		for (int i = 0; i < list.Count; i++)
		{
			// Filled stars follow the same rule as the empty ones but use starRank.
			if (accountHero.starRank > i)
			{
				list[i].gameObject.SetActive(true);
			}
			else
			{
				list[i].gameObject.SetActive(false);
			}
		}		

		if (heroLV_) { heroLV_.text = accountHero.level.ToString(); }
		if (heroMLV_) { heroMLV_.text = accountHero.maxLevel.ToString(); }
		
		if (heroEXP_ != null && heroEXPGauge_ != null)
		{
			// Required experience depends on both level and star rank.
			uint maxExp = ClientTableDataBaseDefine.HeroExp.GetMaxHeroExp(accountHero.level, accountHero.starRank);
			uint currExp = accountHero.experience;
			
			float percent = ClientUtilityDefine.GetPercentage(currExp, maxExp);
			// The percentage is capped at 100 so the gauge never exceeds its full width; if
			// GetPercentage returns 37.5, the label reads "37.5%" and a 200-wide gauge becomes 75.
			if (percent > 100)		percent = 100;

			heroEXP_.text = percent.ToString("F1") + "%";

			// The gauge is hidden at zero, since a zero-width sprite would still be drawn.
			if (percent <= 0.0f)
			{
				heroEXPGauge_.gameObject.SetActive(false);
			}
			else
			{
				heroEXPGauge_.gameObject.SetActive(true);
				heroEXPGauge_.width = (int)(expGaugeWidth_ * percent * 0.01f);
			}
		}
		
		ServerStat hero = AcquiredUnitList.Instance.GetHeroServerStat(spawnedHeroID_);
		if (hero == null)
		{
			return;
		}
	}
	
	/// <summary>
	/// Builds or updates the four skill slots under skillPopupPos_; the first call creates them and
	/// binds clicks to OnClickHeroSlot, and later calls only redisplay them for spawnedUniqueKey_.
	/// </summary>
	private void RefreshSkillContents()
	{
		int i = 0;
		GameObject objectSlot;
		
		ServerStat accountHero = null;
		if (simpleVersion_ == true)
		{
			accountHero = new ServerStat();
			accountHero.Init(spawnedHeroID_);
		}
		else
		{
			accountHero = AcquiredUnitList.Instance.GetHeroServerStat(spawnedHeroID_);
		}

		if (skillSlots_ == null)
		{
			skillSlots_ = new HeroSkillSlot[4];
			for (i = 0; i < 4; i++)
			{
				objectSlot = ClientGameDefine.CreateDynamicObject(skillPrefab_, skillPopupPos_[i], SafeInstantiater.InstantiateType.None);
					
				skillSlots_[i] = objectSlot.gameObject.GetComponent<HeroSkillSlot>();
				// Shows the skill at index i of the current hero's unique key.
				skillSlots_[i].Display(spawnedUniqueKey_, i, true, true);
				if (skillSlots_.Length > i)
				{
					skillSlots_[i].SetClickType(HeroSkillSlot.ClickType.OpenSimplePopup);
				}
                EventDelegate e = new EventDelegate(this, "OnClickHeroSkillSlot");
                e.parameters[0] = ClientUtilityDefine.MakeParameter(skillSlots_[i].gameObject, typeof(GameObject));
                EventDelegate.Add(skillSlots_[i].button_.onClick, e);
			}

			heroSkillGrid_.Reposition();
		}
		else
		{
			for (i = 0; i < 4; i++)
			{
				skillSlots_[i].Display(spawnedUniqueKey_, i, true, true);
				if (skillPopupPos_.Length > i)
				{
					skillSlots_[i].SetClickType(HeroSkillSlot.ClickType.OpenSimplePopup);
				}
			}
		}
	}

	/// <summary>
	/// Caches the gauge width before DisplayHeroInfo resizes it, and routes bottom-list slot clicks
	/// to OnClickHeroSlot.
	/// </summary>
	protected override void Awake()	
	{
        base.Awake();
		if (heroEXPGauge_)
		{
			expGaugeWidth_ = heroEXPGauge_.width;
		}
        _bottomHeroList.SetClickSlotItemCallBack(new BottomHeroList.SlotItemClickCallBack(OnClickHeroSlot));
	}

    /// <summary>
    /// Resets the hero list sort to NONE and re-initialises the scroll list.
    /// </summary>
    public override void RefreshAll()
    {
        base.RefreshAll();
        sortButton.OnSoringReSet(AcquiredUnitList.Condition.NONE, false);
        heroScrollHandler.Init();
    }
	
	/// <summary>
	/// Unless dontDisable_ is set, the old model and bundles are cleared and a target hero is
	/// loaded and registered at slot 0; otherwise the kept target is registered without a slot. If
	/// AssetBundleManager is missing, the method returns before registration and before the skill
	/// refresh.
	/// </summary>
	protected override void OnEnable()
	{
        base.OnEnable();
        sortButton.OnSoringReSet(AcquiredUnitList.Condition.NONE, false);
        heroScrollHandler.Init();

        if (characterDisplay_)
        {
            characterDisplay_.SetActive(true);
        }
        int repUniqueKey = -1;
        
		if (dontDisable_ == false)
		{
            ClearSpawnedHero();

            if (AssetBundleManager.Instance == null)
            {
                return;
            }
            AssetBundleManager.Instance.UnloadAssetBundleList(ABLoadingType.HeroDisplay, false);

            // 대표 히어로
            if (targetHeroUniqueKey_ == -1 || AcquiredUnitList.Instance.IsAcquiredUnit(targetHeroUniqueKey_) == false)
            {			
                targetHeroUniqueKey_ = AcquiredUnitList.Instance.GetSortedFirstUnitUniqueKey();
            }
		
            OnLoadHeroModel(targetHeroUniqueKey_);
            // This local value only records which of the two registration calls below runs.
            repUniqueKey = 0;
        }

        if (repUniqueKey == 0)
        {
            _bottomHeroList._heroHandler.RegisterSlot(0, targetHeroUniqueKey_, HeroCheckType.Effect);
        }
        else
        {
            _bottomHeroList._heroHandler.Register(targetHeroUniqueKey_, HeroCheckType.Effect);
        }
		
		RefreshSkillContents();
	}
	
	/// <summary>
	/// Unregisters the list highlights and hides the character display; the model, bundles and
	/// simple flag are cleared only when dontDisable_ is false.
	/// </summary>
	private void OnDisable()	
	{
		// Returns before any cleanup when AtlasManager is gone.
		if (AtlasManager.Instance == null)
		{
			return;
		}

        _bottomHeroList._heroHandler.UnRegisterAll();

		if (characterDisplay_)
        {
            characterDisplay_.SetActive(false);
        }

        // 화면을 유지한 채 끌 때는 히어로를 지우면 안됨 
        if (dontDisable_ == true)		
		{
			return;
		}

        ClearSpawnedHero();        

        if (AssetBundleManager.Instance == null)
        {
            return;
        }
        AssetBundleManager.Instance.UnloadAssetBundleList(ABLoadingType.HeroDisplay, false);
        simpleVersion_ = false;
	}
	
	/// <summary>
	/// Opens the full version with no target, so OnEnable picks the first sorted hero.
	/// </summary>
	public void OnClickOpenPageByLobby(GameObject obj)
	{
        DontDisable_ = false;
        targetHeroUniqueKey_ = -1;
        ContentsVersion(true);
        base.OnClickOpenPage();
	}
	
	/// <summary>
	/// simpleVersion_ is set before SetActive because activation runs OnEnable synchronously, and
	/// the loading and skill refresh there read the flag.
	/// </summary>
	public void OnClickOpenPageSimple(int targetUID)	
	{
		targetHeroUniqueKey_ = targetUID;
        ContentsVersion(false);
		simpleVersion_ = true;
		this.gameObject.SetActive(true);
	}

    /// <summary>
    /// Shows or hides the five editing content roots together.
    /// </summary>
    private void ContentsVersion(bool defaultVersion = true)
    {
        equipmentContents_.SetActive(defaultVersion);
        heroInfoPopupContents_.SetActive(defaultVersion);
        representPopupContents_.SetActive(defaultVersion);
        promotionContents_.SetActive(defaultVersion);
        skillEnchantContents_.SetActive(defaultVersion);
    }
    #region - callback func -

    private ChangeRepresent changeHeroFunc_; // 대표 히어로 변경 
    private heroSkillEnchantCallFunc skillEnchantCallFunc_; // 스킬 강화
    public delegate void heroSkillEnchantCallFunc(int heroUID, int skillLevel, int skillSlotNumber);


    // 히어로 슬롯 선택 ( 히어로 선택 화면에서 )
    public void OnClickHeroSlot(long uniqueKey, HeroSlot slot)
    {
        if (uniqueKey == spawnedUniqueKey_)
        {
            return;
        }
        _bottomHeroList._heroHandler.UnRegisterAll();
        _bottomHeroList._heroHandler.Register(uniqueKey, HeroCheckType.Effect);
        OnLoadHeroModel(uniqueKey);

        RefreshItemContents();
        RefreshSkillContents();
    }

    /// <summary>
    /// Warns if the selected hero is already the representative, or if either the current
    /// representative or the selected hero has unit type MONSTER or NONE; otherwise it opens the
    /// popup with both keys.
    /// </summary>
    public void OnClickRepresentHeroButton() // 대표 히어로 셋팅
    {
        if (AccountDataManager.RepresentHeroUniqueKey == spawnedUniqueKey_) // 이미 대표 히어오 
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, 
                Localization.Get("Warning"), Localization.Get("MSG_HERO_USE_REPRESENT"), 
                null, null, null, null, ClientGameDefine.IconType.None, 0, "");
            return;
        }

        ServerStat accountHero = AcquiredUnitList.Instance.GetHeroServerStat(AccountDataManager.RepresentHeroUniqueKey);
        if (accountHero == null)
        {
            return;
        }
        TypeHEROTYPE.HERO_TYPE type = (TypeHEROTYPE.HERO_TYPE)ClientTableDataBaseDefine.Hero.GetintColumn(accountHero.uniqueID, FieldHero.FIELD.UnitType);
        if (type == TypeHEROTYPE.HERO_TYPE.MONSTER || type == TypeHEROTYPE.HERO_TYPE.NONE)
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, 
                Localization.Get("Warning"), Localization.Get("MSG_HERO_REPRESENT_ERROR"), 
                null, null, null, null, ClientGameDefine.IconType.None, 0, "");
            return;
        }

        accountHero = AcquiredUnitList.Instance.GetHeroServerStat(spawnedUniqueKey_);
        if (accountHero == null)
        {
            return;
        }
        type = (TypeHEROTYPE.HERO_TYPE)ClientTableDataBaseDefine.Hero.GetintColumn(accountHero.uniqueID, FieldHero.FIELD.UnitType);
        if (type == TypeHEROTYPE.HERO_TYPE.MONSTER || type == TypeHEROTYPE.HERO_TYPE.NONE)
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, 
                Localization.Get("Warning"), Localization.Get("MSG_HERO_REPRESENT_ERROR"), 
                null, null, null, null, ClientGameDefine.IconType.None, 0, "");
            return;
        }
        
        representPopup_.OnOpenPopup(AccountDataManager.RepresentHeroUniqueKey, spawnedUniqueKey_, this);
    }

    /// <summary>
    /// obj must carry the page component; the current hero is registered on that page before it
    /// opens behind a blur.
    /// </summary>
    public void OnClickItemPlusButton(GameObject obj) // 장비가 없는 경우 
    {
        EquipManagerPage popup = obj.GetComponent<EquipManagerPage>();
        if (popup != null)
        {
            popup.PreRegisteHero(spawnedUniqueKey_);
            StartCoroutine(OpenPageWithBlur(obj, "EquipManagerPage"));
        }
    }

    public void OnClickSkillPlusButton(GameObject obj) // 스킬이 없는 경우  
    {
        HeroSkillEnchantPage skillEnchantPopup = obj.GetComponent<HeroSkillEnchantPage>();
        if (skillEnchantPopup != null)
        {
            skillEnchantPopup.PreRegisteHero(spawnedUniqueKey_, spawnedHeroID_);
            StartCoroutine(OpenPageWithBlur(obj, "HeroSkillEnchantPage"));
        }
    }


	private UnitDisplay display;
	private bool firstSetting = false;
    private Vector3 _oldPosition = Vector3.zero;
    private Vector3 _oldRotation = Vector3.zero;

    private bool simpleVersion_ = false;

    // 히어로 정보 팝업 열기
    public void OnClickHeroDetailPage(GameObject obj)
    {
        LobbyPage.Instance.ShowHeroDetailPopup(spawnedUniqueKey_);
    }

    // 히어로 진급 팝업창 열기
    public void OnClickHeroPromotion(GameObject obj)
    {
        HeroEvolvePage popup = obj.GetComponent<HeroEvolvePage>();
        if (popup == null)
        {
            return;
        }
        popup.PreRegisteHero(spawnedUniqueKey_);
        StartCoroutine(OpenPageWithBlur(obj, "HeroEvolvePage"));
    }

    // 대표 히어로 변경
    public bool SendChangeRepresentativeHeroReq(long heroUniqueKey, ChangeRepresent func)
    {
        if (ClientGlobalDefine.clientOnly == true)
        {
            TestRecvChangeRepresentativeHero(heroUniqueKey, func);
            return true;
        }

        this.changeHeroFunc_ = func;
        Net.Instance.AddNetworkFunction((int)EPacketProtocols.PRS_SOCIAL_REP_CHANGE, RecvChangeRepresentativeHero);
        ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend((int)EPacketProtocols.PRS_SOCIAL_REP_CHANGE_REQ);

        packet.Add<long>(ref heroUniqueKey);

        Net.Instance.SendPacket(packet);
        Main.Instance.ShowWait();
        return true;
    }

    /// <summary>
    /// The wait overlay is hidden first, so it also closes on failure; fields are read in server
    /// order, a short result and then the long key.
    /// </summary>
    public bool RecvChangeRepresentativeHero(ClientNetwork.PacketRecv packet)
    {
        Main.Instance.HideWait();

        short result = 0;
        packet.parse<short>(ref result);
        // On failure the message shown is the flag's enum name.
        if (result != (byte)EN_MESSAGE_FLAG.FLAG.SUCCESS)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)result).ToString());
            return false;
        }
        long newRepHero = 0;
        packet.parse<long>(ref newRepHero);


        changeHeroFunc_(newRepHero);
        return true;
    }

    // 스킬 강화 api
    public bool SendSkillEnchantReq(ushort heroUID, ushort skillLevel, ushort skillSlotNumber, ushort itemSlotNumber, heroSkillEnchantCallFunc callFunc)
    {
        // The callback is stored before the client-only branch because TestRecvSkillEnchant
        // invokes the stored field.
        skillEnchantCallFunc_ = callFunc;
        if (ClientGlobalDefine.clientOnly == true)
        {
            // Simulates success by reporting the next level, so a requested level of 3 reaches the
            // callback as 4.
            TestRecvSkillEnchant(heroUID, (ushort)(skillLevel + 1), skillSlotNumber, itemSlotNumber);
            return true;
        }
        Net.Instance.AddNetworkFunction((int)EPacketProtocols.PRS_SKILL_ENCHANT, RecvSkillEnchant);
        ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend((int)EPacketProtocols.PRS_SKILL_ENCHANT_REQ);

        // Field order heroUID, skillLevel, skillSlotNumber, itemSlotNumber is the request layout.
        packet.Add<ushort>(ref heroUID);
        packet.Add<ushort>(ref skillLevel);
        packet.Add<ushort>(ref skillSlotNumber);
        packet.Add<ushort>(ref itemSlotNumber);

        Net.Instance.SendPacket(packet);
        Main.Instance.ShowWait();
        return true;
    }

    public bool RecvSkillEnchant(ClientNetwork.PacketRecv packet)
    {
        Main.Instance.HideWait();

        if (packet == null)
        {
            return false;
        }
        // The result is one signed byte; any value other than SUCCESS ends the handler after a
        // message.
        sbyte result = -1;
        packet.parse<sbyte>(ref result);

        if (result != (byte)_SM_REP_SKILL_ENCHANT.SM_REP_SKILL_ENCHANT.SUCCESS)
        {
            switch ((_SM_REP_SKILL_ENCHANT.SM_REP_SKILL_ENCHANT)result)
            {
                case _SM_REP_SKILL_ENCHANT.SM_REP_SKILL_ENCHANT.NOT_MONEY:
                    // Not enough gold and a missing item get localized keys; other codes show
                    // their enum name.
                    ClientGameDefine.MsgNotify("MSG_GOLD_SHORTAGE", true);
                    break;
                case _SM_REP_SKILL_ENCHANT.SM_REP_SKILL_ENCHANT.NOT_ITEM:
                        ClientGameDefine.MsgNotify("msg_NotEnoughMagarStone", true);
                    break;

                default:
                    ClientGameDefine.MsgNotify(((_SM_REP_SKILL_ENCHANT.SM_REP_SKILL_ENCHANT)result).ToString());
                    break;
            }
            return false;
        }

        ushort heroUID = 0;
        ushort skillLevel = 0;
        ushort skillSlotNumber = 0;

        // The three values are read in response order: hero id, new level, skill slot.
        packet.parse<ushort>(ref heroUID);
        packet.parse<ushort>(ref skillLevel);
        packet.parse<ushort>(ref skillSlotNumber);

        if (skillEnchantCallFunc_ != null)
        {
            skillEnchantCallFunc_(heroUID, skillLevel, skillSlotNumber);	
        }

        return true;
    }

    /// <summary>
    /// Delivers the requested key to func directly, with no network round trip.
    /// </summary>
    public bool TestRecvChangeRepresentativeHero(long heroUniqueKey, ChangeRepresent func)
    {
        func(heroUniqueKey);
        return true;
    }

    public bool TestRecvSkillEnchant(ushort heroUID, ushort skillLevel, ushort skillSlotNumber, ushort itemSlotNumber)
    {
        skillEnchantCallFunc_(heroUID, skillLevel, skillSlotNumber);
        return true;
    }
    #endregion

    /// <summary>
    /// Forwards the new representative to the bottom list so it can update its slots.
    /// </summary>
    public void DoChangeRepresentHero(long uniqueKey)
    {
        _bottomHeroList.DoChangeRepresentHero(uniqueKey);
    }

    #region - UI map value -
    /// <summary>
    /// Its sort is reset to NONE in both OnEnable and RefreshAll.
    /// </summary>
    public HeroListSort sortButton;

    public HeroScrollHandler heroScrollHandler;
    #endregion

}
