using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scheduled-maintenance check, run after the server and version checks and again before each
/// reconnect. The CDN publishes routinecheck.gvs beside version.gvs while the servers are down
/// for maintenance: {"check": true, "message": "..."}. With no such file, or "check" false, the
/// check ends and sign-in (or the reconnect) goes on; during maintenance the message is shown and
/// the check never ends, so the only way out is quitting.
/// </summary>
public class RoutineCheckModule : MonoBehaviour
{
	private bool _isEnd = false;

	public bool IsEnd ()
	{
		return _isEnd;
	}

	public void StartRoutineCheck ()
	{
		_isEnd = false;
		StartCoroutine (RoutineCheckCorutine ());
	}

	private IEnumerator RoutineCheckCorutine ()
	{
		string sendUrl = string.Format ("{0}/routinecheck.gvs", ClientGlobalDefine.cdnIP);

		WWW www = new WWW(sendUrl);
		yield return www;

		while(!www.isDone)
			yield return null;

		// No notice published: not under maintenance.
		if (null != www.error || string.IsNullOrEmpty(www.text))
		{
			_isEnd = true;
			yield break;
		}

		Dictionary<string, object> JSON = MiniJSON.Json.Deserialize( www.text.Trim() ) as Dictionary<string, object>;
		if (JSON == null || false == JSON.ContainsKey("check") || false == IsTrue(JSON["check"]))
		{
			_isEnd = true;
			yield break;
		}

		string message = JSON.ContainsKey("message") ? JSON["message"] as string : null;
		if (string.IsNullOrEmpty(message))
		{
			message = Localization.Get("FailConnectServer");
		}

		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), message, ApplicationQuit);
	}

	static bool IsTrue(object value)
	{
		if (value is bool)
			return (bool)value;

		string text = value as string;
		return text == "1" || text == "true";
	}

	public void ApplicationQuit()
	{
		ClientGlobalDefine.OpenCommunityUrl ();
		ClientGameDefine.ApplicationQuit ();
	}
}
