/*
 * Shows the detail of the quest selected in AdventurerAssociationManager: each time the page is
 * enabled, it copies SelectQuestID into questID and redraws. RefreshAll sets the difficulty, type
 * and repeat sprites through SetAdventureIcon, then calls the require-item and reward display
 * methods. The buttons hide the page, reopen the item shortcut popup for this quest, or ask the
 * manager to send quest completion.
 */
using UnityEngine;

public class GatheringRequestPage : RevertiblePage
{
    public UILabel nameLabel;
    public UILabel descLabel;
    public UISprite difficultySprite;
    public UISprite typeSprite;
    public UISprite repeatSprite;
    public UISprite npcIcon;
    public GameObject itemSlot;
    public GameObject itemIconPrefab;
    private RewardItemSlot itemIcon;
    public UILabel itemNameLabel;
    public UILabel holdingCountLabel;
    public UILabel requireCountLabel;
    public UILabel licenceExpLabel;
    public UILabel professionLabel;
    public UILabel professionExpLabel;
    public UILabel coinRewardLabel;
    public UILabel enteranceCoinLabel;
    public UILabel noticeLabel;

    /// <summary>
    /// Copied from the manager on enable, so a selection change while the page stays open is not
    /// picked up until the next enable.
    /// </summary>
    private int questID;

    protected override void Awake()
    {
        base.Awake();
        // base.Awake runs first. The reward icon is then created once and reused on every refresh.
        this.Initialize();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Read before RefreshAll so the redraw uses the quest that is selected now.
        this.questID = ISingletonDontDestroy<AdventurerAssociationManager>.Instance.SelectQuestID;
        this.RefreshAll();
    }

    /// <summary>
    /// 초기화
    /// </summary>
    private void Initialize()
    {
        GameObject icon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(this.itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
        icon.name = "ReqiureItemIcon";
        icon.transform.parent = this.itemSlot.transform;
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = Vector3.one;
        // The icon is the RewardItemSlot among the new instance's children, placed under itemSlot
        // with zero offset and unit scale.
        this.itemIcon = icon.GetComponentInChildren<RewardItemSlot>();
    }

    /// <summary>
    /// Refresh All
    /// </summary>
    public override void RefreshAll()
    {
        base.RefreshAll();
        this.DisplayQuestInfo();
        this.DisplayRequireItem();
        this.DisplayRewardInfo();
    }

    /// <summary>
    /// 퀘스트 정보 보여주기
    /// </summary>
    private void DisplayQuestInfo()
    {
        ClientGameDefine.SetAdventureIcon(this.questID, this.difficultySprite, this.typeSprite, this.repeatSprite);
    }

    /// <summary>
    /// 필요한 아이템 보여주기
    /// </summary>
    private void DisplayRequireItem()
    {
    }

    /// <summary>
    /// 보상 정보 보여주기
    /// </summary>
    private void DisplayRewardInfo()
    {
    }

    /// <summary>
    /// OnClickCloseButton
    /// </summary>
    public void OnClickCloseButton()
    {
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// OnClickShortcutButton
    /// </summary>
    public void OnClickShortcutButton()
    {
        // Writes this page's quest id back as the manager's selection before the popup is shown.
        ISingletonDontDestroy<AdventurerAssociationManager>.Instance.SelectQuestID = this.questID;
        ISingletonDontDestroy<AdventurerAssociationManager>.Instance.ShowItemShortcutPopup(true);
    }

    /// <summary>
    /// OnClickRequestButton
    /// </summary>
    public void OnClickRequestButton()
    {
        // Completion is requested through the manager; questID is not passed to it.
        ISingletonDontDestroy<AdventurerAssociationManager>.Instance.SendQuestComplete();
    }
}
