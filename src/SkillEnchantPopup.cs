/*
 * Holds the widgets of a skill enchant popup: skill and material slot anchors, name, level, type
 * marks, turn, before and after descriptions, and cost. OnConfirm hides it.
 */
using UnityEngine;

public class SkillEnchantPopup : LobbyPopup
{
	public Transform skillPosition_;
	public GameObject skillPrefab_;

	public Transform materialPosition_;
	public GameObject materialPrefab_;

	public UILabel materialCount_;
	
	public UILabel skillName_;
	public UILabel skillLV_;

	public UISprite activeType_;
	public UISprite passiveType_;

	public UILabel turnTime_;
	
	public UILabel beforeDesc_;
	public UILabel afterDesc_;
	
	public UILabel enchantCost_;

	HeroSkillSlot skillSlot_;
	MaterialSlot materialSlot_;

	public void OpenWindow(int heroUID, HeroSkillSlot slotInfo)
	{

	}
	
	public void OnConfirm()
	{
		gameObject.SetActive(false);
	}
}
