/*
 * Fills one row of the achievement list from an AchvInformation record plus table lookups by its
 * UNIQUE_KEY, and handles the row's single button. InitItem sets the labels, the progress slider
 * and which button shows, and records either a pending reward claim or a page to move to.
 * OnTouchButton then acts on that recorded state. Icons whose atlas is not loaded yet are filled
 * in later by load callbacks, which read the id that InitItem or SetItemIcon stored in a field
 * just before starting the load.
 */
using UnityEngine;

public class AchievementItemController : MonoBehaviour
{

    /// <summary>
    /// Achievement key copied from the record in InitItem; OnTouchButton sends it in the clear
    /// request.
    /// </summary>
    public ushort _UniqueID;
    public UILabel _AchvPointLabel, _AchvName, _AchvDesc, _AchvItemCount, _AchvBtnText, _AchvPercentValue;
    public UISprite _AchvItem, _AchvPointSprite, _AchvScrollImage, _AchvNPC;
    public GameObject _AchvCompleteCover;
    public GameObject _AchvResetItemSpriteGameObject;
    public UISlider _AchvPercent;
    public UIButtonEX _AchvReceiveRewardBtn;
    /// <summary>
    /// Page target taken from the table's go-to column; at its default of 0, OnTouchButton does
    /// nothing unless a reward is ready.
    /// </summary>
    private TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE _MyPageMovePos;
    /// <summary>
    /// Set true by InitItem when progress has reached the maximum and the reward is not yet taken;
    /// OnTouchButton checks it before the move target.
    /// </summary>
    private bool _MyCompleteReady;



    public GameObject PositionGuideObject;
    public GameObject _CreatedObject;
    public GameObject _AchvNPCObject;
    public GameObject ProcessBtn;
    public GameObject CompleteBtn;

    public UISprite SliderForegroundSprite;




