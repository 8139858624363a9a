using UnityEngine;
// 클릭시 채팅창 열어주는 버튼
public class ChattingOpenButtonEvent : MonoBehaviour {

	/// <summary>
	/// Only turns the window on; closing it is done elsewhere.
	/// </summary>
	public GameObject _MyChattingWindow;
	
	public void OnClick () {
        _MyChattingWindow.SetActive(true);
	}
}
