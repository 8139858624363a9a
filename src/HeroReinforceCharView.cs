/*
 * Loads a hero's display model from an asset bundle into a spawn point, and keeps a callback for
 * when the result popup is due. Active stores the stat, callback and extra data, destroys any
 * previous model and starts the load. InstanceModel and the two Test variants place the loaded
 * model, offset the spawn point from a saved base pose, and start a coroutine that scales the
 * model once it has fully loaded. OnEnable reloads the model for unitUID when that value is
 * non-zero.
 */
using System;
using System.Collections;
using UnityEngine;

public class HeroReinforceCharView : MonoBehaviour
{
	public UILabel _heroName;

	public GameObject _characterDisplay;

	public GameObject _modelSpawnPoint;

	private GameObject _spawnedHero;

	public GameObject _heroesCam;

	private ServerStat _serverStat;

	private int heroId;

	private int _nextLevel;

	private float _nextExp;

	private bool isGreatSuccess;

	private Action _callBack;

	private object[] _datas;

	private Vector3 _oldPosition = Vector3.zero;

	private Vector3 _oldRotation = Vector3.zero;

	/// <summary>
	/// Set once the spawn point's base pose has been saved.
	/// </summary>
	private bool firstSetting;

	public bool effectEndCallBack;

	/// <summary>
	/// Hero id that OnEnable reloads. A value of 0 skips that reload.
	/// </summary>
	public int unitUID;

	[HideInInspector]
	public UnitDisplay display;

