/*
 * Runs the adventurer lobby page. On the first enable it loads the AdventureLobby scene from an
 * asset bundle. Once the scene is loaded, it hands the AdventureBG object to the resource menu and
 * switches the menu to adventurer goods; later enables only switch the display type. It also
 * disables the manufacture button unless in client-only mode, hides the licence popup and plays
 * the lobby BGM. While enabled, it polls the new-mark flags every second, and OnDisable cancels
 * that polling. Each click handler clears its own button's mark.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdventurerLobbyPage : RevertiblePage
{
	public UISprite licenceRank;
	public UISprite licenceExpGauge;
	public UILabel licenceExpPercent;

	public GameObject manufactureButton;
	public GameObject licenceInfoPopup;

	public GameObject shopButton;
	public GameObject laboratoryButton;
	public GameObject questButton;

	GameObject background = null;

	bool isSceneLoaded;

	protected override void Awake()
	{
		base.Awake();
		// Because the flag is reset only in Awake, the scene load runs on the first enable of this
		// instance.
		isSceneLoaded = false;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		if (isSceneLoaded == false)
		{
			// The load is asynchronous, so the adventurer display type is set in
			// OnCompleteAddScene rather than here.
			StartCoroutine(LoadLobbyScene());
		}
		else
		{
			ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Adventurer);
		}

		CheckOpenableContents();

		if (licenceInfoPopup != null)
		{
			licenceInfoPopup.SetActive(false);
		}

		RefreshAll();

		SoundManager.Instance.PlayBGM("BGM_Lobby", true);

		// The first check runs at once and then repeats every second; OnDisable cancels it, so
		// re-enabling starts a single new repetition.
		InvokeRepeating("CheckButtonNewMark", 0.0f, 1.0f);
	}

	void OnDisable()
	{
		CancelInvoke("CheckButtonNewMark");
	}

	IEnumerator LoadLobbyScene()
	{
		string sceneName = "AdventureLobby";
		string bundleName = "scene/adventurelobby.abd";

		yield return StartCoroutine(AssetBundleManager.Instance.DoLoadLevel(bundleName, sceneName, OnCompleteAddScene, true));
	}

	bool OnCompleteAddScene(Object _obj, string _bundleName)
	{
		isSceneLoaded = true;

		// GameObject.Find can locate AdventureBG only after the scene has loaded, so this lookup
		// is done in the load callback.
		GameObject AdventureBG = GameObject.Find("AdventureBG");
		ResourceMenu.Instance.SetAdventureModel(AdventureBG);
		ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Adventurer);

		return true;
	}

	/// <summary>
	/// Polls until ResourceMenu exists, then stops its own repetition and sets the Default goods
	/// group.
	/// </summary>
	void CheckResourceMenu()
	{
		if (ResourceMenu.Instance == null)
		{
			return;
		}
		CancelInvoke("CheckResourceMenu");
		ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Default);
	}

	void CheckOpenableContents()
	{
		bool manufactureOpened = false;

		if (ClientGlobalDefine.clientOnly)
		{
			manufactureOpened = true;
		}

		// Both flags are the negation of manufactureOpened, so the button is disabled unless in
		// client-only mode.
		ClientGameDefine.DisableButton(manufactureButton, !manufactureOpened, !manufactureOpened);
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
		DisplayLicenceRank();
	}

	void DisplayLicenceRank()
	{
	}

	void CheckButtonNewMark()
	{
		// Marks are only switched on here; only the click handlers below switch them off.
		if (AdventurerAssociationManager.Instance.IsShopButtonNewMark())
		{
			ClientGameDefine.ShowNewMark(shopButton, true);
		}
		if (AdventurerAssociationManager.Instance.IsLaboratoryButtonNewMark())
		{
			ClientGameDefine.ShowNewMark(laboratoryButton, true);
		}
		if (AdventurerAssociationManager.Instance.IsQuestButtonNewMark())
		{
			ClientGameDefine.ShowNewMark(questButton, true);
		}
	}

	public void OnClickShopButton()
	{
		ClientGameDefine.ShowNewMark(shopButton, false);
	}
	public void OnClickLaboratoryButton()
	{
		ClientGameDefine.ShowNewMark(laboratoryButton, false);
	}
	public void OnClickQuestButton()
	{
		ClientGameDefine.ShowNewMark(questButton, false);
	}

	public void OnClickLicenceInfo()
	{
		if (licenceInfoPopup != null)
		{
			licenceInfoPopup.SetActive(true);
		}
	}

	public void OnClickContentsMap()
	{
	}
}
