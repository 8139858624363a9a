/*
 * Opens the battle chat window. The first touch instantiates the window and stores it on the
 * global chat manager, and later touches reactivate the stored instance. Both paths enable the
 * touch blocker and call OnBattleScene on the inner ChatWindow3 manager.
 */
using UnityEngine;

public class BattleUIChatButtonEvent : MonoBehaviour
{
    //채팅창
    public GameObject _ChatWindow3;

    ChatManager _MyManager;


    public void OnTouch()
    {
        // Only acts inside a battle scene, since the touch blocker lives on BattleUI.
        if (BattleUI.Instance == null)
            return;

        //터치 방지 박스 ON
        BattleUI.Instance.dontTouch.SetActive(true);

        if (ISingletonDontDestroy<GlobalChattingManager>.Instance._BattleChatObject == null)
        {
            ISingletonDontDestroy<GlobalChattingManager>.Instance._BattleChatObject = (GameObject)Instantiate(_ChatWindow3);

            ISingletonDontDestroy<GlobalChattingManager>.Instance._BattleChatObject.SetActive(true);

            _MyManager = _ChatWindow3.transform.FindChild("ChatWindow3").GetComponent<ChatManager>();

            _MyManager = ISingletonDontDestroy<GlobalChattingManager>.Instance._BattleChatObject.transform.FindChild("ChatWindow3").GetComponent<ChatManager>();

            _MyManager.OnBattleScene(_MyManager.gameObject);
        }
        else
        {
            ISingletonDontDestroy<GlobalChattingManager>.Instance._BattleChatObject.SetActive(true);

            _MyManager.OnBattleScene(_MyManager.gameObject);
        }
    }
}
