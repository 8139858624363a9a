/*
 * Mirrors a press on this object onto every UIButtonColor in imgs, setting Pressed while the press
 * is held and Normal when it is released.
 */
using UnityEngine;

public class ChangeButtonColor : MonoBehaviour
{
    public UIButtonColor[] imgs;

    void OnPress(bool isPress)
    {
        if (isPress)
        {
            for (int i = 0; i < imgs.Length; i++)
            {
                imgs[i].state = UIButtonColor.State.Pressed;
            }
        }
        else
        {
            for (int i = 0; i < imgs.Length; i++)
            {
                imgs[i].state = UIButtonColor.State.Normal;
            }
        }
    }
}