	public void Active(ServerStat serverStat, Action callBack = null, params object[] datas)
	{
		// A null stat returns before any state changes, so the previous callback and data stay in
		// place.
		if (serverStat == null)
		{
			return;
		}
		this._datas = datas;
		this._callBack = callBack;
		this._serverStat = serverStat;
		this.heroId = this._serverStat.uniqueID;
		string stringColumn = ClientTableDataBaseDefine.Hero.GetStringColumn(this.heroId, FieldHero.FIELD.codename, false);
		this._heroName.text = stringColumn;
		if (ISingletonDontDestroy<AssetBundleManager>.Instance != null)
		{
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
		this.OnLoadHeroModel(this.heroId);
	}

	public void Deactive()
	{
		if (this._characterDisplay)
		{
			this._characterDisplay.SetActive(false);
		}
		// Hides the display and this object. When the object is enabled again, OnEnable reloads
		// unitUID if it is set.
		base.gameObject.SetActive(false);
	}

	public void OnEnable()
	{
		if (this.unitUID == 0)
		{
			return;
		}
		this.OnLoadHeroModel(this.unitUID);
	}

	public void OnLoadHeroModel(int heroUID)
	{
		string stringColumn = ClientTableDataBaseDefine.Hero.GetStringColumn(heroUID, FieldHero.FIELD.bundle_name, false);
		string stringColumn2 = ClientTableDataBaseDefine.Hero.GetStringColumn(heroUID, FieldHero.FIELD.display_model, false);
		// ShowWait is matched by HideWait once the loaded model has been placed.
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		this.LoadUnitPrefab(stringColumn, stringColumn2);
	}

	private void LoadUnitPrefab(string bundleName, string displayModel)
	{
		base.StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, displayModel, new ABFunction(this.InstanceModel), SafeInstantiater.InstantiateType.Hero, true, ABLoadingType.HeroDisplay));
	}

	private bool InstanceModel(UnityEngine.Object obj, string abName)
	{
		// Old models are destroyed from the spawn point before the new one is taken.
		int childCount = this._modelSpawnPoint.gameObject.transform.childCount;
		for (int i = 0; i < this._modelSpawnPoint.gameObject.transform.childCount; i++)
		{
			Transform child = this._modelSpawnPoint.gameObject.transform.GetChild(i);
			UnityEngine.Object.Destroy(child.gameObject);
		}
		this._spawnedHero = (obj as GameObject);
		this.display = this._spawnedHero.GetComponent<UnitDisplay>();
		if (this._modelSpawnPoint != null)
		{
			// The base pose is saved only once and also passed to the display through
			// SetOldTransform. Later loads offset from it using evolveCamPosition_ and
			// evolveCamRotation_, keeping the base z.
			if (!this.firstSetting)
			{
				this.firstSetting = true;
				this._oldPosition = this._modelSpawnPoint.transform.localPosition;
				this._oldRotation = this._modelSpawnPoint.transform.localRotation.eulerAngles;
				this.display.SetOldTransform(this._oldPosition, this._oldRotation, 2);
			}
			this._modelSpawnPoint.transform.localPosition = new Vector3(this._oldPosition.x + this.display.evolveCamPosition_.x, this._oldPosition.y + this.display.evolveCamPosition_.y, this._oldPosition.z);
			this._modelSpawnPoint.transform.eulerAngles = this._oldRotation + this.display.evolveCamRotation_;
			// Scaling waits for the model to finish loading, in LoadedAllCheck.
			base.StartCoroutine(this.LoadedAllCheck(this.display));
		}
		base.StartCoroutine(this.display.PlaySocialIdleAnimation(false, 10, null));
		if (this.display != null)
		{
			this.display.spawnPoint_ = this._modelSpawnPoint;
		}
		ISingletonDontDestroy<Main>.Instance.HideWait();
		return true;
	}

	/// <summary>
	/// Same placement as InstanceModel, but callable directly with an already loaded object rather
	/// than as a bundle callback.
	/// </summary>
	public bool TestInstanceModel(UnityEngine.Object obj)
	{
		int childCount = this._modelSpawnPoint.gameObject.transform.childCount;
		for (int i = 0; i < this._modelSpawnPoint.gameObject.transform.childCount; i++)
		{
			Transform child = this._modelSpawnPoint.gameObject.transform.GetChild(i);
			UnityEngine.Object.Destroy(child.gameObject);
		}
		this._spawnedHero = (obj as GameObject);
		this.display = this._spawnedHero.GetComponent<UnitDisplay>();
		if (this._modelSpawnPoint != null)
		{
			if (!this.firstSetting)
			{
				this.firstSetting = true;
				this._oldPosition = this._modelSpawnPoint.transform.localPosition;
				this._oldRotation = this._modelSpawnPoint.transform.localRotation.eulerAngles;
				this.display.SetOldTransform(this._oldPosition, this._oldRotation, 2);
			}
			this._modelSpawnPoint.transform.localPosition = new Vector3(this._oldPosition.x + this.display.evolveCamPosition_.x, this._oldPosition.y + this.display.evolveCamPosition_.y, this._oldPosition.z);
			this._modelSpawnPoint.transform.eulerAngles = this._oldRotation + this.display.evolveCamRotation_;
			base.StartCoroutine(this.LoadedAllCheck(this.display));
		}
		base.StartCoroutine(this.display.PlaySocialIdleAnimation(false, 10, null));
		if (this.display != null)
		{
			this.display.spawnPoint_ = this._modelSpawnPoint;
		}
		ISingletonDontDestroy<Main>.Instance.HideWait();
		return true;
	}

	/// <summary>
	/// Gacha variant: it uses gachaCamPosition_, gachaCamRotation_ and LoadedAllCheckGacha in place
	/// of the evolve values.
	/// </summary>
	public bool TestInstanceModelGacha(UnityEngine.Object obj)
	{
		int childCount = this._modelSpawnPoint.gameObject.transform.childCount;
		for (int i = 0; i < this._modelSpawnPoint.gameObject.transform.childCount; i++)
		{
			Transform child = this._modelSpawnPoint.gameObject.transform.GetChild(i);
			UnityEngine.Object.Destroy(child.gameObject);
		}
		this._spawnedHero = (obj as GameObject);
		this.display = this._spawnedHero.GetComponent<UnitDisplay>();
		if (this._modelSpawnPoint != null)
		{
			if (!this.firstSetting)
			{
				this.firstSetting = true;
				this._oldPosition = this._modelSpawnPoint.transform.localPosition;
				this._oldRotation = this._modelSpawnPoint.transform.localRotation.eulerAngles;
				this.display.SetOldTransform(this._oldPosition, this._oldRotation, 2);
			}
			this._modelSpawnPoint.transform.localPosition = new Vector3(this._oldPosition.x + this.display.gachaCamPosition_.x, this._oldPosition.y + this.display.gachaCamPosition_.y, this._oldPosition.z);
			this._modelSpawnPoint.transform.eulerAngles = this._oldRotation + this.display.gachaCamRotation_;
			base.StartCoroutine(this.LoadedAllCheckGacha(this.display));
		}
		base.StartCoroutine(this.display.PlaySocialIdleAnimation(false, 10, null));
		if (this.display != null)
		{
			this.display.spawnPoint_ = this._modelSpawnPoint;
		}
		ISingletonDontDestroy<Main>.Instance.HideWait();
		return true;
	}

	/// <summary>
	/// Waits one frame at a time until IsLoaded, then until IsLoadEnd, then sets the scale to
	/// evolveScale_ times 0.82. For an evolveScale_ of (1,1,1) that gives 0.82 on each axis.
	/// </summary>
	private IEnumerator LoadedAllCheck(UnitDisplay display)
	{
		while (!display.IsLoaded())
		{
			yield return null;
		}
		while (!display.IsLoadEnd())
		{
			yield return null;
		}
		this._spawnedHero.transform.localScale = display.evolveScale_ * 0.82f;
		yield break;
	}

	private IEnumerator LoadedAllCheckGacha(UnitDisplay display)
	{
		while (!display.IsLoaded())
		{
			yield return null;
		}
		while (!display.IsLoadEnd())
		{
			yield return null;
		}
		// Same wait as LoadedAllCheck, but scales from gachaScale_.
		this._spawnedHero.transform.localScale = display.gachaScale_ * 0.82f;
		yield break;
	}

	public void PlaySocialIdleAnimation()
	{
		this.display.PlaySocialAnimationCallBack(null);
	}

	public void ShowResultPopup()
	{
		// Runs the callback given to Active, if there is one. CallBackPopup below does the same.
		if (this._callBack != null)
		{
			this._callBack();
		}
	}

	public void CallBackPopup()
	{
		if (this._callBack != null)
		{
			this._callBack();
		}
	}
}
