/*
 * Holds inspector references for one cost-type entry's icon, value label and related UI.
 */
using UnityEngine;

public class ItemCategoryEnumType : MonoBehaviour 
{
	public TypeCOSTTYPE.COST_TYPE type_;
	public UISprite		itemIcon_;
	public UILabel		itemValue_;
	public GameObject 	valueDesc_;
	public UISprite		valueFree_;
}
