/*
 * Lights the new-info mark on every lobby menu button when the server reports new community info.
 * OffButton clears those marks.
 */
using UnityEngine;

public class FriendsLobbyNetwork : MonoBehaviour {
	public MenuButton[] _MyMenuList;
	
	// Use this for initialization
	void Start () {
		
			// In client-only mode no handler is registered, so the marks are never set.
			if(ClientGlobalDefine.clientOnly) return;
				Net.Instance.AddNetworkFunction ((int)PROTOCOL.COMMUNITY_SC_NOT_NEW_COMMUNITY_INFO, ReceiveNewCommunityInfo);

	}

	public bool ReceiveNewCommunityInfo(ClientNetwork.PacketRecv packet){
		if (packet == null) return false;

		byte NewCheck = 0;
		packet.parse<byte>(ref NewCheck);
		// Any nonzero byte counts as new info.
		if(NewCheck > 0){
			for(int i = 0;i < _MyMenuList.Length; i++){
				_MyMenuList[i].ShowNewmark(true);
			}
		}
		return true;
	}

	public void OffButton(){
			for(int i = 0;i < _MyMenuList.Length; i++){
				_MyMenuList[i].ShowNewmark(false);
			}

	}
}
