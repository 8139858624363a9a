/*
 * Draws one daily or weekly mission-progress row and lets the player claim its reward. InitItem
 * copies the key, target and progress counts from an AchvInformation. It fills the reward count
 * and icon through SetItemIcon, picks the title, and sets the gauge, percent text and buttons for
 * one of three states: reward already taken, target reached but unclaimed, or still in progress.
 * OnTouchMissionAllClearButton later reuses the stored counts and key to send the claim request,
 * so InitItem must run first. Hero icons whose atlas is not yet loaded are filled in later through
 * AtlasHeroLoadDone.
 */
using UnityEngine;

public class AchievementTopItemController : MonoBehaviour {

	public UISlider			_AchvPercent;
	public UISprite			_AchvItemSprite;
	public UILabel			_AchvItemCount;
	public UILabel			_AhcvButtonText;
	public UILabel			_AchvTitleText;
	public UILabel			_PercentRateText;
	public UIButtonEX		_AchvGetRewardButton;
	public GameObject _ButtonCover;
	
	public ushort _MyUniqueKey;
    /// <summary>
    /// Target count (DISPLAY_VALUE) that progress is measured against; it is also the divisor for
    /// the gauge and the percent text.
    /// </summary>
    private uint _CompleteCount;
    private uint _MyCount;

    public GameObject PositionGuideObject;
    public GameObject _CreatedObject;
    public UISprite ForegroundGageSprite;

    

    public GameObject CompleteButton;
	public GameObject GetRewardButton;
	
	public void InitItem( AchievementPopupManager.AchvInformation MyInformation)
	{
		_MyUniqueKey = MyInformation.UNIQUE_KEY;
		_CompleteCount= MyInformation.DISPLAY_VALUE;
		_MyCount	= MyInformation.PROGRESS_COUNT;	
		_AhcvButtonText.text = Localization.Get("Missions_Rate_Reward");
		// Reward type 5 shows the bare count and every other type gets an X prefix; n0 adds the
		// culture's group separators and drops decimals, so 1500 becomes "1,500" or "X1,500".
		if(MyInformation.RewardType == 5)
		{
		   	_AchvItemCount.text = string.Format("{0:n0}",MyInformation.ITEM_VALUE);	
		}
		else
		{
			_AchvItemCount.text = string.Format("X{0:n0}",MyInformation.ITEM_VALUE);	
		}
		
		
		SetItemIcon((TypeREWARDTYPE.REWARD_TYPE)MyInformation.RewardType, MyInformation.ITEM_ID);



        if ((TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP)MyInformation.ACHIEVEMENT_TAP_TYPE == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.WEEKLY )

        {
            _AchvTitleText.text = Localization.Get("Weekly_Missions_Rate");
        }
        else
        {
            _AchvTitleText.text = Localization.Get("Daily_Missions_Rate");
        }


        // The claimed check comes before the count comparison, so a taken reward keeps this locked
        // look even though its progress also meets the target.
        if (MyInformation.IS_REWARD_ACHIEVEMENT == 1)
		{
			
			_ButtonCover.SetActive(true);
			_AchvPercent.value = 1.0f;
			_AchvGetRewardButton.buttonLabel.text = Localization.Get("Mission_GetReward_Complete");
		    // The text is not capped, so progress 5 of target 4 reads "125%" while the gauge stays
		    // full.
		    _PercentRateText.text = ((float)_MyCount / (float)_CompleteCount * 100.0f) + "%";

            _AchvGetRewardButton.enabled = false;
			
			ForegroundGageSprite.spriteName = "Common_gage_1";

			GetRewardButton.SetActive(true);
			CompleteButton.SetActive(false);
		}
		else if(_CompleteCount <= _MyCount)
		{
			// Target reached but not yet claimed: the only state that uncovers and enables the
			// claim button.
			_AchvPercent.value = 1.0f;
			_PercentRateText.text = ((float)_MyCount / (float)_CompleteCount * 100.0f) + "%";
			_ButtonCover.SetActive(false);
			_AchvGetRewardButton.enabled = true;


            ForegroundGageSprite.spriteName = "Common_gage_1";

            GetRewardButton.SetActive(false);
			CompleteButton.SetActive(true);

            



        }
        else
		{
			// Partial progress: 3 of 4 gives a gauge value of 0.75 and the text "75%"; float
			// division keeps the fraction that integer division would drop.
			_AchvPercent.value = ((float)_MyCount / (float)_CompleteCount);
			_PercentRateText.text = ((float)_MyCount / (float)_CompleteCount * 100.0f) + "%";
			_ButtonCover.SetActive(true);
			_AchvGetRewardButton.enabled = false;

            ForegroundGageSprite.spriteName = "Common_gage_2";

            GetRewardButton.SetActive(true);
			CompleteButton.SetActive(false);


		}
        
	}
	