    /// <summary>
    /// A nonzero _isComplete marks a reward already received; it is applied last, so it overrides
    /// the button and slider set by the progress branches.
    /// </summary>
    public void InitItem(AchievementPopupManager.AchvInformation MyAchvInformation, TypeACHIEVEMENTDIVISION.ACHIEVEMENT_DIVISION _MyType, byte _isComplete = 0)
    {
        _UniqueID = MyAchvInformation.UNIQUE_KEY;
        // The cover and button are reset here because only the final completed block turns the
        // cover on and the button off.
        _AchvCompleteCover.SetActive(false);
        _AchvReceiveRewardBtn.enabled = true;
        if (_MyType == TypeACHIEVEMENTDIVISION.ACHIEVEMENT_DIVISION.DAYLY)
        {
            _AchvPointLabel.gameObject.SetActive(false);
            _AchvPointSprite.gameObject.SetActive(false);
            _AchvResetItemSpriteGameObject.SetActive(true);

            _AchvNPCObject.SetActive(false);

            _AchvScrollImage.gameObject.SetActive(true);

            // Taps other than 5, 6 and 7 leave the scroll sprite name as it was.
            switch (MyAchvInformation.ACHIEVEMENT_TAP_TYPE)
            {
                case TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_5:

                    _AchvScrollImage.spriteName = "Item_0009";
                    break;

                case TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_6:
                    _AchvScrollImage.spriteName = "Item_0010";
                    break;

                case TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_7:
                    _AchvScrollImage.spriteName = "Item_0011";
                    break;
            }
        }
        else
        {
            // The hero table's ICON_ID column gives the atlas number that holds the portrait for
            // this achievement's ICON_ID.
            UIAtlas atlas = AtlasManager.Instance.GetAtlas((TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn(MyAchvInformation.ICON_ID, FieldHero.FIELD.ICON_ID));
            if (atlas)
            {
                _AchvNPC.atlas = atlas;
                ClientGameDefine.GetHeroSprite(MyAchvInformation.ICON_ID, _AchvNPC);
            }
            else
            {
                // The id is kept in Hero_ID because the load callback gets no hero id of its own;
                // the sprite keeps the missing atlas until the callback draws the portrait.
                Hero_ID = MyAchvInformation.ICON_ID;
                _AchvNPC.atlas = atlas;
                AtlasManager.Instance.LoadAtlas((TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn(Hero_ID, FieldHero.FIELD.ICON_ID), ABLoadingType.Lobby, AtlasOrderedHeroLoadDone);
            }
        }

        SetItemIcon((TypeREWARDTYPE.REWARD_TYPE)MyAchvInformation.RewardType, MyAchvInformation.ITEM_ID);

        // The {0:n0} format adds group separators, so a clear value of 12000 shows as 12,000 in a
        // culture that uses commas.
        _AchvItemCount.text = string.Format("{0:n0}", ClientTableDataBaseDefine.Achievement.GetintColumn(MyAchvInformation.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_CLEAR_VALUE));

        _AchvName.text = ClientTableDataBaseDefine.Achievement.GetStringColumn(MyAchvInformation.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_NAME, true);
        _AchvDesc.text = ClientTableDataBaseDefine.Achievement.GetStringColumn(MyAchvInformation.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_DESCRIPTION, true);

        // With PROGRESS_COUNT 3 and Max 10 the label reads 3/10 and the slider gets 0.3; the float
        // cast keeps the division from truncating to 0.
        int Max = ClientTableDataBaseDefine.Achievement.GetintColumn(MyAchvInformation.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_MAX);
        _AchvPercentValue.text = MyAchvInformation.PROGRESS_COUNT + "/" + Max;
        _AchvPercent.value = (float)MyAchvInformation.PROGRESS_COUNT / Max;

        // Progress past the maximum also counts, for example 12 of 10; a reward already received
        // falls to the else branch and then to the final block.
        if (MyAchvInformation.PROGRESS_COUNT >= Max && _isComplete == 0)
        {
            ProcessBtn.SetActive(false);
            CompleteBtn.SetActive(true);
            _MyCompleteReady = true;
            _AchvBtnText.text = Localization.Get("Reward_Receive");
            _AchvBtnText.text = Localization.Get("Reward_Receive");
            SliderForegroundSprite.spriteName = "Common_gage_1";
        }
        else
        {
            ProcessBtn.SetActive(true);
            CompleteBtn.SetActive(false);
            SliderForegroundSprite.spriteName = "Common_gage_2";
            // The go-to column holds an ACHIEVEMENT_MOVE value, and 0 means the row has no page to
            // jump to.
            int ReversePosition = ClientTableDataBaseDefine.Achievement.GetintColumn(MyAchvInformation.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_GO_TO);
            if (ReversePosition != 0 && _isComplete == 0)
            {
                _AchvBtnText.text = Localization.Get("Achievement_Move");

                _AchvReceiveRewardBtn.gameObject.SetActive(true);
                // Each case stores the same value it matched, so the switch only filters: a go-to
                // value that is not listed leaves _MyPageMovePos at its previous value.
                switch ((TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE)ReversePosition)
                {
                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_LOAD:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_LOAD;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_HERO:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_HERO;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_Training:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_Training;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_COOK:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_COOK;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_ORACLE:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_ORACLE;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_BALANT:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_BALANT;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_TAVERN:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_TAVERN;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_EQUIPMENT_1:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_EQUIPMENT_1;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_EQUIPMENT_2:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_EQUIPMENT_2;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_EQUIPMENT_3:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_EQUIPMENT_3;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_TUR:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_TUR;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_PACTORY_1:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_PACTORY_1;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_PACTORY_2:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_PACTORY_2;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_PACTORY_3:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_PACTORY_3;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_PACTORY_4:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_PACTORY_4;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_PACTORY_5:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_PACTORY_5;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_BEASTRY_1:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_BEASTRY_1;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_BEASTRY_2:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_BEASTRY_2;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_BEASTRY_3:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_BEASTRY_3;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_BEASTRY_4:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_BEASTRY_4;
                        break;

                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_BEASTRY_5:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_BEASTRY_5;
                        break;


                    case TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_DIE_POTION:
                        _MyPageMovePos = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_CAMP_DIE_POTION;
                        break;

                }

            }
            else
            {
                // With no move target and no reward ready, the button is hidden.
                _AchvReceiveRewardBtn.gameObject.SetActive(false);
                _AchvBtnText.text = Localization.Get("Reward_Receive");
            }
        }

        // This runs after both branches, so a received reward always ends with the cover shown and
        // the button hidden and disabled.
        if (_isComplete != 0)
        {
            SliderForegroundSprite.spriteName = "Common_gage_1";
            _AchvCompleteCover.SetActive(true);
            _AchvReceiveRewardBtn.gameObject.SetActive(false);
            _AchvBtnText.text = Localization.Get("Mission_GetReward_Complete");
            _AchvReceiveRewardBtn.enabled = false;
        }
    }

    /// <summary>
    /// A ready reward claim takes priority over a page move; with neither recorded, the touch does
    /// nothing.
    /// </summary>
    public void OnTouchButton()
    {
        if (_MyCompleteReady == true)
        {
			ISingletonDontDestroy<Main>.Instance.ShowWait();
			// The request body is the achievement key as a single ushort under the
			// ACHIEVEMENT_CLEAR_REQ command.
			ClientNetwork.PacketSend PacketSendClientCommand = Net.Instance.GetPacketSend((ushort)COMMAND_CLIENT.ACHIEVEMENT_CLEAR_REQ);
			PacketSendClientCommand.Add<ushort>(ref _UniqueID);
            Net.Instance.SendPacket(PacketSendClientCommand);
            Main.Instance.ShowWait();
        }
        else if (_MyPageMovePos != 0)
        {
            // The current popup window is closed before AchievementManager switches to the stored
            // target page.
            LobbyPage.Instance.ClosePrePagePopupWindow();
            AchievementManager.Instance.AchvMovePage(_MyPageMovePos);
        }
    }

    /// <summary>
    /// Sets the reward icon on _AchvItem; ItemType is used only for equipment, material and hero
    /// rewards.
    /// </summary>
    public void SetItemIcon(TypeREWARDTYPE.REWARD_TYPE MyType, ushort ItemType)
    {
        switch (MyType)
        {
            // Currency rewards map one to one onto the cost type of the same name and use the
            // large goods icon.
            case TypeREWARDTYPE.REWARD_TYPE.MONEY_COIN:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.MONEY_COIN, _AchvItem);
                break;

            case TypeREWARDTYPE.REWARD_TYPE.ARENA_SKEEN:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.ARENA_SKEEN, _AchvItem);
                break;

            case TypeREWARDTYPE.REWARD_TYPE.GOLD_DIA:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.GOLD_DIA, _AchvItem);
                break;

            case TypeREWARDTYPE.REWARD_TYPE.GOLD_DIA_EVENT:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.GOLD_DIA_EVENT, _AchvItem);
                break;
            case TypeREWARDTYPE.REWARD_TYPE.INSTANT_DUNGEON_TICKET:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.INSTANT_DUNGEON_TICKET, _AchvItem);
                break;

            case TypeREWARDTYPE.REWARD_TYPE.HAMMER:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.HAMMER, _AchvItem);
                break;

            case TypeREWARDTYPE.REWARD_TYPE.HONOR_POINT:
                ClientGameDefine.GetGoodsIconLarge(TypeCOSTTYPE.COST_TYPE.HONOR_POINT, _AchvItem);
                break;
            // Die rewards use a fixed sprite in the ITEM_1 atlas.
            case TypeREWARDTYPE.REWARD_TYPE.DIE:
                _AchvItem.atlas = AtlasManager.Instance.GetAtlas(TypeATLAS.ATLAS.ITEM_1);
                _AchvItem.spriteName = "Item_0053";
                break;
            case TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT:
                UIAtlas atlas = AtlasManager.Instance.GetAtlas(TypeATLAS.ATLAS.EQUIPMENT);
                if (atlas)
                {
                    ClientGameDefine.GetEquipmentSprite(ItemType, _AchvItem);
                }
                else
                {
                    // The atlas load is started and the sprite is requested right after it,
                    // without waiting for a callback.
                    AtlasManager.Instance.LoadEquipmentAtlas(ABLoadingType.Lobby);
                    ClientGameDefine.GetEquipmentSprite(ItemType, _AchvItem);
                }
                break;
            case TypeREWARDTYPE.REWARD_TYPE.MATERIAL:
                // The material table's ATLAS_ID column picks which atlas to check for this item.
                UIAtlas Matatlas = AtlasManager.Instance.GetAtlas((TypeATLAS.ATLAS)ClientTableDataBaseDefine.Material.GetintColumn(ItemType, FieldMaterial.FIELD.ATLAS_ID));
                if (Matatlas)
                {
                    ClientGameDefine.GetMaterialSprite(ItemType, _AchvItem);
                }
                else
                {
                    AtlasManager.Instance.LoadMaterialAtlas(ABLoadingType.Lobby);
                    ClientGameDefine.GetMaterialSprite(ItemType, _AchvItem);
                }
                break;
            case TypeREWARDTYPE.REWARD_TYPE.HERO:
                UIAtlas aheroatlas = AtlasManager.Instance.GetAtlas((TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn(ItemType, FieldHero.FIELD.ICON_ID));

                if (aheroatlas)
                {
                    _AchvItem.atlas = aheroatlas;
                    ClientGameDefine.GetHeroSprite(ItemType, _AchvItem);
                }
                else
                {
                    // Item_ID carries the id to AtlasHeroLoadDone, as Hero_ID does for the
                    // portrait.
                    Item_ID = ItemType;
                    _AchvItem.atlas = aheroatlas;
                    AtlasManager.Instance.LoadAtlas((TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn(ItemType, FieldHero.FIELD.ICON_ID), ABLoadingType.Lobby, AtlasHeroLoadDone);
                }
                break;
            // Other reward types leave the icon unchanged.
            default:
                return;
        }
    }

    /// <summary>
    /// Each field holds the id for the latest pending hero atlas load; a second load started before
    /// the first callback runs replaces the value that callback reads.
    /// </summary>
    int Hero_ID, Item_ID;

    /// <summary>
    /// Ignores its arguments, draws the reward hero from Item_ID onto the item icon and returns
    /// true.
    /// </summary>
    private bool AtlasHeroLoadDone(Object obj, int tdbId)
    {
        ClientGameDefine.GetHeroSprite(Item_ID, _AchvItem);
        return true;
    }

    /// <summary>
    /// Ignores its arguments, draws the portrait from Hero_ID onto the NPC sprite and returns true.
    /// </summary>
    private bool AtlasOrderedHeroLoadDone(Object obj, int tdbId)
    {
        ClientGameDefine.GetHeroSprite(Hero_ID, _AchvNPC);
        return true;
    }
}
