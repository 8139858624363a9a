/*
 * Unit slot that loads a hero's face texture from an asset bundle and shows up to six star-rank
 * sprites. Display starts a load only when the face texture is empty, so a reused slot keeps the
 * first icon it got. isLoadComplete turns false when a load starts and true once the callback
 * assigns the texture.
 */
using UnityEngine;

public class HeroSlot_AssetBundleIcon : UnitSlot
{
    [HideInInspector]
    public bool isLoadComplete = false;

    public UISprite[] heroStarRank = new UISprite[6];

    public override void Display(long _heroID)
    {
        // The key is cast to int for the icon and bundle name lookups.
        if (faceTexture != null && faceTexture.mainTexture == null)
            LoadIcon((int)_heroID);

        gameObject.SetActive(true);
    }

    public void LoadIcon(int _heroID)
    {
        isLoadComplete = false;

        string iconName = ClientGameDefine.GetHeroIconName(_heroID);
        string bundleName = ClientGameDefine.GetHeroIconBundleName(_heroID);

        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(
            bundleName, iconName, OnCompleteHeroIcon, SafeInstantiater.InstantiateType.UI, false, ABLoadingType.None));
    }

    bool OnCompleteHeroIcon(Object obj, string abName)
    {
        Texture2D texture = (Texture2D)obj;
        // If faceTexture is gone, the callback returns false and isLoadComplete stays false.
        if (faceTexture == null)
        {
            return false;
        }

        faceTexture.mainTexture = texture;
        isLoadComplete = true;
        return true;
    }

    public override void ShowStarRank(int count)
    {
        // Counts above 6 are ignored and the stars keep their state. Otherwise the first count
        // sprites are shown and the rest hidden; e.g. 3 shows 0 to 2 and hides 3 to 5, and 0 or
        // less hides all.
        if (6 < count) return;

        for (int i = 0; i < heroStarRank.Length; i++)
        {
            if (count > i)
            {
                heroStarRank[i].gameObject.SetActive(true);
            }
            else
            {
                heroStarRank[i].gameObject.SetActive(false);
            }
        }
    }
}
