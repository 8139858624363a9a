using UnityEngine;

public class HelpMainButtonController : MonoBehaviour {
    private TypeHELP.HELP MyType;
    public UILabel MyButtonText;
    public UISprite MyButtonSprite;
    
    //인스턴스 매니저 재초기화시 와이프
    public void InitButtonInfo (string GetButtonName, string GetSpriteName, TypeHELP.HELP GetMyType)
    {
        MyButtonText.text = GetButtonName;
        MyButtonSprite.spriteName = GetSpriteName;
        MyButtonSprite.MakePixelPerfect();
        MyType = GetMyType;
    }

    //Type을 매핑하여 InitDescTab 실행, 우측 첫 텍스트 OverLay
    public void OnTouch_ButtonEvent ()
    {
        
        HelpPopupManager.Instance.OpenHelpPage(MyType);
    }
}
