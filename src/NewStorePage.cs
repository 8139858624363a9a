/*
 * Store page built on RevertiblePage. Opening it only activates the object and ignores the blur
 * texture, and a refresh also triggers the resource menu's back action.
 */
using UnityEngine;



public class NewStorePage : RevertiblePage
{
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    void OnDisable()
    {

    }

    public override void OnOpenPage(Texture blurTexture)
    {
        gameObject.SetActive(true);
    }
    public override void RefreshAll()
    {
        base.RefreshAll();
        ResourceMenu.Instance.OnClickBackButton();
    }
}
