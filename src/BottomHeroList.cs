/*
 * Relays taps on hero slots to a callback supplied by the caller, and redraws which pooled slot is
 * marked as the representative hero. Start registers OnClickSlotItem with the scroll handler, so
 * callbacks set through the two setters take effect on later taps and scroll changes.
 */
using UnityEngine;
using System.Collections.Generic;

// 하단 영웅리스트
public class BottomHeroList : MonoBehaviour
{
    public HeroScrollHandler _heroHandler;

    private int _cutHeroViewPageCount;
    private int _currentHeroViewPage;

    public InfiniteListPopulator _infiniteList;
    List<HeroSlot> _heroSlotList = new List<HeroSlot>();

    public UILabel _currentHeroCountLabel;    // 현재 몇번째 영웅인가
    public GameObject _heroSlotPrefeb;

    void Start()
    {
        _heroHandler.SetCallFunc(OnClickSlotItem);
    }

    /// <summary>
    /// Each enable clears the slot list and starts again from the first page.
    /// </summary>
    void OnEnable()
    {
        _heroSlotList.Clear();
        _currentHeroViewPage = 0;
    }

    public delegate void SlotItemClickCallBack(long heroUniqueKey, HeroSlot slot);
    SlotItemClickCallBack _slotItemClickCallBack;
    public void SetClickSlotItemCallBack(SlotItemClickCallBack func)
    {
        _slotItemClickCallBack = func;
    }

    public void SetScrollItemChangeCallBack(HeroScrollHandler.ScrollItemChangeCallBack func)
    {
        _heroHandler.SetScrollItemChangeCallBack(func);
    }

    public void OnClickSlotItem(GameObject obj, bool register)
    {
        HeroSlot slot = obj.GetComponent<HeroSlot>();
        // Taps on objects without a HeroSlot are ignored, and nothing is forwarded while no
        // callback is set.
        if (slot == null)
            return;

        if (_slotItemClickCallBack != null)
        {
            _slotItemClickCallBack(slot.uniqueKey, slot);
        }
    }

    public void DoChangeRepresentHero(long spawedHeroUniqueKey)
    {
        // Choosing the current representative again changes nothing.
        if(spawedHeroUniqueKey == AccountDataManager.RepresentHeroUniqueKey)
            return;

        long oldRepresentHeroUniqueKey = AccountDataManager.RepresentHeroUniqueKey;
        for (int i = 0; i < _infiniteList.ItemPool.Count; ++i)
        {
            HeroSlot slot = _infiniteList.ItemPool[i].GetComponent<HeroSlot>();
            if (slot == null)
                continue;

            // Only slots currently in the pool are redrawn, and the stored key changes only when a
            // pooled slot carries the new key.
            if (slot.uniqueKey == oldRepresentHeroUniqueKey)
            {
                slot.Display(slot.uniqueKey, false);
            }
            else if (slot.uniqueKey == spawedHeroUniqueKey)
            {
                AccountDataManager.RepresentHeroUniqueKey = spawedHeroUniqueKey;
                slot.Display(slot.uniqueKey, true);
            }
        }
    }
}
