/*
 * Loads two effects from one asset bundle one after the other. The callbacks parent each loaded
 * object under the window at zero local position and unit scale, and the window is activated only
 * after both loads have finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIAccountLVUpWindow : MonoBehaviour
{
	public GameObject accountLVUpWindow;
    public Text prevAccountLV;
    public Text nextAccountLV;

    // Use this for initialization
    IEnumerator Start ()
    {      
		string bundleName = "effect/ui.abd";
		yield return StartCoroutine (AssetBundleManager.Instance.DoLoadCoroutine (bundleName, "UI_AccountLvUp", CreateFxAccountLvUp, SafeInstantiater.InstantiateType.Effect));
		yield return StartCoroutine (AssetBundleManager.Instance.DoLoadCoroutine (bundleName, "UI_AccountLvUpEdge", CreateFxAccountLvUpEdge, SafeInstantiater.InstantiateType.Effect));
		
		accountLVUpWindow.SetActive(true);
	}

	private bool CreateFxAccountLvUp(Object obj, string abName)
	{
		// A null load result is refused with false and nothing is parented.
		if(obj == null)
			return false;

		GameObject clone = (GameObject)obj;
		clone.transform.SetParent(accountLVUpWindow.transform);
		clone.transform.localPosition = Vector3.zero;
		clone.transform.localScale = Vector3.one;
		return true;
	}

	private bool CreateFxAccountLvUpEdge(Object obj, string abName)
	{
		if(obj == null)
			return false;

		GameObject clone = (GameObject)obj;
		clone.transform.SetParent(accountLVUpWindow.transform);
		clone.transform.localPosition = Vector3.zero;
		clone.transform.localScale = Vector3.one;
		return true;
	}
}
