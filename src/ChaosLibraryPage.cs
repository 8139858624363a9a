/*
 * Shows the chaos library stage map: chapter tabs, locked-chapter bookmarks, and two pages of
 * stage nodes for the selected chapter. On each enable it reads the highest open chapter, selects
 * it, and draws tabs and bookmarks. It then either refreshes at once or, when a clear event is
 * pending, waits 0.8 seconds and lets CheckStageClear decide whether to play the next-chapter
 * effect first. Tab and page buttons only change selectChapter or chapterPage and redraw through
 * RefreshAll, which hands stages to the nodes along with the shared stage info popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ChaosLibraryPage : RevertiblePage
{
	public ChaosLibraryStageNode[]	stageNode;

	public UIToggleEX[]				chapterTabButton;
	public GameObject[]				lockedChapterBookmark;
	public UILabel					chapterLabel;
	public UILabel					leftTimeLabel;

	public GameObject				prevButton;
	public GameObject				nextButton;

	// effect
	public string					nextChapterOpenEffectName;
	private GameObject				nextChapterOpenEffect;
	public AudioClip				nextChapterOpenEffectSound;
	public Transform				nextChapterOpenEffectPivot;

	// popup
	public ChaosLibraryStageInfoPopup	stageInfoPopup;
	public ChaosLibraryRankPopup		rankPopup;
	public ChaosLibraryRewardPopup		rewardPopup;


	/// <summary>
	/// selectChapter is the chapter being shown; currentChapter is the highest open one, counted
	/// from 1.
	/// </summary>
	private int	selectChapter;
	private int	currentChapter;
	/// <summary>
	/// 0 for the first half of a chapter's stages, 1 for the second.
	/// </summary>
	private int	chapterPage;
	private int	chapterCount = 1;


	protected override void Awake()
	{
		base.Awake();
		Initialize();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		currentChapter = ClientTableDataBaseDefine.Stage.GetCurrentChapter(TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.CHAOS_LIBRARY, 20);

		selectChapter = currentChapter;
		DisplayTabButton();
		DisplayBookmark();

		ClearEvent clearEvent = StageManager.GetClearEvent();
		if (clearEvent.isReserve == true)
		{
			Invoke("CheckStageClear", 0.8f);
		}
		else
		{
			RefreshAll();
		}

		// UpdateTime runs every second while the page is enabled; OnDisable cancels it.
		InvokeRepeating("UpdateTime", 0.01f, 1f);
	}

	private void UpdateTime()
	{
	}

	void OnDisable()
	{
		CancelInvoke("UpdateTime");
	}


	private void Initialize()
	{
		chapterCount = ClientTableDataBaseDefine.Stage.GetChapterCount(TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.CHAOS_LIBRARY);
	}


	public void SetSelectChapter(int _chapter)
	{
		selectChapter = _chapter;
	}


	private bool IsAllStageClearInChapter()
	{
		return false;
	}

	public override void RefreshAll()
	{
		DisplayStage(selectChapter);
		DisplayPageButton();
	}

	private void DisplayStage(int _chapter)
	{
		string szTemp = "ChaosLibrary_Chapter" + _chapter;
		chapterLabel.text = Localization.Get(szTemp);

		List<int> tmpStageList = new List<int>();
		ClientTableDataBaseDefine.Stage.GetList(TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.CHAOS_LIBRARY, _chapter, ref tmpStageList);

		for (int i = 0; i < stageNode.Length; i++)
		{
			// Each page starts 10 stages further in, so on page 1 node 0 shows list entry 10;
			// nodes past the end of the list keep whatever they were last given.
			int stageIndex = i + (chapterPage * 20 / 2);
			if (stageIndex >= tmpStageList.Count)
			{
				break;
			}

			stageNode[i].Set(tmpStageList[stageIndex], selectChapter, stageInfoPopup);
		}
	}

	private void DisplayTabButton()
	{
		// Only tabs below currentChapter are shown, and only tab currentChapter-1 ends up checked;
		// chapter 3 shows tabs 0 to 2 with tab 2 checked. currentChapter must lie between 1 and
		// the tab count, or the index after the loop is out of range.
		for (int i = 0; i < chapterTabButton.Length; i++)
		{
			if (i < currentChapter)
			{
				chapterTabButton[i].gameObject.SetActive(true);
			}
			else
			{
				chapterTabButton[i].gameObject.SetActive(false);
			}

			chapterTabButton[i].Set(false);
		}

		chapterTabButton[currentChapter-1].Set(true);
	}

	private void DisplayBookmark()
	{
		for (int i = 0; i < lockedChapterBookmark.Length; i++)
		{
			// With currentChapter 3, bookmarks 0 and 1 are hidden and bookmarks 2 onward are
			// shown.
			if (i < currentChapter-1)
			{
				lockedChapterBookmark[i].gameObject.SetActive(false);
			}
			else
			{
				lockedChapterBookmark[i].gameObject.SetActive(true);
			}
		}
	}

	private void DisplayPageButton()
	{
		// There are two pages, so each page shows only the button that leads to the other.
		if (chapterPage == 0)
		{
			prevButton.SetActive(false);
			nextButton.SetActive(true);
		}
		else
		{
			prevButton.SetActive(true);
			nextButton.SetActive(false);
		}
	}

	private void CheckStageClear()
	{
		ClearEvent clearEvent = StageManager.GetClearEvent();
		// Rechecked after the delay; with no pending event this is a plain refresh.
		if (clearEvent.isReserve == false)
		{
			RefreshAll();
			return;
		}

		// Only a NextChapter event plays the effect, which does its own refresh after it; the
		// event is reset either way before returning.
		if (clearEvent.eventType == ClearEventType.NextChapter)
		{
			StartCoroutine("PlayNextChapterOpenEffect");
		}
		else
		{
			RefreshAll();
		}

		// 이벤트 정리
		clearEvent.Reset();
	}

	private void TestEffect()
	{
		StartCoroutine("PlayNextChapterOpenEffect");
	}

	private IEnumerator PlayNextChapterOpenEffect()
	{
		// Any earlier effect instance is destroyed so repeated plays don't stack.
		if (nextChapterOpenEffect != null)
		{
			Destroy(nextChapterOpenEffect);
			nextChapterOpenEffect = null;
		}

		StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", nextChapterOpenEffectName,
																	new ABFunction(OnLoadCompleteNextChapterOpenEffect), SafeInstantiater.InstantiateType.Effect, true,
																	ABLoadingType.Lobby));
		// The refresh waits a fixed 2 seconds whether or not the load has finished.
		yield return new WaitForSeconds(2f);

		// 다음 챕터 오픈 효과를 보여준 뒤 갱신
		RefreshAll();
	}

	private bool OnLoadCompleteNextChapterOpenEffect(UnityEngine.Object obj, string abName)
	{
		if (obj == null)
		{
			AssetBundleManager.UnloadAssetBundle(abName);
			return false;
		}

		nextChapterOpenEffect = obj as GameObject;
		// The effect is parented under the pivot with unit scale and takes the pivot's world
		// position and rotation, then the sound plays.
		nextChapterOpenEffect.transform.SetParent(nextChapterOpenEffectPivot);
		nextChapterOpenEffect.transform.localScale = new Vector3(1f, 1f, 1f);
		nextChapterOpenEffect.transform.position = nextChapterOpenEffectPivot.position;
		nextChapterOpenEffect.transform.rotation = nextChapterOpenEffectPivot.rotation;

		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShot(nextChapterOpenEffectSound, SoundManager.SoundType.Effect);

		return true;
	}


	/// <summary>
	/// Tab handlers keep chapterPage, so switching chapters stays on the current page.
	/// </summary>
	public void OnClickChapter1Tab()
	{
		SetSelectChapter(1);
		RefreshAll();
	}

	public void OnClickChapter2Tab()
	{
		SetSelectChapter(2);
		RefreshAll();
	}

	public void OnClickChapter3Tab()
	{
		SetSelectChapter(3);
		RefreshAll();
	}

	public void OnClickChapter4Tab()
	{
		SetSelectChapter(4);
		RefreshAll();
	}

	public void OnClickChapter5Tab()
	{
		SetSelectChapter(5);
		RefreshAll();
	}

	public void OnClickPrevButton()
	{
		chapterPage = 0;
		RefreshAll();
	}

	public void OnClickNextButton()
	{
		chapterPage = 1;
		RefreshAll();
	}

	public void OnClickRewardButton()
	{
		if (rewardPopup != null)
		{
			rewardPopup.gameObject.SetActive(true);
		}
	}

	public void OnClickRankButton()
	{
		if (rankPopup != null)
		{
			rankPopup.gameObject.SetActive(true);
		}
	}
}
