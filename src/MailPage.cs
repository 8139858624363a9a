/*
 * Page wrapper for the mail screen: on opening it sets the blurred background texture, it shows
 * the Mail goods group in the resource menu, and it forwards RefreshAll to the MailManager on the
 * same GameObject.
 */
using UnityEngine;

public class MailPage : RevertiblePage
{
	public UITexture blurTexture_ ;
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public override void ResourceMenuShow()
    {
        if (ResourceMenu.Instance != null)
        {
            ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Mail);
        }
    }

    public void OnOpenPage( Texture blurTexture ,GameObject prevPage , GameObject obj = null )
    {
      	blurTexture_.mainTexture = blurTexture;
        gameObject.SetActive(true);
    }

    public override void RefreshAll()
    {
        base.RefreshAll();
        MailManager refContentTest = GetComponent<MailManager>();

        refContentTest.RefreshCall();
    }
}
