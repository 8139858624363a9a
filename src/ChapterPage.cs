/*
 * Drives the chapter screen for the chapter and difficulty held in StageManager. Awake creates one
 * stage node under each parent slot. On enable the page registers itself as Instance and loads a
 * shared current-location marker. RefreshAll then loads or reuses the chapter's background effect,
 * activates the matching chapter object, and fills in the name, achievement stars, stage nodes and
 * buttons for the other chapters. Chapter buttons, difficulty changes and clear events all write
 * to StageManager and then call RefreshAll. Shortly after enabling, a pending clear event can open
 * a popup that advances the chapter or the difficulty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChapterPage : RevertiblePage
{
	public GameObject loadingBackground;
	public GameObject[] chapter;
	public UITexture mapTexture;
	public Camera uiMapCamera;
	public GameObject uiMapLayer;
	public UILabel chapterName;
	public UILabel achievementLabel;
	public DifficultyMenu difficultyMenu;
	public UIGrid chapterButtonGrid;
	public GameObject stageNodePrefab;
	public GameObject[] stageNodeParent;
	public GameObject stageLinks;
	public GameObject heroIconPrefab;
	public UISprite[] heroSlotParent;
	public UISprite[] heroLockSprite;
	public string currentLocationEffectName;

	/// <summary>
	/// Loaded once and reused. DisplayStageNode moves it under the node of the current stage.
	/// </summary>
	private GameObject currentLocationEffect;
	private UISprite[] linkSprites;
	private GameObject selectedChapter;
	public static ChapterPage Instance;
	/// <summary>
	/// Bundle path of the map texture last requested or set. LoadMapTexture skips loading when the
	/// new path matches.
	/// </summary>
	private string mapName = string.Empty;
	private string backgroundEffectName = string.Empty;

	/// <summary>
	/// Set to 4 in OnEnable. DisplayChapterButton shows chapterCount - 1 buttons, one for each
	/// chapter except the current one.
	/// </summary>
	private int chapterCount;

	private const int heroCount = 2;

	private const string lockSpriteName = "Lobby_icon_lock_hero";
	private const string unlockSpriteName = "Lobby_icon_unlock";

	public UISprite[] clearStar = new UISprite[3];
	/// <summary>
	/// Node i stands for stage i + 1. Initialize fills one slot for each entry of stageNodeParent.
	/// </summary>
	private NewStageNode[] stageNode = new NewStageNode[10];
	private HeroSlot[] heroSlot = new HeroSlot[2];
	/// <summary>
	/// Chapter number shown on each visible chapter button, in button order. OnClickChapterButton
	/// indexes this list by the number in the button's name.
	/// </summary>
	private List<int> buttonChapterList = new List<int>();
	/// <summary>
	/// Background effect instances keyed by chapter. They are kept across chapter changes, so
	/// returning to a chapter turns its effect back on without loading it again.
	/// </summary>
	private Dictionary<int, GameObject> bgEffectList = new Dictionary<int, GameObject>();

	public HelpPopupManager HelpManager;

	protected override void Awake()
	{
		base.Awake();
		Initialize();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		Instance = this;
		uiMapCamera.gameObject.SetActive(true);
		LoadCurrentLocationEffect();

		chapterCount = 4;

		RefreshAll();

		if (difficultyMenu != null)
		{
			difficultyMenu.gameObject.SetActive(true);
			difficultyMenu.SetToggle(StageManager.Difficulty);
		}

		// CheckStageClear runs 0.8 s after the page is enabled.
		Invoke("CheckStageClear", 0.8f);

		StageManager.SetBattleType(ClientGameDefine.BattleType.Adventure);
	}

	private void Initialize()
	{
		linkSprites = stageLinks.GetComponentsInChildren<UISprite>();

		for (int i = 0; i < stageNodeParent.Length; i++)
		{
			// Each node is parented and reset to local zero position and unit scale, so it sits
			// exactly on its slot.
			GameObject stageNodeObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(
					stageNodePrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
			stageNodeObject.name = "StageNode_" + (i + 1).ToString();
			stageNodeObject.transform.parent = stageNodeParent[i].transform;
			stageNodeObject.transform.localPosition = Vector3.zero;
			stageNodeObject.transform.localScale = Vector3.one;
			stageNode[i] = stageNodeObject.GetComponentInChildren<NewStageNode>();
		}
	}

	public void SetMapTexture(Texture2D _mapTexture, string _mapName)
	{
		if (mapTexture != null)
		{
			mapTexture.mainTexture = _mapTexture;
		}

		mapName = _mapName;
	}

	public IEnumerator LoadMapTexture()
	{
		// For chapter 3 this gives "ChapterPage_003" and the bundle
		// "ui/chapterpage/chapterpage_003.abd".
		string assetName = string.Format("ChapterPage_{0:D3}", StageManager.Chapter);
		string bundleName = string.Format("{0}/{1}/{2}.abd", "ui", "chapterpage", assetName.ToLower());

		if (mapName != bundleName)
		{
			mapName = bundleName;
			yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, assetName, OnLoadCompleteMapTexture, SafeInstantiater.InstantiateType.UI, false, ABLoadingType.Lobby));
		}
	}

	private bool OnLoadCompleteMapTexture(Object obj, string abName)
	{
		Texture2D tex = obj as Texture2D;
		this.SetMapTexture(tex, abName);
		return true;
	}

	public IEnumerator LoadBackgroundEffect()
	{
		// For chapter 3 this gives "chapter_03_BG" and the bundle "effect/ui/chapter_03_bg.abd".
		string assetName = "chapter_" + string.Format("{0:D2}", StageManager.Chapter) + "_BG";
		string bundleName = string.Format("{0}/{1}.abd", "effect/ui", assetName.ToLower());

		// On the first visit to a chapter, the wait indicator and loadingBackground are shown. The
		// active loadingBackground also makes DisplayStageNode return early until the load
		// callback runs.
		if (!bgEffectList.ContainsKey(StageManager.Chapter))
		{
			Main.Instance.ShowWait();

			loadingBackground.SetActive(true);
			backgroundEffectName = bundleName;

			yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, assetName, OnLoadCompleteBGEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
		}
		else
		{
			// If the effect is already loaded, it is switched on at once and the nodes are
			// redrawn.
			SetBGEffect(StageManager.Chapter);
			DisplayStageNode();
		}
	}

	private bool OnLoadCompleteBGEffect(Object obj, string abName)
	{
		Main.Instance.HideWait();

		GameObject go = obj as GameObject;
		go.transform.parent = uiMapLayer.transform;

		// The chapter number is recovered from abName. For "effect/ui/chapter_03_bg.abd", removing
		// everything through the first "_" leaves "03_bg.abd". Cutting at the next "_" leaves
		// "03", which parses as 3. Bundle names have to keep the number between their first two
		// underscores.
		int pos = abName.IndexOf("_");
		abName = abName.Remove(0, pos + 1);
		pos = abName.IndexOf("_");
		abName = abName.Remove(pos);

		int chapter = int.Parse(abName);
		if (!bgEffectList.ContainsKey(chapter))
		{
			// The effect is stored under the chapter named in its bundle.
			bgEffectList.Add(chapter, go);
		}
		// This activates the effect for the current chapter, not the one just loaded. If the
		// chapter changed during the load, the new effect stays hidden.
		SetBGEffect(StageManager.Chapter);
		
		DisplayStageNode();

		return true;
	}

	/// <summary>
	/// Turns on only the entry whose key equals _chapter and turns every other entry off. It then
	/// hides loadingBackground, which lets DisplayStageNode run again.
	/// </summary>
	private void SetBGEffect(int _chapter)
	{
		foreach (KeyValuePair<int, GameObject> bg in bgEffectList)
		{
			if (bg.Key == _chapter)
			{
				bg.Value.SetActive(true);
			}
			else
			{
				bg.Value.SetActive(false);
			}
		}

		loadingBackground.SetActive(false);
	}

	private void OnDisable()
	{
		uiMapCamera.gameObject.SetActive(false);

		if (difficultyMenu != null)
		{
			difficultyMenu.gameObject.SetActive(false);
		}

		// With 0 as the chapter, every effect stored under a key other than 0 is hidden.
		SetBGEffect(0);
		backgroundEffectName = string.Empty;
	}

	public void PlayChapterBGM()
	{
		string bgmName = ClientTableDataBaseDefine.Chapter.GetStringColumn(StageManager.Chapter, FieldChapter.FIELD.Bg_ID);
		SoundManager.Instance.PlayBGM(bgmName, true);
	}

	public void ActiveSelectedChapter()
	{
		for (int i = 0; i < chapter.Length; i++)
		{
			if (StageManager.Chapter == i + 1)
			{
				chapter[i].SetActive(true);
				selectedChapter = chapter[i];
			}
			else
			{
				chapter[i].SetActive(false);
			}
		}
	}

	override public void RefreshAll()
	{
		base.RefreshAll();

		// The background load starts first. If it is still pending, DisplayStageNode below returns
		// early and is called again from the load callback.
		StartCoroutine(LoadBackgroundEffect());

		ActiveSelectedChapter();

		DisplayChapterInfo();
		DisplayAchievement();
		DisplayStageNode();
		DisplayChapterButton();
	}

	private void DisplayChapterInfo()
	{
		string chapterNameString = ClientTableDataBaseDefine.Chapter.GetStringColumn(StageManager.Chapter, FieldChapter.FIELD.Name_Text_ID);
		chapterName.text = Localization.Get(chapterNameString);
	}
	
	private void DisplayAchievement()
	{
		if (clearStar == null)
		{
			return;
		}

		int achiveCount = StageManager.GetClearStageAchiveCountInChapter(StageManager.Chapter, (StageDifficult)StageManager.Difficulty);
		int stageCountInChapter = ClientTableDataBaseDefine.Chapter.GetIntColumn(StageManager.Chapter, FieldChapter.FIELD.StageCount);
		// For a chapter with 10 stages the maximum is 30. 9 achievements give 30%, 0 stars; 12
		// give 40%, 1 star; 20 give about 66.7%, 2 stars; 30 give 3 stars. A maximum of 0 makes
		// percent NaN or infinity, which gives 0 stars.
		int maxAchiveCount = stageCountInChapter * 3;
		float percent = (achiveCount / (float)maxAchiveCount) * 100.0f;

		int star = 0;
		if (percent >= 33f && percent < 66f)
		{
			star = 1;
		}
		else if (percent >= 66f && percent < 100f)
		{
			star = 2;
		}
		else if (percent == 100f)
		{
			star = 3;
		}		

		for (int i = 0; i < clearStar.Length; i++)
		{
			// Stars are filled from the left. With star = 2 the sprites are clear, clear, empty.
			if (star > i)
			{
				clearStar[i].spriteName = "Lobby_scenario_clear_star";
			}
			else
			{
				clearStar[i].spriteName = "Lobby_scenario_star";
			}
		}

		achievementLabel.text = string.Format("{0} / {1}", achiveCount.ToString(), maxAchiveCount.ToString());
	}

	private void DisplayStageNode()
	{
		// An active loadingBackground means the background effect is still loading. The nodes are
		// drawn later from the load callback.
		if (loadingBackground.activeSelf)
		{
			return;
		}

		// The marker is hidden first, so it stays hidden when no node is the current stage.
		if (currentLocationEffect != null)
		{
			currentLocationEffect.SetActive(false);
		}

		for (int i = 0; i < stageNode.Length; i++)
		{
			stageNode[i].Set(i + 1, StageManager.Chapter);

			if (currentLocationEffect == null)
			{
				continue;
			}

			// If several nodes report being the current stage, the marker ends up under the last
			// of them.
			if (stageNode[i].IsCurrentStage() == true)
			{
				currentLocationEffect.SetActive(true);
				currentLocationEffect.transform.parent = stageNode[i].transform;
				currentLocationEffect.transform.localPosition = Vector3.zero;
				currentLocationEffect.transform.localScale = Vector3.one;
			}
		}
	}

	private void LoadCurrentLocationEffect()
	{
		// The marker is loaded only once per page instance.
		if (currentLocationEffect != null)
		{
			return;
		}

		StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", currentLocationEffectName, OnLoadCompleteCurrentLocationEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
	}

	private bool OnLoadCompleteCurrentLocationEffect(Object obj, string abName)
	{
		// A null asset unloads the bundle and leaves the marker null. DisplayStageNode then skips
		// placing it, and the next OnEnable tries the load again.
		if (obj == null)
		{
			AssetBundleManager.UnloadAssetBundle(abName, false);
			return false;
		}

		GameObject go = obj as GameObject;
		currentLocationEffect = go;
		currentLocationEffect.layer = LayerMask.NameToLayer("UI_Page");
		currentLocationEffect.SetActive(false);

		return true;
	}

	private void DisplayHero()
	{
		for (int i = 0; i < heroSlot.Length; i++)
		{
			heroSlotParent[i].gameObject.SetActive(false);
		}

		List<int> unlockHeroList = new List<int>();
		ClientTableDataBaseDefine.Stage.GetUnlockHeroList(StageManager.Chapter, StageManager.Difficulty, ref unlockHeroList);

		for (int i = 0; i < heroSlot.Length; i++)
		{
			if (i >= unlockHeroList.Count)
			{
				break;
			}

			bool isAcquiredHero = ISingletonDontDestroy<AcquiredUnitList>.Instance.IsAcquiredUnit(unlockHeroList[i]);
			if (isAcquiredHero)
			{
				heroSlot[i].Display(unlockHeroList[i]);
				heroLockSprite[i].gameObject.SetActive(false);
			}
			else
			{
				int stageUniqueID = ClientTableDataBaseDefine.Stage.GetStageUniqueIDByUnlockHeroID(unlockHeroList[i]);
				bool isCleared = false;
				if (StageManager.IsClearedStage(stageUniqueID, TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE._5))
				{
					isCleared = true;
				}

				if (isCleared)
				{
					heroSlot[i].Display(unlockHeroList[i]);
					heroLockSprite[i].spriteName = unlockSpriteName;
				}
				else
				{
					heroSlot[i].Display(unlockHeroList[i]);
					heroLockSprite[i].spriteName = lockSpriteName;
				}

				heroLockSprite[i].gameObject.SetActive(true);
			}

			heroSlot[i].SetLevel(0, 0, true);
			heroSlot[i].ShowStarRank(0);

			heroSlotParent[i].gameObject.SetActive(true);
		}
	}

	private void DisplayChapterButton()
	{
		buttonChapterList.Clear();

		List<Transform> buttonList = chapterButtonGrid.GetChildList();

		for (int i = 0; i < buttonList.Count; i++)
		{
			buttonList[i].gameObject.SetActive(false);
		}

		// With chapterCount 4 and current chapter 2, the buttons get chapters 4, 3 and 1 in that
		// order. Chapter 2 is skipped by the decrement below.
		int chapter = chapterCount;

		for (int i = 0; i < chapterCount - 1; i++)
		{
			if (chapter == StageManager.Chapter)
			{
				chapter--;
			}

			UISprite sprite = buttonList[i].GetComponentInChildren<UISprite>();
			if (sprite == null)
			{
				continue;
			}
			sprite.spriteName = "Lobby_icon_chapter" + chapter.ToString();

			UILabel label = buttonList[i].GetComponentInChildren<UILabel>();
			if (label == null)
			{
				continue;
			}
			label.text = ClientGameDefine.GetChapterString(chapter);

			buttonList[i].gameObject.SetActive(true);

			buttonChapterList.Add(chapter);
			chapter--;
		}
	}

	public void SelectDifficulty(StageDifficult _difficulty)
	{
		StageManager.Difficulty = _difficulty;
		difficultyMenu.SetToggle(StageManager.Difficulty);

		RefreshAll();
	}

	public void OnClickNextChapter()
	{
		int chapter = 0;
		// From the last chapter the page wraps to chapter 1 without the opened check. Any other
		// chapter moves forward only if the next chapter is opened.
		if (StageManager.Chapter == StageManager.ChapterCount)
		{
			chapter = 1;
		}
		else
		{
			if (StageManager.IsOpenedChapter(StageManager.Chapter + 1, TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE._1))
			{
				chapter = StageManager.Chapter + 1;
			}
			else
			{
				Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton,
					Localization.Get("Notice"),
					Localization.Get("msg_NotEnterableYet"));
				return;
			}
		}

		// The difficulty comes from the target chapter, and both values are stored before the menu
		// toggle and refresh read them.
		StageManager.Difficulty = StageManager.GetPlayableHighDifficulty(chapter);
		StageManager.Chapter = chapter;
		difficultyMenu.SetToggle(StageManager.Difficulty);
		RefreshAll();
	}

	public void OnClickPrevChapter()
	{
		int chapter = 0;
		if (StageManager.Chapter == 1)
		{
			// From chapter 1 the page jumps to the last cleared chapter. It stays put when that is
			// chapter 1 or 0.
			chapter = StageManager.GetLastClearedChapter(StageManager.Difficulty);
		}
		else
		{
			chapter = StageManager.Chapter - 1;
		}

		if (StageManager.Chapter == chapter || chapter == 0)
		{
			return;
		}

		StageManager.Difficulty = StageManager.GetPlayableHighDifficulty(chapter);
		StageManager.Chapter = chapter;
		difficultyMenu.SetToggle(StageManager.Difficulty);
		RefreshAll();
	}

	private void OnClickHeroIcon(GameObject _gameObject)
	{
		if (_gameObject == null)
		{
			return;
		}

		HeroSlot _heroSlot = _gameObject.GetComponent<HeroSlot>();
		if (_heroSlot == null)
		{
			return;
		}
	}

	public void OnClickChapterButton(GameObject _button)
	{
		// Button names have the form "ChapterButton_N", and N indexes buttonChapterList. With the
		// list [4, 3, 1], "ChapterButton_2" selects chapter 1. A name without a number after the
		// prefix makes int.Parse throw.
		int chapter = int.Parse(_button.name.Remove(0, "ChapterButton_".Length));

		// An index beyond the buttons filled in the last refresh is ignored.
		if (chapter >= buttonChapterList.Count)
		{
			return;
		}

		int selectedChapter = buttonChapterList[chapter];

		if (StageManager.IsOpenedChapter(selectedChapter, TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE._1) == false)
		{
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton,
				Localization.Get("Notice"),
				Localization.Get("msg_NotEnterableYet"));

			return;
		}

		StageManager.Difficulty = StageManager.GetPlayableHighDifficulty(selectedChapter);
		StageManager.Chapter = selectedChapter;
		difficultyMenu.SetToggle(StageManager.Difficulty);

		RefreshAll();
	}

	void CheckStageClear()
	{
		ClearEvent clearEvent = StageManager.GetClearEvent();
		OpenClearEventPopup(clearEvent);
	}

	private void OpenClearEventPopup(ClearEvent _clearEvent)
	{
		// Only events that are still reserved are handled.
		if (_clearEvent == null || _clearEvent.isReserve == false)
		{
			return;
		}

		// A NextDifficulty event is applied straight away. NextChapter and Both events wait until
		// the player confirms the notice.
		if (_clearEvent.eventType == ClearEventType.NextDifficulty)
		{
			OpenNextDifficultyPopup();
			return;
		}
		else if (_clearEvent.eventType == ClearEventType.NextChapter || _clearEvent.eventType == ClearEventType.Both)
		{
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton,
				Localization.Get("Notice"),
				Localization.Get("msg_OpenNextChapter"),
				OnConfirmOpenNextChapterPopup);
		}
	}

	private void OnConfirmOpenNextChapterPopup()
	{
		// The event is read again at confirm time, so the branch follows its current type. A Both
		// event takes the NextChapter branch.
		ClearEvent _clearEvent = StageManager.GetClearEvent();
		if (_clearEvent == null || _clearEvent.isReserve == false)
		{
			return;
		}

		if (_clearEvent.eventType == ClearEventType.NextDifficulty)
		{
			// OpenNextDifficultyPopup resets the event itself, so it is not reset here.
			Invoke("OpenNextDifficultyPopup", 0.5f);
		}
		else
		{
			NextChapter();
			_clearEvent.Reset();
		}
		
		return;
	}

	private void NextChapter()
	{
		int nextChapter = StageManager.Chapter + 1;
		// The chapter advances only if the chapter table has the next chapter, and difficulty then
		// restarts at Normal.
		if (ClientTableDataBaseDefine.Chapter.Check(nextChapter) == true)
		{
			StageManager.Chapter = nextChapter;
			StageManager.Difficulty = StageDifficult.Normal;
			RefreshAll();
		}
	}

	private void OpenNextDifficultyPopup()
	{
		ClearEvent _clearEvent = StageManager.GetClearEvent();
		if (_clearEvent == null)
		{
			return;
		}

		string difficultyString = string.Empty;
		if (_clearEvent.difficulty == StageDifficult.Elite)
		{
			difficultyString = Localization.Get("Elite Mode");
		}
		else if (_clearEvent.difficulty == StageDifficult.Myth)
		{
			difficultyString = Localization.Get("Myth Mode");
		}

		string chapterString = ClientGameDefine.GetChapterString(StageManager.Chapter);
		string textMsg = string.Format(Localization.Get("msg_OpenNextDifficulty"), chapterString, difficultyString);

		// A Both event moves to the next chapter. In both branches the event is reset afterwards,
		// so it does not fire again.
		if (_clearEvent.eventType == ClearEventType.NextDifficulty)
		{
			NextDifficulty(_clearEvent);
		}
		else
		{
			NextChapter();
		}

		_clearEvent.Reset();
	}

	private void NextDifficulty(ClearEvent _clearEvent)
	{
		if (_clearEvent == null)
		{
			return;
		}		

		// Any difficulty other than Elite or Myth leaves the state unchanged.
		if (_clearEvent.difficulty == StageDifficult.Elite)
		{
			SelectDifficulty(StageDifficult.Elite);
		}
		else if (_clearEvent.difficulty == StageDifficult.Myth)
		{
			SelectDifficulty(StageDifficult.Myth);
		}
	}

	public void OnTouchHelpButton()
	{
		HelpManager.InitDescTab(TypeHELP.HELP.CAMP_HELP);
	}
}
