/*
 * Shows one stage slot of the bard-song stage list and opens that stage on the owning page when
 * clicked. Set labels the slot, chooses an open or locked look from ScenarioManager, shows a
 * battle or a scenario icon, and moves the page's shared current-stage effect onto this slot when
 * needed. A stage just opened by an event is first shown locked while an open effect loads from an
 * asset bundle. Once the effect loads, a sound plays and InvokeSetOpen switches the slot to open
 * two seconds later.
 */
using UnityEngine;

public class BardStageSlot : MonoBehaviour
{
	public GameObject openState;
	public GameObject lockState;

	public UILabel stageLabel;
	public UISprite battleSprite;
	public UISprite scenarioSprite;

	public string stageOpenEffectName;
	private GameObject stageOpenEffect = null;

	private SongOfBardPage songOfBardPage;
	private int stageID;

	/// <summary>
	/// Chapter 0 returns before any field is stored, so the slot keeps its earlier stage ID, page
	/// and visuals.
	/// </summary>
	public void Set( int _chapter, int _stageNumber, SongOfBardPage _songOfBardPage )
	{
		if (_chapter == 0)
		{
			return;
		}

		songOfBardPage = _songOfBardPage;
		stageID = ClientTableDataBaseDefine.BardScenario_Info.GetUID(_chapter, _stageNumber);
		stageLabel.text = _chapter.ToString()+"-"+_stageNumber.ToString();

		if (ScenarioManager.IsPlayable(stageID))
		{
			// A newly opened stage starts in the locked look. It only turns open through
			// InvokeSetOpen after the effect has loaded.
			if (IsFirstOpened(stageID, _stageNumber) )
			{
				SetOpen(false);
				PlayStageOpenEffect();
			}
			else
			{
				SetOpen(true);
			}

			// A non-zero battle stage count shows the battle icon. Zero shows the scenario icon.
			if( 0 != ISingletonDontDestroy<ScenarioManager>.Instance.GetBattleStageCount(this.stageID))
			{
				battleSprite.gameObject.SetActive(true);
				scenarioSprite.gameObject.SetActive(false);
			}
			else
			{
				battleSprite.gameObject.SetActive(false);
				scenarioSprite.gameObject.SetActive(true);
			}

			// There is one effect object shared across slots and it is reparented here, so the
			// last slot that passes this check is the one that holds it.
			if (stageID == ScenarioManager.GetCurrentBardStage() && !ScenarioManager.IsCleared(stageID)
				&& _songOfBardPage != null && _songOfBardPage.currentStageEffect != null)
			{
				_songOfBardPage.currentStageEffect.transform.SetParent(gameObject.transform);
				_songOfBardPage.currentStageEffect.transform.localPosition = Vector3.zero;
				_songOfBardPage.currentStageEffect.SetActive(true);
			}        
			
		}
		else
		{
			SetOpen(false);
		}
	}
	
	/// <summary>
	/// Stage number 1 never counts as first opened. Any other stage counts only when its ID equals
	/// the ID that ScenarioManager recorded for the latest opening event.
	/// </summary>
	bool IsFirstOpened(int _stageID, int _stageNumber)
	{
		if(_stageNumber == 1)
		{
			return false;
		}

		if( ScenarioManager.OpenEventBardSongStageID == _stageID)
		{
			return true;			
		}

		return false;
	}
	
	void SetOpen( bool _open )
	{
		openState.SetActive( _open );
		lockState.SetActive( !_open );
	}

	private void InvokeSetOpen()
	{
		openState.SetActive( true );
		lockState.SetActive( false );
	}

	void PlayStageOpenEffect()
	{
		// Destroys an earlier effect instance so that repeated calls do not stack effects on the
		// slot.
		if (stageOpenEffect != null)
		{
			Destroy(stageOpenEffect);
			stageOpenEffect = null;
		}

		StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", this.stageOpenEffectName
			, OnLoadCompleteStageOpenEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));


		// Clearing the recorded ID makes later Set calls for this stage take the plain open path,
		// so the effect plays once for each opening event.
		ScenarioManager.OpenEventBardSongStageID = 0;
	}
	
	bool OnLoadCompleteStageOpenEffect(UnityEngine.Object obj, string abName)
	{
		// When the load fails, the bundle is unloaded and InvokeSetOpen is never scheduled, so the
		// slot stays in its locked look.
		if (obj == null)
		{
			AssetBundleManager.UnloadAssetBundle(abName, false);
			return false;
		}

		GameObject effect = (GameObject)obj;

		stageOpenEffect = effect;

		stageOpenEffect.transform.SetParent(gameObject.transform);
		stageOpenEffect.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		stageOpenEffect.transform.position = gameObject.transform.position;
		stageOpenEffect.transform.rotation = gameObject.transform.rotation;
		stageOpenEffect.layer = LayerMask.NameToLayer("UI_Page");
		
		//sound
		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_contents_open"
			, SoundManager.SoundType.UI);

		// The lock state stays visible for two seconds after the load, and then the slot switches
		// to open.
		Invoke("InvokeSetOpen", 2f);

		return true;
	}

	public void OnClick()
	{
		// Before Set has stored a page, clicks do nothing.
		if(songOfBardPage != null)
		{
			songOfBardPage.SetStage( stageID );
		}
	}
}
