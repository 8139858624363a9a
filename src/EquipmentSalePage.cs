/*
 * Page shown over a blurred image of the previous screen; OnOpenPage sets that texture and the
 * page to return to, then activates itself.
 */
using UnityEngine;

public class EquipmentSalePage : RevertiblePage {

    public UITexture blurTexture_;
    public InventoryItemSlot itemSlot_;

    protected override  void OnEnable()
    {
        base.OnEnable();
    }

    public void OnOpenPage(Texture blurTexture, GameObject prevPage)
    {
        blurTexture_.mainTexture    =   blurTexture;
        this.prevPage               =   prevPage;

        gameObject.SetActive(true);
    }
}
