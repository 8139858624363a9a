/*
 * Confirms a change of representative hero by showing the current and target heroes side by side.
 * The two slots are created on the first opening and reused after that.
 */
using UnityEngine;

public class RepresentHeroPopup : LobbyPopup
{
    public GameObject   heroPrefab_;
    public Transform    beforePos_;
    public Transform    afterPos_;

    HeroSlot            beforeSlot_;
    HeroSlot            afterSlot_;

    HeroSettingPage     heroSettingPage_;

    public void OnOpenPopup(long currentHeroUniqueKey, long targetHeroUniqueKey, HeroSettingPage page)
    {
        GameObject go = null;

        heroSettingPage_ = page;

        if (beforeSlot_ == null)
        {
            go = ClientGameDefine.CreateDynamicObject(heroPrefab_, beforePos_, SafeInstantiater.InstantiateType.None);
            beforeSlot_ = go.gameObject.GetComponent<HeroSlot>();
        }

        beforeSlot_.Display(currentHeroUniqueKey, true);
        
        if (afterSlot_ == null)
        {
            go = ClientGameDefine.CreateDynamicObject(heroPrefab_, afterPos_, SafeInstantiater.InstantiateType.None);
            afterSlot_ = go.gameObject.GetComponent<HeroSlot>();
        }

        afterSlot_.Display(targetHeroUniqueKey);
        
        gameObject.SetActive(true);
    }

    public void OnClickConfirm()
    {
        if (heroSettingPage_ == null)
            return;

        // Sends the change request with the target slot's key and passes the page's
        // DoChangeRepresentHero as the callback, then hides. With no page set, confirm does
        // nothing and the popup stays open.
        heroSettingPage_.SendChangeRepresentativeHeroReq(afterSlot_.uniqueKey, new HeroSettingPage.ChangeRepresent(heroSettingPage_.DoChangeRepresentHero));

        gameObject.SetActive(false);

    }

    public void OnClickCancel()
    {
        gameObject.SetActive(false);
    }
}
