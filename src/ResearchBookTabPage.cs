/*
 * A recipe book tab page that, once in Awake, hooks a click handler onto every RecipeSlot in seven
 * rank tables; a click shows the shared ResearchBookPopup and refreshes it. Each enable selects
 * the blacksmith tab, deselects the enchanting tab and refreshes. Both tab buttons also only
 * refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResearchBookTabPage : BaseTabPage
{
    public UIToggle blackSmithTabButton;
    public UIToggle enchantingTabButton;

    public UILabel blackSmithCountLabel;
    public UILabel enchantingCountLabel;

    public UISprite newMarkBlacksmith;
    public UISprite newMarkEnchanter;

    public UITable tableRankE;
    public UITable tableRankD;
    public UITable tableRankC;
    public UITable tableRankB;
    public UITable tableRankA;
    public UITable tableRankS;
    public UITable tableRankSS;

    public UILabel rankELabel;
    public UILabel rankDLabel;
    public UILabel rankCLabel;
    public UILabel rankBLabel;
    public UILabel rankALabel;
    public UILabel rankSLabel;
    public UILabel rankSSLabel;

    public ResearchBookPopup researchBookPopup;

    void Awake()
    {
        Initialize();
    }

    void OnEnable()
    {
        blackSmithTabButton.Set(true);
        enchantingTabButton.Set(false);
        RefreshAll();
    }

    void Initialize()
    {
        AddIconEvent(tableRankE);
        AddIconEvent(tableRankD);
        AddIconEvent(tableRankC);
        AddIconEvent(tableRankB);
        AddIconEvent(tableRankA);
        AddIconEvent(tableRankS);
        AddIconEvent(tableRankSS);
    }

    /// <summary>
    /// Null tables and children without a RecipeSlot are skipped; because this runs only from
    /// Awake, each button gets its delegate once.
    /// </summary>
    void AddIconEvent(UITable _table)
    {
        if (_table == null)
        {
            return;
        }

        List<Transform> childIcons = _table.GetChildList();
        for (int i = 0; i < childIcons.Count; i++)
        {
            RecipeSlot recipeSlot = childIcons[i].GetComponent<RecipeSlot>();
            if (recipeSlot == null)
            {
                continue;
            }

            // The delegate names OnClickRecipeIcon by string and binds the slot's own GameObject
            // as its one parameter, so renaming that method or changing its parameter type stops
            // the click from reaching it.
            EventDelegate eventDelegate = new EventDelegate(this, "OnClickRecipeIcon");
            eventDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(childIcons[i].gameObject, typeof(GameObject));
            EventDelegate.Add(recipeSlot.eventButton.onClick, eventDelegate);
        }
    }

    public override void RefreshAll()
    {
        base.RefreshAll();

        DisplayRecipeList();
    }

    void DisplayRecipeList()
    {
    }

    bool IsLock(int _recipeID)
    {
        return true;
    }

    /// <summary>
    /// Returns quietly if the clicked object is null or carries no RecipeSlot; otherwise the popup
    /// is shown and then refreshed.
    /// </summary>
    void OnClickRecipeIcon(GameObject _recipeIcon)
    {
        if (_recipeIcon == null)
        {
            return;
        }

        RecipeSlot recipeSlot = _recipeIcon.GetComponent<RecipeSlot>();
        if (recipeSlot == null)
        {
            return;
        }

        researchBookPopup.Show();
        researchBookPopup.RefreshAll();
    }
    #region Button Event
    public void OnClickBlacksmithTab()
    {
        RefreshAll();
    }

    public void OnClickEnchantTab()
    {
        RefreshAll();
    }
    #endregion Button Event
}
