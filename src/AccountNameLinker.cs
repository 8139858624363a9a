/*
 * On click, looks up the link in the label under the last touch position.
 */
using UnityEngine;

public class AccountNameLinker : MonoBehaviour 
{
    public UILabel MyLabel;
    public GameObject ServerSelectObject;

    void OnClick()
    {
        string url = MyLabel.GetUrlAtPosition(UICamera.lastWorldPosition);
        if (url == null)
            return;
    }    
}
