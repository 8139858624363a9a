/*
 * Fills three arrays of reward icons (normal, material, EX), each with its own fill cursor.
 * InitSlotIdx resets every cursor to 0 and hides every icon, and AddRewardItem then writes the
 * next slot of the chosen array and advances that cursor. Sprites arrive through
 * GetRewardItemSprite, which writes the slot at loopIndex in the array chosen by
 * currentRewardType, so callers set both before each sprite load.
 */
using UnityEngine;

public class UIBattleRewardWindow : MonoBehaviour
{
    public enum RewardType
    {
        Normal,
        Material,
        EX
    }    

    public GameObject exRewardItemsGroup;       // EXRewardItemsGroup
    public BattleRewardItemIcon[] rewardItems;
    public BattleRewardItemIcon[] exRewardItems;
    public BattleRewardItemIcon[] rewardMaterials;

    /// <summary>
    /// Selects which array GetRewardItemSprite writes to.
    /// </summary>
    public RewardType currentRewardType { get; set; }

    public int rewardItemSlotIdx                { get; set; }
    public int exRewardItemSlotIdx              { get; set; }
    public int rewardMaterialSlotIdx            { get; set; }

    public void  InitSlotIdx()
    {
        currentRewardType                       = RewardType.Normal;
        rewardItemSlotIdx                       = 0;
        exRewardItemSlotIdx                     = 0;
        rewardMaterialSlotIdx                   = 0;

        for (int i = 0; i < rewardItems.Length; i++)
            rewardItems[i].gameObject.SetActive(false);

        for (int i = 0; i < exRewardItems.Length; i++)
            exRewardItems[i].gameObject.SetActive(false);

        for (int i = 0; i < rewardMaterials.Length; i++)
            rewardMaterials[i].gameObject.SetActive(false);
    }

    /// <summary>
    /// True once any item of any type has been added since the last InitSlotIdx.
    /// </summary>
    public bool IsCheckRewardItem()
    {
        if (rewardItemSlotIdx > 0 || rewardMaterialSlotIdx > 0 || exRewardItemSlotIdx > 0)
            return true;
        
        return false;
    }    

    /// <summary>
    /// Writes the item ID and count into the slot at the type's cursor, then advances it. Callers
    /// are expected to add no more items of a type than that array has slots. The icon is neither
    /// activated nor given a sprite here.
    /// </summary>
    public void  AddRewardItem(int _itemID, uint _itemCount, RewardType _type = RewardType.Normal)
	{
        if (_type == RewardType.Normal)
        {
            rewardItems[rewardItemSlotIdx].itemID = _itemID;
            rewardItems[rewardItemSlotIdx].SetItemCount(_itemCount.ToString());

            ++rewardItemSlotIdx;
        }
        else if (_type == RewardType.Material)
        {
            rewardMaterials[rewardMaterialSlotIdx].itemID = _itemID;
            rewardMaterials[rewardMaterialSlotIdx].SetItemCount(_itemCount.ToString());

            ++rewardMaterialSlotIdx;
        }
        else if (_type == RewardType.EX)
        {
            exRewardItems[exRewardItemSlotIdx].itemID = _itemID;
            exRewardItems[exRewardItemSlotIdx].SetItemCount(_itemCount.ToString());

            ++exRewardItemSlotIdx;
        }
    }    

    /// <summary>
    /// Slot index that the next GetRewardItemSprite call fills.
    /// </summary>
    public int loopIndex { get; set; }

    /// <summary>
    /// Builds a full-texture sprite with a centered pivot. Material icons get only the sprite,
    /// while normal and EX icons also get SetItemRank. Always returns true.
    /// </summary>
    public bool GetRewardItemSprite(Object obj, int abName)
    {
        Texture2D _texture = (Texture2D)obj;
        Sprite _sprite = Sprite.Create((Texture2D)obj, new Rect(0, 0, _texture.width, _texture.height), new Vector2(0.5f, 0.5f));        

        switch (currentRewardType) {
        case RewardType.Normal:
                rewardItems[loopIndex].SetItemSprite(_sprite);
                rewardItems[loopIndex].SetItemRank();
                break;
        case RewardType.Material:
                rewardMaterials[loopIndex].SetItemSprite(_sprite);
                break;
        case RewardType.EX:
                exRewardItems[loopIndex].SetItemSprite(_sprite);                
                exRewardItems[loopIndex].SetItemRank();
                break;
        }        

        return true;
    }

    /// <summary>
    /// Returns the first material slot whose itemID matches, or null if none does. InitSlotIdx does
    /// not clear itemID, so a slot from an earlier fill can still match.
    /// </summary>
    public BattleRewardItemIcon GetBattleRewardMaterialsElement(int _itemID)
    {
        for (int i = 0; i < rewardMaterials.Length; ++i)
        {
            if (rewardMaterials[i].itemID == _itemID)
                return rewardMaterials[i];
        }
        return null;
    }
}
