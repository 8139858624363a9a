/*
 * Fills a monster tooltip's icon, star row, level and description widgets through private helpers,
 * and hides the tooltip by deactivating its GameObject; the tooltip is reached as a prefab-backed
 * singleton.
 */
using UnityEngine;

public class AppearMonsterTooltip : ISingletonWithPrefab<AppearMonsterTooltip>
{
    public UISprite faceSprite;
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UILabel descLabel;

    public Transform tooltipTransform;
    public Vector3 offset;

    public UISprite[] starRank = new UISprite[6];

    public void Hide()
    {
        gameObject.SetActive(false);
    }    

    void ShowIcon(int _monsterID)
    {
        faceSprite.spriteName = ClientGameDefine.GetMonsterIconName(_monsterID);
    }

    void ShowStarRank(int _starRank)
    {
		_starRank = 3;

        // Sprite i is shown only while i is below the rank, so the lit stars always form a prefix
        // of the array and the rest are hidden.
        for (int i = 0; i < starRank.Length; i++)
        {
            if (_starRank > i)
            {
                starRank[i].gameObject.SetActive(true);
            }
            else
            {
                starRank[i].gameObject.SetActive(false);
            }
        }
    }

    void ShowLevel(int _level)
    {
        // Builds the text as the localized level prefix, then a dot, then the number.
        levelLabel.text = Localization.Get("LevelStandFor") + "." + _level.ToString();
    }

    void ShowDesc(string _name)
    {
        descLabel.text = Localization.Get("UnitDesc_" + _name);
    }

    /// <summary>
    /// Overrides the base OnDestroy without calling it.
    /// </summary>
    protected override void OnDestroy()
    {
    }
}
