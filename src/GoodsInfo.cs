/*
 * Shows currency amounts in a row of ItemCategoryEnumType slots. SetGoodsList assigns a cost type
 * to each slot in order and hides the rest. UpdateInfo rewrites every slot's icon and value from
 * AccountDataManager; it runs on enable when the item atlas is loaded and again in every
 * LateUpdate. Text written by PartialUpdateInfo is therefore overwritten in that frame's
 * LateUpdate for every type that UpdateInfo's switch handles.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoodsInfo : MonoBehaviour 
{
	#region Public Variables
	//================================================================
	public	ItemCategoryEnumType[]		itemCategory;
	public	GameObject					backButton;
    public GameObject settingButton;
    public GameObject chattingButton;
	#endregion
	void OnEnable()
	{
		if (AtlasManager.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM) != null)
		{
			UpdateInfo();
		}
	}

    public void SetBackButton(bool visible)
    {
        if (backButton)
            backButton.gameObject.SetActive(visible);
    }

	public void SetSettingButton(bool visible)
	{
        if (settingButton)
            settingButton.gameObject.SetActive(visible);    
	}
    
    public void SetChattingButton(bool visible)
    {
        if (chattingButton)
            chattingButton.gameObject.SetActive(visible);    
    }

	public void SetGoodsList(List<TypeCOSTTYPE.COST_TYPE> goodsList)
	{
		// Every slot is hidden first, so slots left over from an earlier, longer list do not stay
		// visible.
		for (int i = 0; i < itemCategory.Length; ++i)
		{
			itemCategory[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < goodsList.Count; ++i)
		{
			// Entries beyond the slot count are dropped: with 5 goods and 4 slots, only the first
			// 4 are shown.
			if (itemCategory.Length < (i + 1))
			{
				break;
			}

			itemCategory[i].gameObject.SetActive(true);
			itemCategory[i].type_ = goodsList[i];
		}
		
		UpdateInfo();
	}

	public void UpdateInfo()
	{
		ItemCategoryEnumType itemcategory;

		// Hidden slots are refreshed as well, because the loop covers the whole array.
		for (int i = 0; i < itemCategory.Length; ++i)
		{
			
			itemcategory = itemCategory[i].gameObject.GetComponent<ItemCategoryEnumType>();
			itemcategory.itemIcon_.spriteName = ClientGameDefine.GetGoodsIcon(itemcategory.type_,itemcategory.itemIcon_);
			switch (itemcategory.type_)
			{
				case TypeCOSTTYPE.COST_TYPE._GOLD:
					itemcategory.itemValue_.text = string.Format("{0:n0}",AccountDataManager.gold);
					break;
				case TypeCOSTTYPE.COST_TYPE._GARNET:
					// Both garnet types show the same total, the sum of paid and free garnet.
					itemcategory.itemValue_.text = string.Format("{0:n0}",AccountDataManager.garnet + AccountDataManager.freegarnet);
					break;
				case TypeCOSTTYPE.COST_TYPE._FREEGARNET:
					itemcategory.itemValue_.text = string.Format("{0:n0}",AccountDataManager.garnet + AccountDataManager.freegarnet);
					break;
                case TypeCOSTTYPE.COST_TYPE._CRYSTAL:
                    itemcategory.itemValue_.text = string.Format("{0:n0}", AccountDataManager.crystal);
                    break;
				case TypeCOSTTYPE.COST_TYPE._FRIENDSHIP:
					itemcategory.itemValue_.text = string.Format("{0:n0}",AccountDataManager.friendship_point);
					break;
				case TypeCOSTTYPE.COST_TYPE._ARENACOIN:
					itemcategory.itemValue_.text = string.Format("{0:n0}", AccountDataManager.arenaCoin);
					break;
				case TypeCOSTTYPE.COST_TYPE._KEY:
					// The key slot shows current/max. Below the maximum, it adds an NGUI colour
					// tag and AccountKeyManager's remaining time, so 3 of 5 shows "3/5" followed
					// by the time.
					if (AccountDataManager.mandolin >= AccountDataManager.maxMandolin)
					{
						itemcategory.itemValue_.text = string.Format("{0:n0}",AccountDataManager.mandolin) + "/" + AccountDataManager.maxMandolin;
					} 
					else
					{
						itemcategory.itemValue_.text = string.Format("{0:n0}",AccountDataManager.mandolin) + "/" + AccountDataManager.maxMandolin + "[FF0000FF] " + AccountKeyManager.Instance.GetRemainTime();
					}
					break;
				default:
					break;
			}
			itemcategory.itemIcon_.MakePixelPerfect();
		}
	}

	public void PartialUpdateInfo(TypeCOSTTYPE.COST_TYPE type, int count)
	{
		ItemCategoryEnumType itemcategory;

		for (int i = 0; i < itemCategory.Length; ++i)
		{
			itemcategory = itemCategory[i].gameObject.GetComponent<ItemCategoryEnumType>();

			// Only slots of the given type change, and every slot sharing that type is updated.
			if (itemcategory.type_ != type)
				continue;

			if (itemcategory.type_ == TypeCOSTTYPE.COST_TYPE._KEY)
			{
				if (AccountDataManager.mandolin >= AccountDataManager.maxMandolin)
				{
					itemcategory.itemValue_.text = string.Format("{0:n0}",AccountDataManager.mandolin) + "/" + string.Format("{0:n0}",AccountDataManager.maxMandolin);
				}
				else
				{
					// The passed count replaces AccountDataManager.mandolin only in this
					// below-maximum branch, and the colour tag differs from the one UpdateInfo
					// uses.
					itemcategory.itemValue_.text = string.Format("{0:n0}",count) + "/" + AccountDataManager.maxMandolin + "[a4fffc] " + AccountKeyManager.Instance.GetRemainTime();
				}
			} 
			else
			{
				itemcategory.itemValue_.text = string.Format("{0:n0}",count);

			}

		}
	}

    void LateUpdate()
    {
        UpdateInfo();   
    }
}
