/*
 * On click, sends OnClickCloseButton to owner if any script there handles it, then deactivates
 * owner; without an owner nothing happens.
 */
using UnityEngine;

public class CloseButton : MonoBehaviour
{
    public GameObject owner;

    void OnClick()
    {
        if (owner != null)
        {
            owner.SendMessage("OnClickCloseButton", SendMessageOptions.DontRequireReceiver);
            NGUITools.SetActive(owner, false);
        }
    }
}
