/*
 * Displays one recipe entry. It stores the recipe ID and sets the icon, lock overlay and new mark
 * from the flags given to Set. A lock or new-mark sprite that is not assigned is skipped.
 */
using UnityEngine;

public class RecipeSlot : MonoBehaviour
{
    public UISprite iconSprite;
    public UISprite newMarkSprite;
    public UISprite lockSprite;
    public UIButton eventButton;

    private int recipeID_Key = 0;
    public int RecipeID
    {
        get { return recipeID_Key; }
        set { recipeID_Key = value; }
    }

    public void Lock(bool _lock)
    {
        if (lockSprite != null)
        {
            lockSprite.gameObject.SetActive(_lock);
        }
    }

    public void ShowNewMark(bool _new)
    {
        if ( newMarkSprite != null)
        {
            newMarkSprite.gameObject.SetActive(_new);
        }
    }
    
    /// <summary>
    /// The negated acquired flag goes to GetRecipeSprite, so that call receives true for recipes
    /// not yet acquired.
    /// </summary>
    public void Set(int _recipeID, bool _isLock, bool _isAcquired, bool _isNew)
    {
        RecipeID = _recipeID;

        ClientGameDefine.GetRecipeSprite(_recipeID, iconSprite, !_isAcquired);
        Lock(_isLock);
        ShowNewMark(_isNew);
    }

    // 선택
    public void OnClick()
    {
    }
}
