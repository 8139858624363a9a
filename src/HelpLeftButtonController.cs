/*
 * One left-side entry on the help description tab. It stores the entry's display name and its
 * text. Clicking it asks HelpPopupManager to show that text on the right card, which resets every
 * entry to unselected, and then reselects this entry. Hover-off reapplies the stored state.
 */
using UnityEngine;

public class HelpLeftButtonController : MonoBehaviour {
    public UILabel MyButtonName;
    public GameObject SelectedBackgroundObject;

    private string MyButtonText;
    private string MyLocalKeyValue;
    private bool isSelected;

   //HelpPopupManager.cs의 InitDescTab에서 설정된 LocalizationKey의 List를 뽑고
   //InitButton의 생성자를 통해 초기화시켜준다.
    public void InitButton (string GetButtonName, string GetLocalKeyValue)
    {
        MyButtonText = GetButtonName;
        MyButtonName.text = MyButtonText;
        MyLocalKeyValue = GetLocalKeyValue;
    }

    public void ButtonTabEvent ()
    {
        HelpPopupManager.Instance.SetRightCard(MyLocalKeyValue);
        // Must come after SetRightCard, because that call resets every button to unselected.
        SetButtonState(true);
    }

    //1. 버튼의 상태를 조정 (Textcolor, Select Mark) 
    public void SetButtonState(bool isSelect = false)
    {
        if (isSelect)
        {
            isSelected = true;
            SelectedBackgroundObject.SetActive(true);
            // NGUI colour markup: [rrggbb] starts the colour and [-] ends it.
            MyButtonName.text = "[1c1c1c]" + MyButtonText + "[-]";
            MyButtonName.effectStyle = UILabel.Effect.Outline;
            MyButtonName.effectColor = new Color(255f, 255f, 255f);
        }
        else
        {
            isSelected = false;
            SelectedBackgroundObject.SetActive(false);
            MyButtonName.text = "[ffd791]" + MyButtonText + "[-]";
            MyButtonName.effectStyle = UILabel.Effect.None;

        }
    }

    //2. 마우스 OverLay시 버튼의 상태가 해제되는 것을 방지
    public void HoverOffCall()
    {
        SetButtonState(isSelected);
    }
}
