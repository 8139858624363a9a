using UnityEngine;

// 채팅 받아서 보여주는 UI
public class ChatPopupWindow : MonoBehaviour {

    //보여줄 메시지
    public UILabel _ReceiveText;
    public UILabel _StarFontText;
    //메시지가 남아 있을시간
    public byte _ShowTime = ClientGameDefine.MESSAGE_SHOW_TIME;
    //자동으로 꺼지게 해주는 시간(카운터)
    double StartTime;
    double timeNow;

    void Awake()
    {
        // Registers itself with the chat manager before hiding, so the manager can turn it on
        // later.
        ISingletonDontDestroy<GlobalChattingManager>.Instance._ChatPopupObject = gameObject;
        gameObject.SetActive(false);
    }

	
	// Update is called once per frame
	void LateUpdate () {
        timeNow = Time.realtimeSinceStartup;
        // Counts down once per real second, unaffected by time scale; the popup closes when the
        // count drops below 1.
        if (timeNow > StartTime + 1)
        {
            StartTime = timeNow;
            if (_ShowTime <1)
            {
                _ShowTime = 0;
                OnClick();
            }
            else
            {
                --_ShowTime;
            }
        }
	}
        

    //내용 입력
	public void Init(string Desc)
    {
        gameObject.SetActive(true);
        // Each new message resets the countdown to the full show time.
        _ShowTime = ClientGameDefine.MESSAGE_SHOW_TIME;
        _ReceiveText.text = Desc;
    }
    //누르면 메세지가 꺼지게 해줌
    public void OnClick()
    {
        _ShowTime = 0;
        gameObject.SetActive(false);
    }

}
