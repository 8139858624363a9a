/*
 * Fills one chapter row of a chapter list with a lock overlay, a localized chapter title and a
 * grid of stage slots. Set is the entry point. It creates six hidden stage slots under the grid
 * the first time it runs, decides locked or open by comparing the chapter with the current
 * chapter, and then Display shows one slot per stage in the chapter's table rows. When the static
 * stage ID on ScenarioManager points at an opening stage in this chapter, the lock stays shown
 * while an effect loads from an asset bundle. InvokeOpen hides the lock once the effect's play
 * time has passed.
 */
using UnityEngine;

public class BardChapterSlot : MonoBehaviour
{
	public GameObject lockState;
	public UILabel chapterLabel;
	public UIGrid stageGrid;
    public string chapterOpenEffectName;
    private GameObject chapterOpenEffect;
	private SongOfBardPage songOfBardPage;
	private int chapter;

	/// <summary>
	/// Runs only while the grid has no children, so repeated Set calls reuse the same six slots; a
	/// null prefab leaves the grid empty, and Display then has nothing to show.
	/// </summary>
	void Initialize(GameObject _stageSlotPrefab)
	{
		if (stageGrid.GetChildList().Count != 0 || _stageSlotPrefab == null)
			return;

		// Six is a fixed cap, since Display can hide slots past the chapter's stage count but
		// never adds more.
		for (int i = 0; i < 6; i++)
		{
			GameObject go = SafeInstantiater.Instance.SafeInstantiate(_stageSlotPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
			go.name = "StageSlot_" + i.ToString();
			go.transform.parent = stageGrid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.SetActive(false);
		}
	}

	public void Set(GameObject _stageSlotPrefab, int _chapter, int _currentChapter, SongOfBardPage _songOfBardPage)
	{
		// Chapter 0 means no chapter and leaves the slot untouched, including its stored chapter
		// and page.
		if (_chapter == 0)
			return;

		Initialize(_stageSlotPrefab);

		chapter = _chapter;
		songOfBardPage = _songOfBardPage;

		// Example: chapter 3 with current chapter 3 is open, while chapter 4 with current chapter
		// 3 stays locked and shows the NOT_DB_DATA text.
		if (IsOpened(_chapter, _currentChapter) == true)
		{
            if (IsFirstOpened(ScenarioManager.OpenEventBardSongStageID) == true)
            {
                // The lock stays visible while the open effect plays; InvokeOpen hides it after
                // the effect's play time.
                lockState.SetActive(true);
                PlayChapterOpenEffect();
            }
            else
            {
                lockState.SetActive(false);
            }

            // The chapter is zero-padded to two digits, so chapter 3 reads the key
            // main_scenario_chapter_03_name.
            chapterLabel.text = Localization.Get("main_scenario_chapter_" + string.Format("{0:D2}", _chapter) + "_name");
		}
		else
		{
			lockState.SetActive(true);
            chapterLabel.text = Localization.Get("NOT_DB_DATA");
		}		

		Display();
	}

	/// <summary>
	/// True only when the stage row has isOpenStage set to 1 and belongs to this slot's chapter,
	/// which Set stores before calling this; ID 0 means no pending open event.
	/// </summary>
	bool IsFirstOpened(int _stageID)
	{        
        if (_stageID == 0)
            return false;
	    

		int openStage = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_stageID, FieldBARDSCENARIOINFO.FIELD.isOpenStage);
		int openStageChapter = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_stageID, FieldBARDSCENARIOINFO.FIELD.Chapter);

        if(openStage == 1 && chapter == openStageChapter)
            return true;

        return false;
	}

	bool IsOpened(int _chapter, int _currentChapter)
	{        
        if (_chapter <= _currentChapter)
		    return true;

		return false;
	}

	void Display()
	{
		if (chapter == 0)
            return;

        // Children with an index at or above this count are hidden, and each shown slot gets a
        // one-based stage number (index 0 is stage 1).
        int stageCountInChapter = ClientTableDataBaseDefine.BardScenario_Info.GetStageCountInChapter(chapter);
        
        var childList = stageGrid.GetChildList();

		for (int i = 0; i < childList.Count; i++)
		{
            if (i >= stageCountInChapter)
            {
                childList[i].gameObject.SetActive(false);
                continue;
            }

            BardStageSlot stageSlot = childList[i].GetComponent<BardStageSlot>();

			// A child without a BardStageSlot is skipped and keeps its previous active state.
			if (stageSlot == null)
				continue;

			childList[i].gameObject.SetActive(true);

            stageSlot.Set(chapter, i + 1, songOfBardPage);
		}

		// Runs after all activation changes so the grid lays out the final set of children.
		stageGrid.Reposition();
	}

    void PlayChapterOpenEffect()
    {
        // Destroys any earlier effect instance so a replay does not stack two effects.
        if (chapterOpenEffect != null)
        {
            Destroy(chapterOpenEffect);
            chapterOpenEffect = null;
        }

        StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine("effect/ui.abd", chapterOpenEffectName, OnLoadCompleteChapterOpenEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));

        // Clearing the static ID as soon as the load starts makes IsFirstOpened return false on
        // every later Set, so the effect plays once.
        ScenarioManager.OpenEventBardSongStageID = 0;
    }

    bool OnLoadCompleteChapterOpenEffect(UnityEngine.Object obj, string abName)
    {
        // On a failed load the bundle is unloaded and InvokeOpen is never scheduled, so the lock
        // stays shown.
        if (obj == null)
        {
            AssetBundleManager.UnloadAssetBundle(abName, false);
            return false;
        }

        GameObject GoEffect = obj as GameObject;

        chapterOpenEffect = GoEffect;
        chapterOpenEffect.transform.SetParent(gameObject.transform);
        chapterOpenEffect.transform.localScale = new Vector3(1, 1, 1);
        chapterOpenEffect.transform.position = gameObject.transform.position;
        chapterOpenEffect.transform.rotation = gameObject.transform.rotation;
        chapterOpenEffect.layer = LayerMask.NameToLayer("UI_Page");

        SoundManager.Instance.PlayOneShotByAB("sound/ui.abd", "UI_contents_open", SoundManager.SoundType.UI, null);

        float EffectTime = ClientGameDefine.GetEffectPlayTime(chapterOpenEffect);
        // InvokeOpen is called by name after the effect's play time, so renaming that method stops
        // the delayed unlock.
        Invoke("InvokeOpen", EffectTime);

        return true;
    }

    void InvokeOpen()
    {
        lockState.SetActive(false);
    }
}
