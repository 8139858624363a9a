/*
 * Chooses the game server and content host. A coroutine sends the device language to a lookup
 * service, adding a two-letter code when the mobile country code is in the table. It parses the
 * XML reply and stores the chosen addresses in ClientGlobalDefine and PlayerPrefs. Callers start
 * it with StartDivergenceServer and poll IsEnd, which turns true only after a '1' or '-2' reply;
 * errors show a dialog whose button quits.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class DivergenceServerModule : MonoBehaviour
{
	private bool _isEnd = false;

	//여기서 선언된 이름 순서로 표시해야함.
	public static string[] serverUrls = {"wockr-cbt.service.example:10001", "wocjp-cbt.service.example:10001","wocus-cbt.service.example:10001"};
	/// <summary>
	/// Parallel to serverUrls, index for index; FindServerName relies on matching length and order.
	/// </summary>
	public static string[] serverName = {"KR", "JP","US"};


	public bool IsEnd()
	{
		return _isEnd;	
	}

	/// <summary>
	/// Returns the name at the first index whose host string contains the given address, e.g.
	/// 'wocjp-cbt.service.example:10001' gives 'JP'; no match gives the last name, and an empty
	/// address matches the first.
	/// </summary>
	string FindServerName(string serverUrl)
	{
		for(int i =0; i<serverUrls.Length;i++)
		{
			if(serverUrls[i].Contains(serverUrl))
			{
				return serverName[i];	
			}
		}	
		return serverName[serverName.Length - 1];
	}

	public void StartDivergenceServer ()
	{
		StartCoroutine (DivergenceCDNServerCorutine ());	
	}

	private IEnumerator DivergenceCDNServerCorutine ()
	{
		string language = ClientGlobalDefine._appInfo.getLanguage(); 
		if (language == null || language == string.Empty || language == "")
			language = "en";

		// Keeps the first two characters, so 'en-US' becomes 'en'; the value needs at least two
		// characters here.
		language = language.Substring(0, 2);
		language = language.ToLower();

		string sendUrl = string.Empty;
		string mcc = GetMccString (ClientGlobalDefine._appInfo.getMobileCountryCode ()); 
		if (mcc == string.Empty) {
			sendUrl	= string.Format ("{0}{1}", "https://cds.service.example/mcc/mcc_check_v2.php?", string.Format("searchgid={0}&searchlge={1}", "YOUR_GAME_ID", language ));
		} else {
			mcc = mcc.ToLower ();
			sendUrl = string.Format ("{0}{1}", "https://cds.service.example/mcc/mcc_check_v2.php?", string.Format ("searchgid={0}&searchmcc={1}&searchlge={2}", "YOUR_GAME_ID", mcc, language));
		}
		WWW www = new WWW(sendUrl);
		
		yield return www;

		// A failed request shows the quit dialog and ends the coroutine with _isEnd still false,
		// so the polling caller never advances.
		if (null != www.error)
		{			
			string errorMessage = Localization.Get("FailConnectServer");
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Server", errorMessage,
				ApplicationQuit);
			yield return null;
			yield break;
		}

		while(!www.isDone)
			yield return null;

		if (null != www.error)
		{			
			string errorMessage = Localization.Get("FailConnectServer");
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Server", errorMessage,
				ApplicationQuit);
			yield return null;
			yield break;
		}

		XmlDocument outputDoc = new XmlDocument();
		// With no resolver, external DTDs or entities referenced by the reply are not fetched
		// during parsing.
		outputDoc.XmlResolver = null;
		outputDoc.LoadXml(www.text);
		www.Dispose();

		XmlNode resNode = outputDoc.DocumentElement;

		// The reply must carry a result_value element with text; values other than the four cases
		// below do nothing and leave _isEnd false.
		XmlNode resultNode = resNode["result_value"];
		switch( resultNode.FirstChild.Value )
		{
		case "1":	//success
			Debug.Log("Success DivergenceServer");
			// An address saved by an earlier success wins over cloud_url, so once SERVERIP exists
			// later replies no longer change the server.
			if(PlayerPrefs.HasKey("SERVERIP"))
			{
				ClientGlobalDefine.serverIP = PlayerPrefs.GetString("SERVERIP");	
			}
			else
			{
				ClientGlobalDefine.serverIP = resNode["cloud_url"].FirstChild.Value;
			}
			ClientGlobalDefine.serverName = FindServerName (ClientGlobalDefine.serverIP);

			if( false == resNode ["cdn_url"].FirstChild.Value.Contains ("https://"))
			{
				ClientGlobalDefine.cdnIP = string.Format ("https://{0}", resNode ["cdn_url"].FirstChild.Value);
			}
			else
			{
				ClientGlobalDefine.cdnIP = resNode ["cdn_url"].FirstChild.Value;
			}

			PlayerPrefs.SetString("SERVERIP", ClientGlobalDefine.serverIP);
			PlayerPrefs.SetString("CDNURL", ClientGlobalDefine.cdnIP);

			_isEnd = true;
			break;
		case "-2":	//Redirect
			Debug.Log("Failed DivergenceServer -2 Redirect");
			// Reuses only what earlier successes saved; absent keys leave the current global
			// values as they are, yet the step still counts as finished.
			if(PlayerPrefs.HasKey("SERVERIP"))
			{
				ClientGlobalDefine.serverIP = PlayerPrefs.GetString("SERVERIP");	
			}
			if(PlayerPrefs.HasKey("CDNURL"))
			{
				ClientGlobalDefine.cdnIP = PlayerPrefs.GetString("CDNURL");	
			}
			ClientGlobalDefine.serverName = FindServerName (ClientGlobalDefine.serverIP);
			_isEnd = true;
			break;
		case "-3":	//error
			Debug.Log("Failed DivergenceServer -3 error");
			string msg = resNode["result_msg"].FirstChild.Value;

			// The message text picks the localized error: 'MCC' is checked before 'TCP', and
			// anything else gets the generic connection failure.
			if (msg.Contains("MCC")) 
			{				
				string errorMessage = Localization.Get("SearchFailedMCC");
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Server", errorMessage,
					ApplicationQuit);
			} 
			else if (msg.Contains("TCP")) 
			{
				string errorMessage = Localization.Get("SearchFailedIPAddress");
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Server", errorMessage,
					ApplicationQuit);
			} 
			else 
			{
				string errorMessage = Localization.Get("FailConnectServer");
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Server", errorMessage,
					ApplicationQuit);
			}

			break;
		case "-1":	//error
			{
				string errorMessage = Localization.Get("FailConnectServer");
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Server", errorMessage,
					ApplicationQuit);
			}
			break;
		}
	}

	/// <summary>
	/// Maps a three-digit code string to a two-letter upper-case code, e.g. '440' to 'JP'; any
	/// other input, including null, returns an empty string.
	/// </summary>
	public static string GetMccString(string code)
	{
		switch(code)
		{
		case "204":
			return "NL";
		case "222":
			return "IT";
		case "240":
			return "SE";
		case "286":
			return "TR";
		case "302":
			return "CA";
		case "310":
			return "US";
		case "404":
			return "IN";
		case "419":
			return "KW";
		case "420":
			return "SA";
		case "424":
			return "AE";
		case "440":
			return "JP";
		case "450":
			return "KR";
		case "454":
			return "HK";
		case "455":
			return "MO";
		case "460":
			return "CN";
		case "466":
			return "TW";
		case "505":
			return "AU";
		case "515":
			return "PH";
		case "525":
			return "SG";
		case "530":
			return "NZ";

		default:
			return string.Empty;
		}
	}

	public void ApplicationQuit()
	{
		ClientGlobalDefine.OpenCommunityUrl ();
		ClientGameDefine.ApplicationQuit ();
	}
}
