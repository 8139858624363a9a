/*
 * Shows an equipment item: its icon, localized name and description, and up to six nonzero stats
 * from its EquipmentStat row. Display rejects IDs missing from the Equipment table, makes sure the
 * icon exists, fills each section and then activates the popup. Initialize is guarded by a flag
 * because Display can run before Awake on an inactive object, and Awake then runs on activation as
 * well.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ItemInfoPopup : MonoBehaviour
{
	public GameObject                               itemSlot = null;
	public GameObject                               itemIconPrefab = null;
	private RewardItemSlot                          itemIcon = null;
	public UILabel                                  nameLabel = null;
	public UILabel                                  descLabel = null;
	

    //장비 옵션 스탯	
	public UIGrid                                   itemOption = null;
	public UIGrid                                   itemOptionValues = null;

    /// <summary>
    /// Set once the icon is built; it stops a second icon being spawned when both Display and Awake
    /// call Initialize.
    /// </summary>
    private bool isInialized = false;
	
	private void Awake()
	{
        Initialize();	
	}
	
	private void Initialize()
	{
        if(isInialized == true)     return;

		GameObject instance = (GameObject)ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI);
		instance.name = "ItemIcon";
		instance.transform.parent = itemSlot.transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
        itemIcon = instance.GetComponentInChildren<RewardItemSlot>();

		// Copies the slot's IconScaleModifier to its children, then applies its scale to the new
		// icon.
		IconScaleModifier iconScaleModifier = itemSlot.GetComponent<IconScaleModifier>();
		iconScaleModifier.CopyComponentToChild();
		iconScaleModifier.UpdateScale(instance);
		
		ClientUtilityDefine.SetLayerRecursive(instance.transform, LayerMask.NameToLayer("UI_Popup"));

        isInialized = true;
	}

	public void Display(int _itemID, bool _showStat = true)
	{
        // Unknown IDs return before anything changes, so a hidden popup stays hidden.
        if( ClientTableDataBaseDefine.Equipment.Check(_itemID) == false)
        {return;}
        
        Initialize();
        ShowItemIcon(_itemID);
        ShowName(_itemID);
        ShowDesc(_itemID);

        // Zero is the value ShowStat treats as "no stats", so passing it hides both stat grids.
        if(_showStat)
        {ShowStat(_itemID);}
        else
        {ShowStat(0);}
        
        gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	private void ShowItemIcon(int _itemID)
	{
		((BaseItemSlot)itemIcon).Display(_itemID, false);
	}
	
	private void ShowName(int _itemID)
	{
		string nameKey = ClientTableDataBaseDefine.Equipment.GetStringColumn(_itemID, FieldEquipment.FIELD.NameKey);
		nameKey = Localization.Get(nameKey);
		
		nameLabel.text = nameKey;
	}
	
	private void ShowDesc(int _itemID)
	{
		string nameKey = ClientTableDataBaseDefine.Equipment.GetStringColumn(_itemID, FieldEquipment.FIELD.DescKey);
		descLabel.text = Localization.Get(nameKey);
	}
	
	private void ShowStat(int _itemID)
	{
        if(_itemID == 0)
        {
            itemOption.gameObject.SetActive(false);
            itemOptionValues.gameObject.SetActive(false);
            return;    
        }       
        
		int statID = ClientTableDataBaseDefine.Equipment.GetintColumn(_itemID, FieldEquipment.FIELD.StatusID);
		// If the stat row is missing, the method returns and both grids keep their earlier
		// contents and visibility.
		if(ClientTableDataBaseDefine.EquipmentStat.Check(statID) == false)
        {return;}
		
		int lastStat = 0;

        List<int> optionList = new List<int>();  //index용도
        List<int> optionValuesList = new List<int>(); //index에 대한 값
 
        // Field indices 0 to 21 are read as stat columns, and zero means the stat is absent. For
        // example, if column 3 holds 15 and column 7 holds 40, optionList is [3,7] and
        // optionValuesList is [15,40].
        for(int i = 0; i <= 21; i++)
        {
       		lastStat = ClientTableDataBaseDefine.EquipmentStat.GetintColumn(statID, (FieldEquipmentStatus.FIELD)i);                      
       		if(lastStat == 0)     continue;
       		
       		optionList.Add(i);
       		optionValuesList.Add(lastStat);
        }

        // With more than six nonzero stats the method returns without touching the labels.
        if(optionList.Count > 6) return;

        List<Transform> optionListTransform = this.itemOption.GetChildList();
        List<Transform> optionValuesListTransform = this.itemOptionValues.GetChildList();
        
        if(optionListTransform == null || optionListTransform.Count == 0) return;
        // There must be at least as many name labels as stats to show.
        if(optionListTransform.Count < optionList.Count) return;
              
        UILabel label,valueLabel;
        string str = string.Empty;
        for(int i=0;i<optionListTransform.Count;i++)
        {        
            Transform optionTransform = optionListTransform[i];
            Transform optionValueTransform = optionValuesListTransform[i];

            if(optionTransform == null)      continue;
            label = (UILabel)optionTransform.GetComponent<UILabel>();
            valueLabel = (UILabel)optionValueTransform.GetComponent<UILabel>();
            if(label == null)                continue;
            
            // In the example above, the first two rows show the localized names of fields 3 and 7
            // with "15" and "40", and every later row is hidden.
            if(optionList.Count > i)
            {
                NGUITools.SetActive(label.gameObject, true);
                // The enum member's name is used as the localization key.
                str = ((FieldEquipmentStatus.FIELD)optionList[i]).ToString();
                str = Localization.Get(str);
                label.text = str;
                
                NGUITools.SetActive(valueLabel.gameObject, true);
				valueLabel.text = optionValuesList[i].ToString();
            }
            else
            {
                NGUITools.SetActive(label.gameObject, false);
                NGUITools.SetActive(valueLabel.gameObject, false);
            }

        }

    	// Both grids are switched back on, undoing an earlier ShowStat(0).
    	NGUITools.SetActive(itemOption.gameObject, true);
    	NGUITools.SetActive(itemOptionValues.gameObject, true);
	}
}
