/*
 * Plays a short effect scene from an asset bundle and closes it after a fixed time. AddScene
 * records the type, teardown mode and end callback, shows the wait indicator and starts LoadScene.
 * Once loading completes, DoneLoadScene stamps the start time, Update waits playingTime_ seconds,
 * and EndEffectScene unloads or looks up the scene and calls the end callback. Each AddScene call
 * overwrites the stored state, so one effect is tracked at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class AddSceneManager : ISingletonDontDestroy<AddSceneManager> {
	public enum SceneType
	{
		Forge_Red,
		Forge_Yellow,
		Hero_Gacha,
	}

	public enum SceneDestroyType
	{
		UnLoad,
		UnLoadWithAsset,
		Deactive,
	}

	private const float forgePlayTime_			= 4.0f;
	private const string forgeAB_				= "scene/forage.abd";
	private const string forgeFile_				= "Forage_2D";

	private const float gachaPlayTime_			= 4.0f;
	private const string gachaAB_				= "scene/herogacha.abd";
	private const string gachaFile_				= "Cha_gacha_test";

	private float playingTime_;
	private float currTime_;
	
	private SceneType currentType_;
	private SceneDestroyType destroyType_;	
	private ABFunction endCall_;
	private Scene currScene_;

	public void AddScene(SceneType type, ABFunction startCall, ABFunction endCall, SceneDestroyType destroyType = SceneDestroyType.UnLoad)
	{
		currentType_ = type;
		destroyType_ = destroyType;
		// The timer stays idle while loading; DoneLoadScene starts it once loading finishes, so
		// load time is not counted toward play time.
		currTime_ = 0.0f;
		endCall_ = endCall;
		Main.Instance.ShowWait();
		switch( type )
		{
		case SceneType.Forge_Red:	// 작열의 불꽃
		case SceneType.Forge_Yellow:	// 청명의 불꽃
			playingTime_ = forgePlayTime_;
			StartCoroutine(LoadScene(forgeAB_, forgeFile_, Color.red, startCall));
			break;

		case SceneType.Hero_Gacha:
			playingTime_ = gachaPlayTime_;
			StartCoroutine(LoadScene(gachaAB_, gachaFile_, Color.red, startCall));
			break;
		}
	}

	private void Update()
	{
		if( currTime_ == 0.0f )
			return;

		// Example: if loading finished at Time.time 10.0 with a 4.0 play time, the effect ends on
		// the first frame after 14.0.
		if( Time.time > currTime_ + playingTime_ )
		{
			currTime_ = 0.0f;
			EndEffectScene();
		}
	}

	private IEnumerator LoadScene(string bundleName, string fileName, Color color, ABFunction callBack)
	{
		ResourceMenu.Instance.OnHide();
		List<ABFunction> funcs = new List<ABFunction>();
		// DoneLoadScene goes first so the timer starts before the caller's start callback runs.
		funcs.Add(new ABFunction(DoneLoadScene));
		if( null != callBack ) funcs.Add(callBack);

		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadLevel(bundleName, fileName, funcs, true));
    }
	
	public bool DoneLoadScene(UnityEngine.Object obj, string abName)
	{
		Main.Instance.HideWait();
		currTime_ = Time.time;
		return true;
	}

	public void EndEffectScene()
	{
		string sceneName = string.Empty;
		string abname = string.Empty;
		switch (currentType_)
		{
		case SceneType.Forge_Red:
		case SceneType.Forge_Yellow:
			sceneName = forgeFile_;
			abname = forgeAB_;
			break;
		case SceneType.Hero_Gacha:
			sceneName = gachaFile_;
			abname = gachaAB_;
			break;
		}

		// UnLoad and UnLoadWithAsset take the same path. Deactive leaves the scene loaded and only
		// stores its handle in currScene_.
		switch (destroyType_)
		{
		case SceneDestroyType.UnLoad:
		case SceneDestroyType.UnLoadWithAsset:
			UnityEngine.SceneManagement.SceneManager.UnloadScene(sceneName);
			break;
		case SceneDestroyType.Deactive:
			currScene_ = UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName);
			break;
		}

		// The callback receives a null object and the bundle name. ResourceMenu, hidden in
		// LoadScene, is shown again only when an end callback exists.
		if (endCall_ != null)
		{
			endCall_(null, abname);
			ResourceMenu.Instance.OnDisplay();
		}
	}

	protected override void OnDestroy()
	{
		return;
	}
}
