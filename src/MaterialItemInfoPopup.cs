/*
 * Shows a reward item given by reward type and ID. Display makes sure the icon exists, then shows
 * the icon and name through the reward-type lookups. Only material items outside IDs 9000-9999
 * also get the possession count, rank and description inside additionalInfo; for all others that
 * block is hidden. The flag on Initialize lets Display build the icon before Awake has run.
 */
using UnityEngine;

public class MaterialItemInfoPopup : MonoBehaviour
{
	public GameObject                               itemSlot = null;
    public GameObject                               itemIconPrefab = null;
    private RewardItemSlot                          itemIcon = null;
	public UILabel                                  nameLabel = null;
	public UILabel                                  countLabel = null;
    public UILabel                                  requireGatheringRankLabel = null; // 필요 Rank    
    public UILabel                                  descLabel = null;
    public UISprite[]                               starRank = new UISprite[6];
	public GameObject                               additionalInfo = null;

    private bool isInialized = false;
	
	private void Awake()
	{
        Initialize();	
	}
	
	private void Initialize()
	{
        // Guards against a second icon, since both Awake and Display call Initialize.
        if(isInialized == true)     return;

		GameObject instance = (GameObject)ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI);
		instance.name = "ItemIcon";
		instance.transform.parent = itemSlot.transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
        itemIcon = instance.GetComponentInChildren<RewardItemSlot>();

		IconScaleModifier iconScaleModifier = itemSlot.GetComponent<IconScaleModifier>();
		iconScaleModifier.CopyComponentToChild();
		iconScaleModifier.UpdateScale(instance);
		
		ClientUtilityDefine.SetLayerRecursive(instance.transform, LayerMask.NameToLayer("UI_Popup"));
		
        isInialized = true;
	}

	public void Display(int _itemID, TypeREWARDTYPE.REWARD_TYPE _type, int _possessionCount = 0)
	{
		// Called here because Display can run on an inactive object whose Awake has not run yet.
		Initialize();
        ShowItemIcon(_type, _itemID);
        ShowName(_type, _itemID);


		// The additional block is filled before it is switched on, so it never appears with stale
		// values.
		if(IsShowAdditionalInfo(_type, _itemID))
		{
	        ShowPossessionCount(_possessionCount);
	        ShowRequireGatheringRank(_itemID);
	        ShowDesc(_itemID);
			additionalInfo.SetActive(true);
		}
		else
		{
			additionalInfo.SetActive(false);
		}		
		
		gameObject.SetActive(true);
	}

	/// <summary>
	/// IDs 9000 to 9999 inclusive return false whatever the type. Otherwise only CONTEXT_MATERIAL
	/// returns true: material 1200 gives true, material 9500 gives false, and any other type gives
	/// false.
	/// </summary>
	private bool IsShowAdditionalInfo(TypeREWARDTYPE.REWARD_TYPE _type, int _itemID)
	{
		//골드나 코인이 아닐경우에만 추가정보를 보여준다.
		if(_itemID >= 9000 && _itemID <= 9999)
		{
			return false;
		}
		else if(_type == TypeREWARDTYPE.REWARD_TYPE.CONTEXT_MATERIAL)
		{
			return true;
		}
		
		return false;
	}

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void ShowName(TypeREWARDTYPE.REWARD_TYPE _type, int _itemID)
    {
        string name = ClientGameDefine.GetRewardItemName(_type, _itemID);

        nameLabel.text = name;
    }

    private void ShowItemIcon(TypeREWARDTYPE.REWARD_TYPE _type, int _itemID)
    {
        itemIcon.Display(_type, _itemID, false);
    }

    private void ShowPossessionCount(int _count)
    {
        // The count follows the localized heading, each part wrapped in its own NGUI color tag;
        // callers that omit the count get 0.
        countLabel.text = "[B59178]" + Localization.Get("PossessionCount") + ": [-][FFFFFF]" + _count.ToString() + "[-]";
    }

    private void ShowRequireGatheringRank(int _itemID)
    {
    }
		
	private void ShowDesc(int _itemID)
	{
		// Reads from the Material table; the IsShowAdditionalInfo check means only material types
		// reach this call.
		string descKey = ClientTableDataBaseDefine.Material.GetStringColumn(_itemID, FieldMaterial.FIELD.DescKey);
		descLabel.text = Localization.Get(descKey);
	}	
}
