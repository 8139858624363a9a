/*
 * Lists the player's acquired heroes in a three-column scroll grid and lets the player pick one,
 * leaving out any hero that LaboratoryManager reports as registered. Clicking a slot stores its
 * key in selectedHeroUniqueKey and redraws the list so that slot shows as checked. The select
 * button writes that key into LaboratoryManager as the research stand-by hero, then hides the
 * popup and refreshes the owning LaboratorySelectPage. The selection is cleared each time the
 * popup is enabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LaboratorySelectHeroPopup : LobbyPopup
{
    /// <summary>
    /// Slots per row; the slot count is rounded up to a multiple of this.
    /// </summary>
    private const int heroListColumCount = 3;

    public UILabel selectedHeroNameLabel;
    private UIScrollView uiScrollView;
    private DynamicScrollViewList dynamicScrollList;

    /// <summary>
    /// Key of the hero picked in this popup; 0 means none is picked.
    /// </summary>
    private long selectedHeroUniqueKey;

    public HeroSlot registeredHeroIcon;
    public UILabel registeredHeroEffectLabel;

    public ResearchStartPopup researchStartPopup;
    public LaboratorySelectPage laboratorySelectPage;

    void Awake()
    {
        uiScrollView = GetComponentInChildren<UIScrollView>();
        dynamicScrollList = GetComponentInChildren<DynamicScrollViewList>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        selectedHeroUniqueKey = 0;

        RefreshAll();
    }

    public override void RefreshAll()
    {
        base.RefreshAll();

        DisplayHeroList();

        DisplaySelectedHeroInfo();
    }

    /// <summary>
    /// Appends every key in _heroList that is not registered to _filterdHeroList, keeping the
    /// sorted order; it does not clear the target list first.
    /// </summary>
    private void FilteringUnderResearchHero(ref List<long> _heroList, ref List<long> _filterdHeroList)
    {
        for (int i = 0; i < _heroList.Count; ++i)
        {
            if (LaboratoryManager.IsRegisterdHero(_heroList[i]))
            {
                //current research standy hero
                continue;
            }

            _filterdHeroList.Add(_heroList[i]);
        }
    }

    private void DisplayHeroList()
    {
        // Re-sorts the acquired list for heroes before it is read, so GetSortedUnitList returns
        // keys in that order.
        ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.NONE, ClientGameDefine.OrederType.Hero);

        List<long> heroList = new List<long>();
        ISingletonDontDestroy<AcquiredUnitList>.Instance.GetSortedUnitList(ref heroList);

        List<long> filterdHeroList = new List<long>();
        FilteringUnderResearchHero(ref heroList, ref filterdHeroList);

        // Rounds the hero count up to whole rows. For example, 7 heroes give 7/3 = 2 plus 1 = 3
        // rows and 9 slots, while 0 heroes give 0 slots.
        int row = 0;
        if ((filterdHeroList.Count % heroListColumCount) == 0)
        {
            row = (filterdHeroList.Count / heroListColumCount);
        }
        else
        {
            row = (filterdHeroList.Count / heroListColumCount) + 1;
        }

        int arrayIndes = row * heroListColumCount;

        // The slots are built while the scroll list has no items or the slot count changes, so
        // other refreshes reuse the slots that already exist.
        if (dynamicScrollList.items.Count == 0 || dynamicScrollList.itemCount != arrayIndes)
        {
            dynamicScrollList.InitScrollList(arrayIndes, arrayIndes);
        }

        for (int i = 0; i < dynamicScrollList.items.Count; i++)
        {
            HeroSlot acquiredHeroIcon = dynamicScrollList.items[i].GetComponent<HeroSlot>();
            if (acquiredHeroIcon == null)
                continue;

            //data bridge
            if (i < filterdHeroList.Count)
            {
                acquiredHeroIcon.Display(filterdHeroList[i]);

                if (filterdHeroList[i] == selectedHeroUniqueKey)
                {
                    acquiredHeroIcon.SetChecked(true);
                }
            }
            else
            {
                acquiredHeroIcon.Display(0);
            }

            // Each slot's click calls OnSelectHero by name and passes the slot's own GameObject,
            // so the handler can read that slot's key.
            EventDelegate onClickSlot = new EventDelegate(this, "OnSelectHero");
            onClickSlot.parameters[0] = ClientUtilityDefine.MakeParameter(acquiredHeroIcon.gameObject, typeof(GameObject));
            EventDelegate.Add(acquiredHeroIcon.eventButton.onClick, onClickSlot);

            dynamicScrollList.items[i].SetActive(true);

            ClientUtilityDefine.SetLayerRecursive(acquiredHeroIcon.transform, LayerMask.NameToLayer("UI_Popup"));
        }

        uiScrollView.ResetPosition();
    }

    private void DisplaySelectedHeroInfo()
    {
    }

    public void OnSelectHero(GameObject _heroGameObject)
    {
        HeroSlot acquiredHeroIcon = _heroGameObject.GetComponent<HeroSlot>();
        selectedHeroUniqueKey = acquiredHeroIcon.uniqueKey;

        // The whole list is redrawn after a pick so the chosen slot is checked.
        RefreshAll();
    }

    public void OnClickSelect()
    {
        // The key is written before the stat lookup, so it stays set even when no server stat is
        // found and the popup stays open.
        LaboratoryManager.ResearchStandByhHeroUniqueKey = selectedHeroUniqueKey;

        ServerStat heroServerStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(selectedHeroUniqueKey);
        if (heroServerStat == null)
        {
            return;
        }

        Hide();
        laboratorySelectPage.RefreshAll();
    }

    public void OnClickRegisteredHeroIcon()
    {
        // Clears both the stand-by key and its rank, then redraws this popup.
        LaboratoryManager.ResearchStandByhHeroUniqueKey = 0;
        LaboratoryManager.ResearchStandByhHeroRank = 0;

        RefreshAll();
    }
}
