/*
 * Tears down a session and returns to login: it stops asset bundle loading, resets battle and
 * network state, destroys persistent singletons and frees memory. It then either logs out of SNS
 * or reloads the Login scene with auto-login.
 */
using UnityEngine;
using System.Collections;

public class CleanScene : MonoBehaviour
{
	public static bool LogOutFlag = true;
	public static string assetbundleErrMsg = string.Empty;

	public static bool autoLoginFlag = false;

	void Awake()
	{
		StartCoroutine(DestroyCorutine());
	}

	IEnumerator DestroyAllAssetBundle()
	{
		AssetBundleManager.Instance.ShuttingDown = true;
		
		#region Wait for Assetbundle Loading
		// Unloading waits until any in-flight bundle load ends; ShuttingDown is raised before the
		// wait.
		while(AssetBundleManager.Instance.IsLoading == true)
		{
			yield return null;
		}
		#endregion
		
		AssetBundleManager.Instance.UnloadAssetBundleListAll(false);
		AssetBundleManager.Instance.ShuttingDown = false;
	}


	IEnumerator DestroyCorutine()
	{
		yield return StartCoroutine(DestroyAllAssetBundle());

        // 오토 팩토리가 종료되기 전에 갱신이 되면서 CleanScene이 호출되고 
        // BattleController가 null이 된다.
        // 오토 팩토리 종료 도중에 갱신이 되어서 리소스로드를 다시하는것이 문제라면,
        // SceneEndAction부분에서 수정해야함.
        if (null != BattleController.Instance)
        {
            BattleController.Instance.ResetBattle(true);
        }

		Transform dontDestRoot = ClientGameDefine.GetRoot(ClientGameDefine.RootType.DontDestroySingleton);
		if (Net.Instance != null)
		{
			Net.Instance.Disconnect();
		}

		if (dontDestRoot)
		{
			// DontDestroySingleton 하위의 오브젝트를 하나씩 지운다.
			int i = 0;
			// Destroy is deferred to the end of the frame, so childCount stays fixed and indexing
			// by i visits every child; the two named children survive.
			for (; i < dontDestRoot.childCount; i++)
			{
				Transform t = dontDestRoot.GetChild(i);
				if (t.name == "Bugsnag")
					continue;
				if (t.name == "Loom")
					continue;
				Destroy(t.gameObject);
			}
		}

		// Waiting one frame lets those destroys complete before unused assets are unloaded.
		yield return null;

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();

		ClientGlobalDefine.gameServerConnected = 0;

		if (AssetBundleManager.Instance != null)
		{
			AssetBundleManager.Instance.ShuttingDown = false;
		}
		else
		{
			AssetBundleManager.isShuttingDown = false;
		}

		// Guest sessions, or a LogOutFlag cleared by a caller, skip logout and go straight back to
		// Login with autoLoginFlag set; the flag is then reset to true for the next run.
		if (LogOutFlag && HiveData._state != HiveMgr.State.Play_GuestState)
		{
			HiveMgr.SnsLogout();
		}
		else
		{
			autoLoginFlag = true;
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Login");
		}
		LogOutFlag = true;
	}
}