	public void OnTouchMissionAllClearButton()
	{
		// Repeats InitItem's completion test, so a press before the target is reached sends
		// nothing.
		if(_CompleteCount <= _MyCount)
		{
	            ClientNetwork.PacketSend newPacket = Net.Instance.GetPacketSend((ushort)ClientProtocol.PROTOCOL_CLIENT_ProtocolClient.ACHIEVEMENT_GET_REWARD);
			
			newPacket.Add(ref _MyUniqueKey);
			Net.Instance.SendPacket(newPacket);
			
			ISingletonDontDestroy<Main>.Instance.ShowWait();
		}
		else
		{
		}
	}
	
	
	/// <summary>
	/// Currency-like rewards map one-to-one onto a cost-type icon, soul stones use a fixed item
	/// sprite, and equipment, material and hero icons need their atlas plus a table id. Types not
	/// listed leave the sprite as it was.
	/// </summary>
	public void SetItemIcon(TypeREWARDTYPE.REWARD_TYPE MyType, ushort ItemType)
	{
        switch (MyType)
        {
            case TypeREWARDTYPE.REWARD_TYPE.GOLD:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.GOLD, _AchvItemSprite);
                break;
            case TypeREWARDTYPE.REWARD_TYPE.ENERGY:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.ENERGY, _AchvItemSprite);
                break;
            case TypeREWARDTYPE.REWARD_TYPE.GOLD_KEY:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.GOLD_KEY, _AchvItemSprite);
                break;
            case TypeREWARDTYPE.REWARD_TYPE.SILVER_KEY:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.SILVER_KEY, _AchvItemSprite);
                break;
            case TypeREWARDTYPE.REWARD_TYPE.CASH:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.CASH, _AchvItemSprite);
                break;
            case TypeREWARDTYPE.REWARD_TYPE.GUILD_EXP:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.GUILD_EXP, _AchvItemSprite);
                break;
            case TypeREWARDTYPE.REWARD_TYPE.BATTLE_POINT:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.BATTLE_POINT, _AchvItemSprite);
                break;
            case TypeREWARDTYPE.REWARD_TYPE.SOULSTONE:
                _AchvItemSprite.atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM);
                _AchvItemSprite.spriteName = "Item_0053";
                break;
            case TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT:
                UIAtlas equipmentAtlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.EQUIPMENT);
                // A Unity object converts to false when missing or destroyed; the atlas load is
                // requested, and the sprite lookup below runs right away without waiting for it.
                if ((bool)equipmentAtlas == false)
                {
                    ISingletonDontDestroy<AtlasManager>.Instance.LoadEquipmentAtlas(ABLoadingType.Lobby);
                }
                ClientGameDefine.GetEquipmentSprite(ItemType, _AchvItemSprite, false);
                break;
            case TypeREWARDTYPE.REWARD_TYPE.MATERIAL:
                // The material's atlas is chosen per item from its ATLAS_TYPE column.
                UIAtlas materialAtlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas((TypeATLAS.ATLAS)ClientTableDataBaseDefine.Material.GetintColumn((int)ItemType, FieldMaterial.FIELD.ATLAS_TYPE));
                if ((bool)materialAtlas == false)
                {
                    ISingletonDontDestroy<AtlasManager>.Instance.LoadMaterialAtlas(ABLoadingType.Lobby);
                }
                ClientGameDefine.GetMaterialSprite(ItemType, _AchvItemSprite, false);
                break;
            case TypeREWARDTYPE.REWARD_TYPE.HERO:
                UIAtlas heroAtlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas((TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn((int)ItemType, FieldHero.FIELD.HERO_ICON_ATLAS_TYPE));
                if (heroAtlas)
                {
                    _AchvItemSprite.atlas = heroAtlas;
                    ClientGameDefine.GetHeroSprite(ItemType, _AchvItemSprite);
                }
                else
                {
                    // The load completes later; TDBID is stored so the callback knows which hero
                    // to draw.
                    ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(
                        (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn((int)ItemType, FieldHero.FIELD.HERO_ICON_ATLAS_TYPE),
                        ABLoadingType.HeroIcon, new ABFunctionTDBID(AtlasHeroLoadDone));
                    TDBID = (int)ItemType;

                    _AchvItemSprite.atlas = heroAtlas;
                }
                break;

            default:
                break;
        }
    }
	
	/// <summary>
	/// Hero table id read by AtlasHeroLoadDone; each hero-icon request that starts a load
	/// overwrites it.
	/// </summary>
	int TDBID;
	/// <summary>
	/// Ignores both callback arguments and draws the hero from TDBID, then returns true.
	/// </summary>
	bool AtlasHeroLoadDone(Object obj, int tdbId)
	{
		ClientGameDefine.GetHeroSprite(TDBID, _AchvItemSprite);

		return true;
	}



}
