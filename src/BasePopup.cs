/*
 * A base popup that shows and hides by toggling its own GameObject and keeps a blurred backdrop in
 * blurTexture, taken from BackgroundBlur. OnEnable fills the backdrop on every enable when
 * alwaysCreateBlur_ is set, and otherwise only when the texture is empty. OnDisable passes through
 * to ClearBlur only in always-create mode or when the texture is already empty, so in the default
 * mode an existing blur stays for the next enable. The quit flag set by OnApplicationQuit makes
 * ClearBlur do nothing from then on.
 */
using UnityEngine;

public class BasePopup : TweenManager
{
    /// <summary>
    /// Depth passed to every CreateBlurImage call made here.
    /// </summary>
    protected const float blurDepth_ = 9f;
    public UITexture blurTexture;
    public bool alwaysCreateBlur_ = false;

    protected bool quit = false;

    void Start()
    {
        if (blurTexture)
        {
            blurTexture.width = 1380;
            blurTexture.height = 820;
        }
    }

    protected virtual void OnEnable()
    {
        if (blurTexture == null)
            return;

        if(alwaysCreateBlur_ == true)
        {
            blurTexture.mainTexture = BackgroundBlur.Instance.CreateBlurImage(blurDepth_);
        }
        else
        {
            if (blurTexture.mainTexture == null)
                blurTexture.mainTexture = BackgroundBlur.Instance.CreateBlurImage(blurDepth_);
        }
    }

    protected virtual void OnDisable()
    {
        if (blurTexture == null)
            return;

        // In the default mode an existing texture is kept for reuse and no ClearBlur runs.
        if (alwaysCreateBlur_ == false && blurTexture.mainTexture != null)
            return;

        ClearBlur();
    }

    public virtual void ClearBlur()
    {
        if (quit == true)
            return;

        if (blurTexture.mainTexture == null)
            return;

        // Only a RenderTexture is handed to DeleteBlurImage and unassigned; a texture of any other
        // type stays in place.
        if (blurTexture.mainTexture.GetType() == typeof(RenderTexture))
        {
            RenderTexture blurTex = (RenderTexture)blurTexture.mainTexture;
            if (blurTex != null)
            {
                BackgroundBlur.Instance.DeleteBlurImage(blurTex);
                blurTexture.mainTexture = null;
            }
        }
    }

    void OnApplicationQuit()
    {
        quit = true;
    }

    public virtual void RefreshAll()
    {
        // 자식에서 선언되었다면 재정의를 해주도록 해줍시다!
    }

    public bool IsShow()
    {
        return gameObject.activeSelf;
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
