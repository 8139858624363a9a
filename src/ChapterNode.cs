/*
 * Acts as one clickable chapter marker on the world map. On enable it resets the map camera and
 * marks one star per difficulty the chapter has cleared. Clicking an opened chapter zooms the
 * camera toward the marker, and the static WorldMapManager.isCameraWorkPlay flag blocks other
 * clicks while it runs. The node then writes the chapter and difficulty into StageManager,
 * preloads the chapter page's map texture into ChapterPage, waits for it, and switches to that
 * page.
 */
using UnityEngine;
using System.Collections;

public class ChapterNode : MonoBehaviour
{
	/// <summary>
	/// Chapter number this marker stands for. It is checked for clears and openness, and written
	/// into StageManager.Chapter when the zoom finishes.
	/// </summary>
	public int chapterID;

	public Camera mapCamera;
	public Transform cameraZoomTarget;

	private WorldMapPage worldMapPage;
	private ChapterPage chapterMapPage;
	private bool isLoadedMapTexture;

	/// <summary>
	/// Filled in Awake from children named ChapterClearStar1 to ChapterClearStar3. A missing child
	/// leaves its slot null, and DisplayClaerStar skips null slots.
	/// </summary>
	private UISprite[] clearStar = new UISprite[3];

	private void Awake()
	{
		for (int i = 0; i < clearStar.Length; i++)
		{
			GameObject _gameObject = ClientGameDefine.FindChildGameObject(gameObject, "ChapterClearStar" + (i + 1).ToString());
			if (_gameObject == null)
			{
				continue;
			}

			clearStar[i] = _gameObject.GetComponent<UISprite>();
		}

		GameObject page = UIPageManager.GetPage("WorldMapPage", "UI_Page");
		worldMapPage = page.GetComponent<WorldMapPage>();

		GameObject mapPage = UIPageManager.GetPage("ChapterPage", "UI_Page");
		chapterMapPage = mapPage.GetComponent<ChapterPage>();
	}

	private void OnEnable()
	{
		InitializeCamera();
		Display();
	}

	private void InitializeCamera()
	{
		if (mapCamera != null)
		{
			// Size 1 at the origin is the same as the zoom's "from" value in CameraWork, so every
			// zoom starts from the same view.
			mapCamera.orthographicSize = 1.0f;
			mapCamera.transform.position = Vector3.zero;
		}

		// Clearing the shared flag and stopping tweens on both objects means a zoom cut short by
		// disabling neither keeps running nor blocks later clicks.
		WorldMapManager.isCameraWorkPlay = false;

		iTween.Stop(gameObject, true);
		if (mapCamera != null)
		{
			iTween.Stop(mapCamera.gameObject, true);
		}
	}

	private void Display()
	{
		DisplayClaerStar();
	}

	private void DisplayClaerStar()
	{
		if (clearStar == null)
		{
			return;
		}

		for (int i = 0; i < clearStar.Length; i++)
		{
			if (clearStar[i] == null)
			{
				continue;
			}

			if (StageManager.IsClearChapterAndDifficulty(chapterID, (StageDifficult)(i + 1)))
			{
				clearStar[i].spriteName = "Lobby_scenario_clear_star";
			}
			else
			{
				clearStar[i].spriteName = string.Empty;
			}
		}
	}

	public void OnClick()
	{
		// A chapter that is not yet opened only shows a notice and never starts the zoom.
		if (StageManager.IsOpenedChapter(chapterID, TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE._1) == false)
		{
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, 
				Localization.Get("Notice"), 
				Localization.Get("msg_NotEnterableYet"));
			return;
		}

		// The flag is static and shared by every node, so only one zoom runs at a time.
		if (WorldMapManager.isCameraWorkPlay == false)
		{
			StartCoroutine(CameraWork());
		}
	}

	private IEnumerator CameraWork()
	{
		if (mapCamera == null)
		{
			yield break;
		}

		WorldMapManager.isCameraWorkPlay = true;
		float fadeTime = 1.5f;

		if (worldMapPage != null)
		{
			worldMapPage.PlayCloudEffect();
		}

		float zoomTime = 0.8f;

		Hashtable moveHashTable = new Hashtable();
		moveHashTable.Add("position", cameraZoomTarget.position);
		moveHashTable.Add("easetype", "easeInOutQuad");
		moveHashTable.Add("time", zoomTime);
		iTween.MoveTo(mapCamera.gameObject, moveHashTable);

		Hashtable zoomHashTable = new Hashtable();
		zoomHashTable.Add("from", 1.0f);
		zoomHashTable.Add("to", 0.4f);
		zoomHashTable.Add("time", zoomTime);
		zoomHashTable.Add("easetype", "easeInOutQuad");
		// iTween calls UpdateCameraOrthographic by name on this gameObject, passing values eased
		// from 1.0 to 0.4 over 0.8 s. Renaming that method stops the zoom.
		zoomHashTable.Add("onUpdate", "UpdateCameraOrthographic");
		iTween.ValueTo(gameObject, zoomHashTable);

		// The 1.5 s wait is longer than the 0.8 s zoom, so the zoom finishes before the page
		// changes.
		yield return new WaitForSeconds(fadeTime);
		
		StageManager.Difficulty = StageManager.GetPlayableHighDifficulty(chapterID);
		// Chapter has to be set before PreLoadChapterMapTexture, which builds its asset name from
		// StageManager.Chapter rather than chapterID.
		StageManager.Chapter = chapterID;

		// StartCoroutine runs the preload up to its first yield straight away, so
		// isLoadedMapTexture is already false when the loop below first checks it.
		StartCoroutine(PreLoadChapterMapTexture());
		// The loop ends only after OnLoadCompleteMapTexture has set the flag, checking once per
		// frame.
		while (true)
		{
			if (isLoadedMapTexture == true)
			{
				break;
			}
			yield return null;
		}

		UIPageManager.SetPage("ChapterPage");

		WorldMapManager.isCameraWorkPlay = false;

		RevertibleButton revertibleButton = gameObject.GetComponent<RevertibleButton>();
		if (revertibleButton)
		{
			revertibleButton.OnClickEvent();
		}
	}

	private void UpdateCameraOrthographic(float _zoom)
	{
		if (mapCamera != null)
		{
			mapCamera.orthographicSize = _zoom;
		}
	}

	private IEnumerator PreLoadChapterMapTexture()
	{
		string assetName = string.Format("ChapterPage_{0:D3}", StageManager.Chapter);
		string bundleName = string.Format("{0}/{1}/{2}.abd", "ui", "chapterpage", assetName.ToLower());

		// Reset here so a true value left from an earlier click cannot end the wait early.
		isLoadedMapTexture = false;

		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, assetName, OnLoadCompleteMapTexture, SafeInstantiater.InstantiateType.UI, false, ABLoadingType.Lobby));
	}

	private bool OnLoadCompleteMapTexture(Object obj, string abName)
	{
		Texture2D tex = obj as Texture2D;

		if (chapterMapPage != null)
		{
			// The texture is placed on ChapterPage before that page is shown.
			chapterMapPage.SetMapTexture(tex, abName);
		}

		isLoadedMapTexture = true;
		return true;
	}
}
