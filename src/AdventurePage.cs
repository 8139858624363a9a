/*
 * Sets up the adventure stage selection and the lock state of three content buttons each time the
 * page is enabled. It chooses the last cleared chapter, or chapter 1 if none, and that chapter's
 * highest playable difficulty. It then checks which contents are open. When the daily dungeon
 * opens for the first time, its button stays locked while an open effect loads from an asset
 * bundle and plays on the button with a sound. Timed invokes then show the congratulation popup at
 * 2.5 seconds and unlock the button and touch at 4 seconds. effectLinkButton and openText carry
 * the target button and popup text from the check to those delayed callbacks.
 */
using UnityEngine;

public class AdventurePage : RevertiblePage
{
	public GameObject chaosLibraryButton;
	public GameObject dailyDungeonButton;
	public GameObject raidButton;

	public string contentsOpenEffectName;
	private GameObject contentsOpenEffect = null;

	public GameObject effectPlayCollider;

	public CongratulationPopup congratulationPopup;

	private GameObject effectLinkButton;
	private string openText;

	protected override void OnEnable()
	{
		base.OnEnable();

		StageManager.Chapter = StageManager.GetLastClearedChapter();
		if(StageManager.Chapter == 0)
		{
			StageManager.Chapter = 1; // 처음엔 1챕터
		}
		// The difficulty depends on the chapter, so it is read only after the chapter 0 fallback
		// has been applied.
		StageManager.Difficulty = StageManager.GetPlayableHighDifficulty(StageManager.Chapter);

		// Only PlayContentsOpenEffect turns this collider on; opening the popup or a failed effect
		// load turns it off again.
		effectPlayCollider.SetActive(false);
		CheckOpenableContents();
	}

	void CheckOpenableContents()
	{
		bool dayContentsOpened = ContentsManager.IsOpenedContents(TypeCONTENTS.CONTENTS.DAY_CONTENTS);
		bool raidOpened = false;
		bool chaosLibraryOpened = false;

		LockableButton lockDailyDungeon = dailyDungeonButton.GetComponent<LockableButton>();
		LockableButton lockGuildRaid = raidButton.GetComponent<LockableButton>();
		LockableButton lockChaosLibrary = chaosLibraryButton.GetComponent<LockableButton>();

		// If any of the three buttons lacks a LockableButton, the method returns before changing
		// any lock state.
		if (lockDailyDungeon == null || lockGuildRaid == null || lockChaosLibrary == null)
		{
			return;
		}

		// In client-only mode the daily contents count as open whatever ContentsManager reports.
		if (ClientGlobalDefine.clientOnly)
		{
			dayContentsOpened = true;
		}

		if (dayContentsOpened)
		{
			if (ContentsManager.IsFirstOpened(TypeCONTENTS.CONTENTS.DAY_CONTENTS))
			{
				effectLinkButton = dailyDungeonButton;
				openText = Localization.Get("DailyDungeonOpen");
				PlayContentsOpenEffect();
				// ClearOpenContents is called only after the effect load has started.
				ContentsManager.ClearOpenContents();
				lockDailyDungeon.Lock(true); // 신규 개방 시엔 임시로 잠시 잠근다.
			}
			else
			{
				lockDailyDungeon.Lock(false);
			}
		}
		else
		{
			lockDailyDungeon.Lock(true);
		}

		// raidOpened and chaosLibraryOpened are set false above and never changed, so these
		// branches lock both buttons.
		if (raidOpened)
		{
			lockGuildRaid.Lock(false);
		}
		else
		{
			lockGuildRaid.Lock(true);
		}

		if (chaosLibraryOpened)
		{
			lockChaosLibrary.Lock(false);
		}
		else
		{
			lockChaosLibrary.Lock(true);
		}
	}

	void PlayContentsOpenEffect()
	{
		// Touch stays blocked from here until InvokeUnlockButton, 4 seconds after the effect
		// loads. If the load returns null, the block is lifted right away.
		Main.Instance.SetTouchBlock(true);
		effectPlayCollider.SetActive(true);
		// Destroying the previous instance keeps repeated plays from leaving several effects on
		// the button.
		if (contentsOpenEffect != null)
		{
			GameObject.Destroy(contentsOpenEffect);
			contentsOpenEffect = null;
		}
		// The load is asynchronous, and OnLoadCompleteContentsOpenEffect receives the instantiated
		// object.
		StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine("effect/ui.abd", contentsOpenEffectName, OnLoadCompleteContentsOpenEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
	}

	bool OnLoadCompleteContentsOpenEffect(Object obj, string abName)
	{
		// On a failed load the bundle is unloaded, and InvokeUnlockButton runs with zero delay, so
		// the button locked in CheckOpenableContents is unlocked.
		if (obj == null)
		{
			AssetBundleManager.UnloadAssetBundle(abName, false);
			effectPlayCollider.SetActive(false);
			Invoke("InvokeUnlockButton", 0f);
			return false;
		}

		// The effect is parented to the button that was stored before the load, matching its
		// position and rotation at unit local scale, and is put on the UI_Page layer.
		Transform parent = effectLinkButton.transform;
		contentsOpenEffect = obj as GameObject;
		contentsOpenEffect.transform.SetParent(parent);
		contentsOpenEffect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		contentsOpenEffect.transform.position = parent.position;
		contentsOpenEffect.transform.rotation = parent.rotation;
		contentsOpenEffect.layer = LayerMask.NameToLayer("UI_Page");

		SoundManager.Instance.PlayOneShotByAB("sound/ui.abd", "UI_contents_open", SoundManager.SoundType.UI);

		// Timeline from load: the popup opens at 2.5 s, and the button unlock and touch release
		// follow at 4.0 s.
		Invoke("OpenContentsOpenPopup", 2.5f);
		Invoke("InvokeUnlockButton", 4.0f); // effect 재생시간 + 팝업 재생시간

		return true;
	}

	void InvokeUnlockButton()
	{
		// effectLinkButton is the button stored in CheckOpenableContents before the effect played.
		LockableButton lockBtn = effectLinkButton.GetComponent<LockableButton>();
		if (lockBtn != null)
		{
			lockBtn.Lock(false);
		}

		Main.Instance.SetTouchBlock(false);
	}

	void OpenContentsOpenPopup()
	{
		effectPlayCollider.SetActive(false);
		congratulationPopup.Open(openText);
	}
}
