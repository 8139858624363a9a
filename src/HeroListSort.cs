/*
 * Drives sorting of the acquired hero list from UI controls. Button handlers and OnSortingSetType
 * choose an order type; OnSorting stores it, sets both labels from its localization key, and asks
 * AcquiredUnitList to sort using the current direction and deck-front setting, then tells the
 * scroll handler if there is one. OnAscendingOrder flips the direction and sorts again.
 * OnSoringReSet restores Hero in ascending order, rebuilds the sort list for a condition and
 * sorts. Each enable sets the type back to Hero and, when OrderInit is set, resets the toggles.
 */
using UnityEngine;

public class HeroListSort : MonoBehaviour
{
    /// <summary>
    /// Current order type, kept so that direction flips and plain refreshes sort again by the same
    /// key.
    /// </summary>
    ClientGameDefine.OrederType _currentSortType;
    public UILabel[] currentSortingLabels_;
    public bool _ascendingOrder = true;

    public GameObject _ascendingButton;

    public HeroScrollHandler scrollHandler;

	public UIToggle[] toggles;

    public bool OrderInit = true;

    public bool DeckFront = false;

    /// <summary>
    /// One-shot flag: the next OnSorting uses it in place of DeckFront and then clears it.
    /// </summary>
    bool oneDeckFront = false;

    public void OnEnable()
    {
        _currentSortType = ClientGameDefine.OrederType.Hero;
        if(OrderInit == true)
            InitSortButton();
    }

    public void InitSortButton()
    {
        if (toggles == null || toggles.Length <= 0)
            return;

        // The enum value is used as an index, so toggles must follow the order of OrederType.
        toggles[(int)_currentSortType].startsActive = true;
        toggles[(int)_currentSortType].Set(true);


        // Toggle 0's active marker is shown and every other toggle's is hidden, whatever
        // _currentSortType is; the visuals assume Hero sits at index 0.
        toggles[0].GetComponent<UIToggledObjects>().activate[0].gameObject.SetActive(true);
        toggles[0].GetComponent<UIToggledObjects>().deactivate[0].gameObject.SetActive(false);

        for (int i = 1; i< toggles.Length; i++)
        {
            toggles[i].GetComponent<UIToggledObjects>().activate[0].gameObject.SetActive(false);
            toggles[i].GetComponent<UIToggledObjects>().deactivate[0].gameObject.SetActive(true);
        }
    }

    public void OnDisable()
    {
        
    }

    public void Start()
    {
        // set default label
        currentSortingLabels_[0].text = Localization.Get("Hero");
        currentSortingLabels_[1].text = Localization.Get("Hero");

    }



    public void OnAscendingOrder()
    {
        // The arrow is flipped vertically: y of -1 goes with ascending and y of 1 with descending,
        // so from ascending one click gives y = 1 and descending.
        if (_ascendingOrder)
        {
            _ascendingButton.transform.localScale = new Vector3(1, 1, 1);
            _ascendingOrder = false;
        }
        else
        {
            _ascendingButton.transform.localScale = new Vector3(1, -1, 1);
            _ascendingOrder = true;
        }

        // refresh
        OnSorting(_currentSortType);
    }

    public void OnSortingSetType(ClientGameDefine.OrederType orderType)
    {
        _currentSortType = orderType;
        OnSortingByCurrent();
    }

    public void OnSoringReSet(AcquiredUnitList.Condition condition, bool deckFront = false)
    {
        _ascendingOrder = true;
        DeckFront = deckFront;

        _currentSortType = ClientGameDefine.OrederType.Hero;

        currentSortingLabels_[0].text = Localization.Get("Hero");
        currentSortingLabels_[1].text = Localization.Get("Hero");

        // Matches the arrow to the ascending state set just above.
        _ascendingButton.transform.localScale = new Vector3(1, -1.0f, 1);
        _ascendingOrder = true;

        AcquiredUnitList.Instance.ReSetSortList(condition, _currentSortType, _ascendingOrder, 0, -1);
        // deckFront is passed directly here and also kept in DeckFront, so later sorts go on using
        // it.
        AcquiredUnitList.Instance.SortHeroList(_currentSortType, _ascendingOrder, null, deckFront);
    }

    public void OnSortingByCurrent()
    {
        OnSorting(_currentSortType);
    }

    /// <summary>
    /// Sets the one-shot flag, so only this sort treats deckFront as given.
    /// </summary>
    public void OnSortingByCurrentDeckFront(bool deckFront)
    {
        oneDeckFront = deckFront;
        OnSorting(_currentSortType);
    }

    public void OnSortingByDefault()
    {
        OnSorting(ClientGameDefine.OrederType.Hero);
    }

    public void OnSortingBykind()
    {
        OnSorting(ClientGameDefine.OrederType.kind);
    }

    public void OnSortingByGrade()
    {
        OnSorting(ClientGameDefine.OrederType.Grade);
    }

    public void OnSortingByLevel()
    {
        OnSorting(ClientGameDefine.OrederType.Level);
    }

    public void OnSortingByAttribute()
    {
        OnSorting(ClientGameDefine.OrederType.Attribute);
    }

    public void OnSorting(ClientGameDefine.OrederType type)
    {
        _currentSortType = type;

        switch (_currentSortType)
        {
            case ClientGameDefine.OrederType.Hero:
                OnSorting("Hero", type);
                break;

            case ClientGameDefine.OrederType.kind:
                OnSorting("kind", type);
                break;

            case ClientGameDefine.OrederType.Grade:
                OnSorting("Grade", type);
                break;

            case ClientGameDefine.OrederType.Level:
                OnSorting("Level", type);
                break;

            case ClientGameDefine.OrederType.Attribute:
                OnSorting("Attribute", type);
                break;

            // Any other type still sorts by its own value but shows the Hero label.
            default:
                OnSorting("Hero", type);
                break;
        }
    }

    public void OnSorting(string sortingType, ClientGameDefine.OrederType type)
    {
        currentSortingLabels_[0].text = Localization.Get(sortingType);
        currentSortingLabels_[1].text = Localization.Get(sortingType);

        // When the flag is set, this single sort passes the flag, true, instead of
        // DeckFront. The flag is then cleared.
        if(oneDeckFront == true)
        {
            AcquiredUnitList.Instance.SortHeroList(type, _ascendingOrder, null, oneDeckFront);
            oneDeckFront = false;
        }
        else
        {
            AcquiredUnitList.Instance.SortHeroList(type, _ascendingOrder, null, DeckFront);
        }

        // The scroll handler is optional; without one, only the list itself is sorted.
        if (scrollHandler)
            scrollHandler.DoSorting(type);
    }
}
