/*
 * Shows one chapter's map screen from the chapter and difficulty held in StageManager. Enabling
 * the page registers it as the static Instance, refreshes everything and starts the chapter's BGM.
 * RefreshAll starts an asset-bundle load of the map texture, activates the chapter object matching
 * the chapter number, passes the difficulty to that object's Chapter component, and fills in the
 * name, clear stars and achievement count. The difficulty menu is shown only while this page is
 * enabled.
 */
using UnityEngine;
using System.Collections;

public class ChapterMapPage : RevertiblePage
{
	public GameObject[] chapter;
	public UITexture mapTexture;
	public UILabel chapterName;
	public UILabel achievementLabel;
	public UIPopupList difficultyPopupList;
	public DifficultyMenu difficultyMenu;

	public UISprite[] clearStar = new UISprite[3];

	/// <summary>
	/// Set by ActiveSelectedChapter. SelectDifficulty does nothing while this is null, so
	/// ActiveSelectedChapter has to run first, as it does in RefreshAll.
	/// </summary>
	private GameObject selectedChapter;

	/// <summary>
	/// Bundle path last requested or loaded. LoadMapTexture compares against it so it does not load
	/// the same chapter's texture again.
	/// </summary>
	private string mapName = string.Empty;

	public static ChapterMapPage Instance;

	protected override void OnEnable()
	{
		base.OnEnable();

		Instance = this;

		RefreshAll();
		PlayChapterBGM();

		if (difficultyMenu != null)
		{
			difficultyMenu.gameObject.SetActive(true);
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
		// For chapter 2 this gives "ChapterMap_002" and the bundle
		// "ui/chaptermap/chaptermap_002.abd".
		string assetName = string.Format("ChapterMap_{0:D3}", StageManager.Chapter);
		string bundleName = string.Format("{0}/{1}/{2}.abd", "ui", "chaptermap", assetName.ToLower());

		if (mapName != bundleName)
		{
			// The name is stored before the load starts, so a second call made during the load
			// sees a match and does not start another load.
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

	private void OnDisable()
	{
		if (difficultyMenu != null)
		{
			difficultyMenu.gameObject.SetActive(false);
		}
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
			// Chapters count from 1 and the array from 0, so chapter 3 shows chapter[2] and hides
			// the rest. A chapter outside 1..Length hides every object and leaves selectedChapter
			// at its earlier value.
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
		
		StartCoroutine(LoadMapTexture());

		ActiveSelectedChapter();

		// SelectDifficulty also redraws the achievement label, so the label is drawn twice during
		// one refresh.
		SelectDifficulty(StageManager.Difficulty);
		difficultyMenu.SetToggle(StageManager.Difficulty);
		DisplayChapterInfo();
		DisplayClaerStar();
		DisplayAchievement();
	}

	private void DisplayChapterInfo()
	{
		string chapterNameString = ClientTableDataBaseDefine.Chapter.GetStringColumn(StageManager.Chapter, FieldChapter.FIELD.Name_Text_ID);
		chapterName.text = Localization.Get(chapterNameString);
	}

	private void DisplayClaerStar()
	{
		if (clearStar == null)
		{
			return;
		}

		for (int i = 0; i < clearStar.Length; i++)
		{
			// Star i stands for difficulty value i + 1, so star 0 marks a clear of difficulty 1.
			if (StageManager.IsClearChapterAndDifficulty(StageManager.Chapter, (StageDifficult)(i + 1)))
			{
				clearStar[i].spriteName = "Lobby_scenario_clear_star";
			}
			else
			{
				clearStar[i].spriteName = string.Empty;
			}
		}
	}

	private void DisplayAchievement()
	{
		int achiveCount = StageManager.GetAchiveCountInChapter((StageDifficult)StageManager.Difficulty, StageManager.Chapter);
		int stageCountInChapter = ClientTableDataBaseDefine.Chapter.GetIntColumn(StageManager.Chapter, FieldChapter.FIELD.StageCount);
		// Each stage counts for up to three achievements. A chapter with 8 stages shows "x / 24".
		int maxAchiveCount = stageCountInChapter * 3;
		
		achievementLabel.text = string.Format("{0} / {1}", achiveCount.ToString(), maxAchiveCount.ToString());
	}

	/// <summary>
	/// Only the selected chapter object receives the difficulty; StageManager.Difficulty is left
	/// unchanged.
	/// </summary>
	public void SelectDifficulty(StageDifficult _difficulty)
	{
		if (selectedChapter == null)
		{
			return;
		}

		Chapter _chapter = selectedChapter.GetComponent<Chapter>();
		if (_chapter != null)
		{
			_chapter.SelectDifficulty(_difficulty);
		}

		DisplayAchievement();
	}
}
