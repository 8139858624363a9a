/*
 * Plays the promotion result for a hero. It lights the star row for the new rank, plays that row's
 * scale tweens, and loads the hero's display model from an asset bundle into a spawn point offset
 * by the model's own camera values. Active starts the sequence and Deactive undoes it.
 * EndStarActive reveals the end button that Active hid.
 */
using System;
using UnityEngine;

public class HeroPromotionCharView : MonoBehaviour
{
	public GameObject[] _activeStarLink;

	public UILabel _heroName;

	public GameObject _characterDisplay;

	public GameObject _modelSpawnPoint;

	public GameObject _endButton;

	private GameObject _spawnedHero;

	public GameObject _heroesCam;

	private GameObject _currentStarLink;

	private bool firstSetting;

	private Vector3 _oldPosition = Vector3.zero;

	private Vector3 _oldRotation = Vector3.zero;

	public void Active(int heroId, int rank)
	{
		// Ranks start at 1 and index _activeStarLink by rank minus 1. A rank beyond the array
		// length returns before anything changes.
		if (rank > this._activeStarLink.Length)
		{
			return;
		}

		this._endButton.SetActive(false);

		this._currentStarLink = this._activeStarLink[rank - 1];
		for (int i = 0; i < this._currentStarLink.transform.childCount; i++)
		{
			this._currentStarLink.transform.GetChild(i).GetComponent<TweenScale>().PlayForward();
		}
		this._currentStarLink.SetActive(true);
		string stringColumn = ClientTableDataBaseDefine.Hero.GetStringColumn(heroId, FieldHero.FIELD.codename, false);
		// The raw codename is shown, not its localized text.
		this._heroName.text = stringColumn;
		if (ISingletonDontDestroy<AssetBundleManager>.Instance != null)
		{
			// Earlier hero-display bundles are unloaded and the previous model destroyed before a
			// new load begins.
			ISingletonDontDestroy<AssetBundleManager>.Instance.UnloadAssetBundleList(ABLoadingType.HeroDisplay, false);
		}
		if (this._spawnedHero != null)
		{
			UnityEngine.Object.Destroy(this._spawnedHero);
			this._spawnedHero = null;
		}
		if (this._characterDisplay)
		{
			this._characterDisplay.SetActive(true);
		}
		this.OnLoadHeroModel(heroId);
	}

	public void Deactive()
	{
		if (this._currentStarLink != null)
		{
			this._currentStarLink.SetActive(false);
			for (int i = 0; i < this._currentStarLink.transform.childCount; i++)
			{
				// The tweens are rewound so the next Active call plays them again from the start.
				this._currentStarLink.transform.GetChild(i).GetComponent<TweenScale>().ResetToBeginning();
			}
			this._currentStarLink = null;
		}
		if (this._characterDisplay)
		{
			this._characterDisplay.SetActive(false);
		}
	}

	public void OnLoadHeroModel(int heroUID)
	{
		string stringColumn = ClientTableDataBaseDefine.Hero.GetStringColumn(heroUID, FieldHero.FIELD.bundle_name, false);
		string stringColumn2 = ClientTableDataBaseDefine.Hero.GetStringColumn(heroUID, FieldHero.FIELD.display_model, false);
		// ShowWait is matched by HideWait at the end of InstanceModel, once the bundle has loaded.
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		this.LoadUnitPrefab(stringColumn, stringColumn2);
	}

	private void LoadUnitPrefab(string bundleName, string displayModel)
	{
		base.StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, displayModel, new ABFunction(this.InstanceModel), SafeInstantiater.InstantiateType.Hero, true, ABLoadingType.HeroDisplay));
	}

	/// <summary>
	/// Load callback. It clears the spawn point's children, keeps the new model, offsets the spawn
	/// point by the model's camPosition_ and camRotation_, and starts its social animation.
	/// </summary>
	private bool InstanceModel(UnityEngine.Object obj, string abName)
	{
		int childCount = this._modelSpawnPoint.gameObject.transform.childCount;
		for (int i = 0; i < this._modelSpawnPoint.gameObject.transform.childCount; i++)
		{
			Transform child = this._modelSpawnPoint.gameObject.transform.GetChild(i);
			UnityEngine.Object.Destroy(child.gameObject);
		}
		this._spawnedHero = (GameObject)obj;
		UnitDisplay component = this._spawnedHero.GetComponent<UnitDisplay>();
		
		// 모델위치
		if (this._modelSpawnPoint != null)
		{
			// The spawn point's first pose is saved only once, and every later offset is added to
			// that base, so offsets don't pile up across heroes. Example: a base x of 1 with
			// camPosition_ x of 0.5 gives x 1.5 every time, and z stays at the base.
			if (!this.firstSetting)
			{
				this.firstSetting = true;
				this._oldPosition = this._modelSpawnPoint.transform.localPosition;
				this._oldRotation = this._modelSpawnPoint.transform.localRotation.eulerAngles;
			}
			this._modelSpawnPoint.transform.localPosition = new Vector3(this._oldPosition.x + component.camPosition_.x, this._oldPosition.y + component.camPosition_.y, this._oldPosition.z);
			this._modelSpawnPoint.transform.eulerAngles = this._oldRotation + component.camRotation_;
		}

		base.StartCoroutine(component.PlaySocialAnimation(false, 10, null));

		if (component != null)
		{
			component.spawnPoint_ = this._modelSpawnPoint;
		}
		ISingletonDontDestroy<Main>.Instance.HideWait();
		return true;
	}

	public void EndStarActive()
	{
		this._endButton.SetActive(true);
	}
}
