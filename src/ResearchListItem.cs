/*
 * Drives one research-lab slot row. It spawns a hero icon on wake, shows the panels that match the
 * slot's state and counts down the research time. It sends open, instant-complete and complete
 * requests through LaboratoryManager, the first two only after a confirm dialog. Set parses the
 * slot index from the GameObject name, and every request and the standby text use that index.
 * While the row is enabled, the instant-complete cost label is redrawn every second.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResearchListItem : MonoBehaviour
{
    public GameObject heroIconPrefab;
    public GameObject heroIconSlot;
    HeroSlot heroIcon;

    public UILabel progressLabel;
    public UILabel leftTimeLabel;
    public UILabel lockLabel;
    public UILabel unlockCostLabel;
    public UILabel completeCostLabel;

    public UISprite progressGauge;

    public UILabel slotStateLabel;

    public GameObject openableState;
    public GameObject readyState;
    public GameObject progressState;
    public GameObject lockState;

    public GameObject readyButton;
    public GameObject completeImmediatelyButton;
    public GameObject completeButton;

    /// <summary>
    /// A zero-based slot number parsed from the GameObject name, shown to the player as the index
    /// plus one.
    /// </summary>
    int slotIndex = 0;

    LoadAdventureLaboratoryInfo researchInfo = null;
    AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE state;

    void Awake()
    {
        Initialize();
    }

    /// <summary>
    /// Runs once from Awake. It writes the unlock cost text, then instantiates the hero icon prefab
    /// under heroIconSlot at zero local position and unit scale. It keeps the icon's HeroSlot for
    /// later Display calls.
    /// </summary>
    void Initialize()
    {
        int unlockCost = CalculateSlotOpenCost();
        string costString = string.Format(Localization.Get("msg_Consume_Gold"), unlockCost.ToString());
        unlockCostLabel.text = costString;

        GameObject go = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(heroIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
        go.name = "HeroIcon";

        go.transform.parent = heroIconSlot.gameObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        heroIcon = go.GetComponent<HeroSlot>();
    }

    void OnEnable()
    {
        // Starts at once and repeats every second until OnDisable cancels it, so a disabled row
        // does no timer work.
        InvokeRepeating("RefreshLeftTime", 0.0f, 1.0f);
    }

    void OnDisable()
    {
        CancelInvoke("RefreshLeftTime");
    }

    void RefreshLeftTime()
    {
        // The cost calculation reads researchInfo, so it relies on Set having assigned it.
        completeCostLabel.text = CalculateCompleteImmediatelyCost().ToString();
    }

    public void Set(LoadAdventureLaboratoryInfo _researchInfo)
    {
        // Expects names such as ResearchListItem_2, which gives index 2; any other suffix makes
        // int.Parse throw.
        slotIndex = int.Parse(name.Remove(0, "ResearchListItem_".Length));

        researchInfo = _researchInfo;

        SetHero(_researchInfo.m_wHeroID);
        SetState((AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE)_researchInfo.m_bySlotState);
    }

    public AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE GetState()
    {
        return state;
    }

    /// <summary>
    /// Every optional panel, button and label is hidden first, and then the chosen state turns its
    /// own parts back on, so switching states never leaves an earlier state's parts visible.
    /// </summary>
    public void SetState(AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE _state)
    {
        state = _state;

        openableState.SetActive(false);
        readyState.SetActive(false);
        progressState.SetActive(false);
        lockState.SetActive(false);
        completeImmediatelyButton.SetActive(false);
        completeButton.SetActive(false);
        progressLabel.gameObject.SetActive(false);
        slotStateLabel.gameObject.SetActive(false);

        if (state == AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.SLOT_USABLE)
        {
            openableState.SetActive(true);
        }
        else if (state == AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.OPEN)
        {
            readyState.SetActive(true);
            slotStateLabel.gameObject.SetActive(true);
            progressLabel.gameObject.SetActive(true);

            progressLabel.text = Localization.Get("msg_Research_Adive");
            // Slot index 0 reads as slot 1 in the standby text.
            int i = slotIndex + 1;
            string slotStateText = string.Format(Localization.Get("msg_ResearchSlot_Standby"), i.ToString());
            slotStateLabel.text = slotStateText;
            slotStateLabel.color = ClientGameDefine.reasearchStandbyColor;
        }
        else if (state == AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.PROGRESSING)
        {
            progressState.SetActive(true);
            completeImmediatelyButton.SetActive(true);
            slotStateLabel.gameObject.SetActive(true);
            progressLabel.gameObject.SetActive(true);
        }
        else if (state == AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.COMPLETE)
        {
            progressState.SetActive(true);
            completeButton.SetActive(true);
            slotStateLabel.gameObject.SetActive(true);
            progressLabel.gameObject.SetActive(true);
        }
        else if (state == AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.LOCK)
        {
            // lockState is hidden with the other parts above, so it shows only while locked.
            lockState.SetActive(true);
        }
    }

    /// <summary>
    /// Widens the hero ID to long for Display.
    /// </summary>
    public void SetHero(int _id)
    {
        heroIcon.Display((long)_id);
    }

    public void SetTime(System.TimeSpan _leftTime, System.TimeSpan _researchTime)
    {
        long leftDay = _leftTime.Days;
        long leftHours = _leftTime.Hours;
        long leftMinutes = _leftTime.Minutes;
        long leftSeconds = _leftTime.Seconds;
        // The seconds left are summed from days, hours, minutes and seconds, and the same is done
        // for the full research time below.
        float leftTotalSecond = leftSeconds + leftMinutes * 60 + leftHours * 60 * 60 + leftDay * 60 * 60 * 24;

        long progressDay = _researchTime.Days;
        long progressHours = _researchTime.Hours;
        long progressMinutes = _researchTime.Minutes;
        long progressSeconds = _researchTime.Seconds;
        float progressTotalSecond = progressSeconds + progressMinutes * 60 + progressHours * 60 * 60 + progressDay * 60 * 60 * 24;

        // TotalHours is cast to long, which drops the fraction, so 1 day 2 h 3 min 4 s shows as
        // 26:03:04.
        string leftTimeStr = string.Format("{0:00}:{1:00}:{2:00}", (long)_leftTime.TotalHours, _leftTime.Minutes, _leftTime.Seconds);

        // Shows "hh:mm:ss", with any days folded into the hours.
        leftTimeLabel.text = leftTimeStr;

        // At zero seconds or fewer, the timer is pinned at 00:00:00, the gauge is emptied and the
        // row moves to COMPLETE.
        if (leftTotalSecond <= 0)
        {
            leftTimeLabel.text = "00:00:00";
            progressGauge.fillAmount = 0f;
            SetState(AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.COMPLETE);
        }
        else
        {
            // The fill is the fraction of time still left: 30 min left of a 2 h research gives
            // 1800 / 7200 = 0.25.
            float progixValue = leftTotalSecond / progressTotalSecond;
            progressGauge.fillAmount = progixValue;
        }
    }

    // 건설중 슬롯 열기 버튼 눌림
    public void OnOpenClick()
    {
        // This is the same cost source that feeds the unlock label written in Initialize.
        int unlockCost = CalculateSlotOpenCost();
        int iCount = 1;
        string msg = "x " + unlockCost.ToString();

        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton,
        Localization.Get("Notice"),
        Localization.Get("msg_Research_Slot_Open"),
        null,
        null,
        OnConfirmSlotOpen,
        null,
        ClientGameDefine.IconType.Item,
        iCount,
        msg);
    }

    int CalculateSlotOpenCost()
    {
        return 0;
    }

    /// <summary>
    /// The request is sent only after the player confirms the dialog.
    /// </summary>
    void OnConfirmSlotOpen()
    {
        LaboratoryManager.SendSlotOpen((ushort)slotIndex);
    }

    /// <summary>
    /// Stores this slot as LaboratoryManager's selected slot before opening the selection page.
    /// </summary>
    public void OnReadyClick()
    {
        LaboratoryManager.SelectedResearchSlot = slotIndex;

        GameObject popup = UIPageManager.GetPage("LaboratorySelectPage", "UI_Page");
        if (popup != null)
        {
            popup.SetActive(true);
        }
    }

    // 완성중 슬롯 바로 완성하기 Click, 
    int CalculateCompleteImmediatelyCost()
    {
        // A slot with no research skill UID costs 0.
        if (researchInfo.m_dwSkillUID == 0)
        {
            return 0;
        }

        int cost = 0;
        System.TimeSpan leftTime = LaboratoryManager.GetResearchLeftTime(slotIndex);
        long leftDay = leftTime.Days;
        long leftHours = leftTime.Hours;
        long leftMinutes = leftTime.Minutes;
        long leftSeconds = leftTime.Seconds;
        float leftTotalSecond = leftSeconds + leftMinutes * 60 + leftHours * 60 * 60 + leftDay * 60 * 60 * 24;

        return cost;
    }

    public void OnCompleteImmediatelyClick()
    {
        int completeImmediatelyCost = CalculateCompleteImmediatelyCost();
        int iCount = 2;
        string msg = "x " + completeImmediatelyCost.ToString();

        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton,
        Localization.Get("Notice"),
        Localization.Get("msg_Research_Complete_By_Ganet"),
        null,
        null,
        OnConfirmCompleteImmediately,
        null,
        ClientGameDefine.IconType.Item,
        iCount,
        msg);
    }

    void OnConfirmCompleteImmediately()
    {
        // The hero icon's unique key is mapped to an effect ID through LaboratoryManager before
        // the request goes out.
        ushort effectedID = LaboratoryManager.GetHeroEffectID(heroIcon.uniqueKey);
        LaboratoryManager.SendCompleteImmediatley((ushort)slotIndex, effectedID);
    }


    public void OnCompleteClick()
    {
        // In client-only mode no request is sent; the result popup is found, reset, given recipe 1
        // and shown locally.
        if (ClientGlobalDefine.clientOnly)
        {
            GameObject popup = UIPageManager.GetPage("ResearchCompletePopup", "UI_Popup");
            if (popup == null)
            {
                return;
            }

            ResearchCompletePopup completePopup = popup.GetComponent<ResearchCompletePopup>();
            if (completePopup == null)
            {
                return;
            }

            completePopup.Reset();
            completePopup.SetGetRecipe(1);

            completePopup.Show();
        }
        else
        {
            ushort iEffectUnitKey = LaboratoryManager.GetHeroEffectID(heroIcon.uniqueKey);
            LaboratoryManager.SendReserchComplete((ushort)slotIndex, iEffectUnitKey);
        }
    }
}
