/*
 * Account level-up popup that sets "LV.n" and the body text. On close it calls Show(false, true)
 * on the battle popup layer canvas when there is one, then deactivates itself.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupAccountLVUp : MonoBehaviour 
{
    public Text levelText;
    public Text contentText;

    public void OnClose()
    {
        if(BattleUI.Instance.layerPopupCanvas)
        {
            BattleUI.Instance.layerPopupCanvas.Show(false, true);
        }

        gameObject.SetActive(false);
    }

    public void SetLevel(int _level)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("LV.{0}", _level);
        levelText.text = sb.ToString();
    }

    public void SetContent(string _content)
    {
        contentText.text = _content;
    }
}
