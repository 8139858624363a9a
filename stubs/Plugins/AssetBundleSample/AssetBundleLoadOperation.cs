// Stand-in for Unity's AssetBundle loading sample (AssetBundleManager's helper classes): the load
// operations AssetBundleManager keeps in its in-progress list and the coroutines yield on, and
// LoadedAssetBundle, a loaded bundle with its reference count. They work over the engine's
// AssetBundle, AssetBundleRequest, AssetBundleManifest and SceneManager.LoadSceneAsync.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A loaded (or still downloading: m_AssetBundle null) bundle and how many loads hold it. The entry
/// is created by the first load, so the count starts at 1.
/// </summary>
public class LoadedAssetBundle
{
	public AssetBundle m_AssetBundle;
	public int m_ReferencedCount;

	public LoadedAssetBundle(AssetBundle assetBundle)
	{
		m_AssetBundle = assetBundle;
		m_ReferencedCount = 1;
	}
}

/// <summary>
/// A pending load. AssetBundleManager calls Update() every frame while it returns true; a coroutine
/// that yields on the operation waits until IsDone().
/// </summary>
public abstract class AssetBundleLoadOperation : IEnumerator
{
	public object Current { get { return null; } }

	public bool MoveNext()
	{
		return !IsDone();
	}

	public void Reset()
	{
	}

	/// <summary>Advances the load; false once it needs no more updates from the manager.</summary>
	public abstract bool Update();

	public abstract bool IsDone();
}

public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
	/// <summary>The loaded asset as T, or null while the load is not done or when it is not a T.</summary>
	public abstract T GetAsset<T>() where T : UnityEngine.Object;
}

/// <summary>
/// Loads one asset from a bundle: waits until the bundle has arrived, then starts the bundle's
/// asynchronous asset load and is done when that request is.
/// </summary>
public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
{
	protected string m_AssetBundleName;
	protected string m_AssetName;
	protected string m_DownloadingError;
	protected Type m_Type;
	protected AssetBundleRequest m_Request;

	public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, Type type)
	{
		m_AssetBundleName = bundleName;
		m_AssetName = assetName;
		m_Type = type;
	}

	public override T GetAsset<T>()
	{
		if (m_Request != null && m_Request.isDone)
		{
			return m_Request.asset as T;
		}
		return null;
	}

	public override bool Update()
	{
		if (m_Request != null)
		{
			return false;
		}

		// The manager's entry exists from the moment the download is queued; the bundle itself is
		// there only once the download has finished.
		LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
		if (bundle != null && bundle.m_AssetBundle != null)
		{
			m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
			return false;
		}
		return m_DownloadingError == null;
	}

	public override bool IsDone()
	{
		// A recorded download error ends the wait with no asset.
		if (m_Request == null && m_DownloadingError != null)
		{
			Debug.LogError(m_DownloadingError);
			return true;
		}
		return m_Request != null && m_Request.isDone;
	}
}

/// <summary>Loads the manifest asset and hands it to AssetBundleManager once it is there.</summary>
public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
{
	public AssetBundleLoadManifestOperation(string bundleName, string assetName, Type type)
		: base(bundleName, assetName, type)
	{
	}

	public override bool Update()
	{
		base.Update();

		if (m_Request != null && m_Request.isDone)
		{
			AssetBundleManager.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
			return false;
		}
		return m_DownloadingError == null;
	}
}

/// <summary>
/// Loads a scene from a bundle: waits until the bundle has arrived, then loads the scene by name
/// (added to the open scenes when isAdditive) and is done when the scene load is.
/// </summary>
public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
{
	protected string m_AssetBundleName;
	protected string m_LevelName;
	protected bool m_IsAdditive;
	protected string m_DownloadingError;
	protected AsyncOperation m_Request;

	public AssetBundleLoadLevelOperation(string assetbundleName, string levelName, bool isAdditive)
	{
		m_AssetBundleName = assetbundleName;
		m_LevelName = levelName;
		m_IsAdditive = isAdditive;
	}

	/// <summary>The scene load's progress (0..1); 0 while the bundle is still on its way.</summary>
	public float GetProgress()
	{
		return m_Request == null ? 0f : m_Request.progress;
	}

	public override bool Update()
	{
		if (m_Request != null)
		{
			return false;
		}

		LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
		if (bundle != null && bundle.m_AssetBundle != null)
		{
			m_Request = SceneManager.LoadSceneAsync(m_LevelName, m_IsAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
			return false;
		}
		return m_DownloadingError == null;
	}

	public override bool IsDone()
	{
		if (m_Request == null && m_DownloadingError != null)
		{
			Debug.LogError(m_DownloadingError);
			return true;
		}
		return m_Request != null && m_Request.isDone;
	}
}
