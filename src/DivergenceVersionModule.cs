/*
 * Fetches version.gvs from the content host chosen by the server lookup and decides from its JSON
 * whether this build may continue. The coroutine walks the 'main' array, handling each entry whose
 * devicetype is 'AD' until one accepts the client. A 'service' entry only checks versions, while
 * 'review' and 'qa' entries also redirect serverIP and cdnSubAddress. IsEnd turns true before
 * parsing and back to false when a version mismatch raises the update dialog. Nothing yields after
 * that point, so a polling caller sees only the final value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class DivergenceVersionModule : MonoBehaviour
{
	private bool _isEnd = false;

	public bool IsEnd ()
	{
		return _isEnd;		
	}

	public void StartDivergenceVersion ()
	{
		StartCoroutine (DivergenceVersionCorutine ());	
	}

	private IEnumerator DivergenceVersionCorutine ()
	{

		string sendUrl	= string.Format ("{0}/version.gvs", ClientGlobalDefine.cdnIP);
		

		WWW www = new WWW(sendUrl);
		yield return www;
		
		if (null != www.error)
		{			
			{
				string errorMessage = Localization.Get("FailConnectServer");
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Server", errorMessage,
					ApplicationQuit);
			}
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

		// When the client's view version is '1.0.0', service entries never raise the update
		// dialog, and review or qa entries accept their first listed version.
		bool isReviewForciblyVersionForPurchaseTest = ClientVersion.GetCurViewVersion () == "1.0.0";

		_isEnd = true;
		// Whitespace around the text is trimmed before parsing; the root must be an object holding
		// a 'main' list.
		Dictionary<string, object> JSON = MiniJSON.Json.Deserialize( www.text.Trim() ) as Dictionary<string, object>;
		
		List<object> mainJSON = JSON["main"] as List<object>;
		for(int i = 0; i < mainJSON.Count; i++)
		{
			Dictionary<string, object> SubJSON = mainJSON[i] as Dictionary<string, object>;
			string deviceType = SubJSON["devicetype"] as string;
			if(deviceType == "AD")
			{
				if( false == SubJSON.ContainsKey("kind") )
				{
					ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Error", "Search Failed Kind", ApplicationQuit);
				}
				
				if( false == SubJSON.ContainsKey("version") )
				{
					ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Error", "Search Failed Version", ApplicationQuit);	
				}
				
				string kind = SubJSON["kind"] as string;
				List<object> versionJSON = SubJSON["version"] as List<object>;

				// Becomes true when an entry accepts the client; it ends the outer loop below.
				bool someVersion = false;
				switch(kind)
				{
				case "service":
				{
					int nVersionCount = 0;
					while( nVersionCount < versionJSON.Count )
					{
						string version = versionJSON[nVersionCount] as string;
						// Results are read as: -1 raises the update dialog, 1 accepts, anything
						// else (or -1 under the 1.0.0 rule) tries the next listed version. A
						// service entry with no accepted version leaves _isEnd true and the loop
						// goes on.
						int resultVersion = ClientVersion.compareVersion(version);
						//버전체크에서 버전이 안맞는  경우를 대비하여 아예 아무 처리도 하지 않도록 함.
						//아닐 경우에는 강제종료함.
						if( -1 == resultVersion && false == isReviewForciblyVersionForPurchaseTest )
						{
							// Clearing the flag keeps the caller waiting while the dialog's button
							// opens the store and quits; break leaves only the while loop.
							_isEnd = false;
							ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Server", Localization.Get("msg_invalid_game_version"), 
								ApplicationUpdate);
							break;
						}
								
						if(1 == resultVersion)
						{
							someVersion = true;
							break;
						}
						nVersionCount++;
					}

				}
					break;	
				case "review":
				{
					if( false == SubJSON.ContainsKey("serverurl") )
					{
						ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Error", "Search Failed serverurl", ApplicationQuit);	
					}

					if( false == SubJSON.ContainsKey("cdnsuburl") )
					{
						ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Error", "Search Failed cdnsuburl", ApplicationQuit);	
					}

					{
						int nVersionCount = 0;
						while(  nVersionCount < versionJSON.Count )
						{
							string version = versionJSON[nVersionCount] as string;
							int resultVersion = ClientVersion.compareVersion(version);
							if( 1 == resultVersion || true == isReviewForciblyVersionForPurchaseTest )
							{
								ClientGlobalDefine.serverIP			= SubJSON["serverurl"] as string;
								// Review prefixes the sub-address with '/', e.g. 'rv' becomes
								// '/rv', while qa below stores it as given.
								ClientGlobalDefine.cdnSubAddress	= string.Format("/{0}", SubJSON["cdnsuburl"] as string);
								someVersion = true;
								break;
							}
							nVersionCount++;
						}
					}
				}
					break;	
				case "qa":
				{
					if( false == SubJSON.ContainsKey("serverurl") )
					{
						ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Error", "Search Failed serverurl", ApplicationQuit);	
					}

					if( false == SubJSON.ContainsKey("cdnsuburl") )
					{
						ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Error", "Search Failed cdnsuburl", ApplicationQuit);	
					}

					{
						int nVersionCount = 0;
						while( nVersionCount < versionJSON.Count  )
						{
							string version = versionJSON[nVersionCount] as string;
							int resultVersion = ClientVersion.compareVersion(version);
							if( 1 == resultVersion || true == isReviewForciblyVersionForPurchaseTest )
							{
								ClientGlobalDefine.serverIP = SubJSON["serverurl"] as string;
								ClientGlobalDefine.cdnSubAddress	= string.Format("{0}", SubJSON["cdnsuburl"] as string);
								someVersion = true;
								break;
							}
							nVersionCount++;
						}
					}

					// Only qa raises the update dialog when no listed version is accepted; an
					// unmatched review entry leaves _isEnd true.
					if(	false == someVersion )
					{
						_isEnd = false;
						ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Server", Localization.Get("msg_invalid_game_version"), 
							ApplicationUpdate);
					}
				}
					break;
				}

				// The first accepting AD entry wins; later entries are not read.
				if(someVersion)
					break;
			}
		}
	}

	public void ApplicationQuit()
	{
		ClientGlobalDefine.OpenCommunityUrl ();
		ClientGameDefine.ApplicationQuit ();
	}
	/// <summary>
	/// Dialog callback for a version mismatch: opens the store page, then quits.
	/// </summary>
	public void ApplicationUpdate()
	{
		ClientGlobalDefine.OpenMarketUrl ();
		ClientGameDefine.ApplicationQuit ();
	}
}
