/*
 * Result popup for item decomposition. The caller fills it through Clear, AddResult and
 * SetEarnedExp before it opens. OnEnable tops the grid up to slotCount slots, resets the rank-up
 * state, starts the ExpUpEvent coroutine and redraws the slots. ExpUpEvent starts iTween tweens,
 * which call UpdateGauge and UpdateExp by name with each value. The rank-up label shows at most
 * once per opening, when the gauge reaches 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecompositionPopup : LobbyPopup
{
    /// <summary>
    /// Number of result slots kept in the grid; results past this count have no slot to show in.
    /// </summary>
    private const int slotCount = 10;

    public UILabel rankLabel;
    public UILabel rankUpLabel;
    public UILabel expLabel;

    public UISprite expGauge;

    public GameObject itemIconPrefab;
    public UIGrid resultItemGrid;

    private int earnedExp;
    private bool isRankUp;

    private float nextGaugeRate;

    /// <summary>
    /// When true, the gauge fills in two halves: first up to full, then from empty to
    /// nextGaugeRate.
    /// </summary>
    private bool isGaugeEventTwice = false;
    private bool isPlayedRankUp = false;

    /// <summary>
    /// Parallel to the count list: entry i of each list describes the same result, and AddResult
    /// keeps them the same length.
    /// </summary>
    private List<int> resultItemIDList = new List<int>();
    private List<int> resultItemCountList = new List<int>();

    private float eventTime = 1.0f;     //연출 이벤트 시간(초)

    protected override void OnEnable()
    {
        base.OnEnable();

        if (ClientGlobalDefine.clientOnly)
        {
            // Client-only mode sets a fixed EXP value before the tweens read earnedExp.
            TestSetting();
        }

        // Initialize creates the missing slots up to slotCount, so later openings reuse the
        // existing ones.
        Initialize();
        // The coroutine runs up to its first yield right away, so the tweens use the values set
        // before the popup opened.
        StartCoroutine(ExpUpEvent());
        RefreshAll();
    }

    public void Clear()
    {
        resultItemIDList.Clear();
        resultItemCountList.Clear();
        return;
    }

    public void AddResult(int _itemID, int _count)
    {
        resultItemIDList.Add(_itemID);
        resultItemCountList.Add(_count);
        return;
    }

    public void SetEarnedExp(int _exp)
    {
        earnedExp = _exp;
    }

    private void Initialize()
    {
        // Starts at the current child count, so only missing slots are made; with 4 children,
        // slots 4 to 9 are created.
        for (int i = resultItemGrid.transform.childCount; i < slotCount; ++i)
        {
            GameObject itemSlot = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
            itemSlot.name = "ResultItem_" + i.ToString();
            itemSlot.transform.parent = resultItemGrid.transform;
            itemSlot.transform.localPosition = Vector3.zero;
            itemSlot.transform.localScale = Vector3.one;

            //UI팝업 레이어 설정
            ClientUtilityDefine.SetLayerRecursive(itemSlot.transform, LayerMask.NameToLayer("UI_Popup"));
        }

        resultItemGrid.Reposition();

        // Clears the rank-up flags on each opening so RankUp can show its label again.
        InitializeExpGauge();
    }

    private void InitializeExpGauge()
    {
        isGaugeEventTwice = false;
        isPlayedRankUp = false;
        rankUpLabel.gameObject.SetActive(false);
    }

    private IEnumerator ExpUpEvent()
    {
        //게이지

        float from = expGauge.fillAmount;
        float to = 0;

        // A two-stage fill first runs to full (1.0); otherwise the gauge goes straight to
        // nextGaugeRate.
        if (isGaugeEventTwice)
        {
            to = 1.0f;
        }
        else
        {
            to = nextGaugeRate;
        }

        Hashtable gaugeHashTable = new Hashtable();
        gaugeHashTable.Add("from", from);
        gaugeHashTable.Add("to", to);

        if (isGaugeEventTwice)
        {
            // Each half takes half of eventTime, so both halves together last as long as the EXP
            // count-up.
            gaugeHashTable.Add("time", (eventTime/2));
        }
        else
        {
            gaugeHashTable.Add("time", eventTime);
        }

        gaugeHashTable.Add("easetype", "linear");
        // iTween calls the method named here on this GameObject with each value, so renaming
        // UpdateGauge means changing this string too.
        gaugeHashTable.Add("onUpdate", "UpdateGauge");

        iTween.ValueTo(gameObject, gaugeHashTable);

        //숫자
        Hashtable expHashTable = new Hashtable();
        expHashTable.Add("from", 0);
        expHashTable.Add("to", earnedExp);
        expHashTable.Add("time", eventTime);
        expHashTable.Add("easetype", "linear");
        expHashTable.Add("onUpdate", "UpdateExp");

        iTween.ValueTo(gameObject, expHashTable);

        if (isGaugeEventTwice == false)
        {
            // In the one-stage case only one frame passes and the block below is skipped; the
            // tweens keep running after the coroutine ends.
            yield return null;
        }
        else
        {
            // Waits for the first half-tween, which ends at full, before refilling from empty.
            yield return new WaitForSeconds(eventTime/2);
        }

        if (isGaugeEventTwice == true)
        {
            // Snaps to empty so the second half starts at 0 after the first half reached 1 and
            // triggered RankUp.
            expGauge.fillAmount = 0;

            from = expGauge.fillAmount;
            to = nextGaugeRate;

            Hashtable gaugeHashTable2nd = new Hashtable();
            gaugeHashTable2nd.Add("from", from);
            gaugeHashTable2nd.Add("to", to);
            gaugeHashTable2nd.Add("time", (eventTime / 2));
            gaugeHashTable2nd.Add("easetype", "linear");
            gaugeHashTable2nd.Add("onUpdate", "UpdateGauge");

            iTween.ValueTo(gameObject, gaugeHashTable2nd);
        }
    }

    private void UpdateGauge(float _rate)
    {
        if (expGauge != null)
        {
            expGauge.fillAmount = _rate;
        }

        // A value of 1 or more means the gauge is full.
        if (_rate >= 1.0f)
        {
            RankUp();
        }
    }

    private void RankUp()
    {
        // UpdateGauge can report 1.0 more than once, and this flag keeps the label from being
        // re-shown.
        if (isPlayedRankUp == true)
        {
            return;
        }

        rankUpLabel.gameObject.SetActive(true);
        isPlayedRankUp = true;
    }

    private void UpdateExp(int _exp)
    {
        // Prefixed with a plus sign; for example, 200 displays "+200".
        expLabel.text = "+" + _exp.ToString();
    }

    public override void RefreshAll()
    {
        base.RefreshAll();

        DisplayResultIcon();
    }


    private void DisplayResultIcon()
    {
        List<Transform> childList = resultItemGrid.GetChildList();

        for (int i = 0; i < childList.Count; ++i)
        {
            MaterialSlot materialSlot = childList[i].GetComponent<MaterialSlot>();
            if (materialSlot == null) continue;

            if (i < resultItemIDList.Count)
            {
                materialSlot.Display(resultItemIDList[i], resultItemCountList[i], false);
            }
            else
            {
                // Slots beyond the results get ID 0, the same way the page shows empty slots.
                materialSlot.Display(0, false);
            }
        }
    }

    private void TestSetting()
    {
        // Fixed EXP used only by the client-only path in OnEnable.
        earnedExp = 200;
    }

}
