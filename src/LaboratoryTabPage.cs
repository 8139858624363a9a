/*
 * Builds one ResearchListItem under each pivot at startup and fills them from LaboratoryManager's
 * per-slot research info. When enabled, it redraws at once in client-only mode and otherwise sends
 * an enter request instead. Every frame it updates the remaining and total time of the slots that
 * are progressing.
 */
using UnityEngine;

public class LaboratoryTabPage : BaseTabPage
{
    /// <summary>
    /// Holds the most recently awakened instance so other code can reach the page.
    /// </summary>
    public static LaboratoryTabPage Instance;

    public GameObject[] researchListItemPivot;  //maximum 4 pivot
    public GameObject researchListItemPrefab;
    /// <summary>
    /// Fixed at four entries to match the pivot limit; Initialize fills one entry per pivot.
    /// </summary>
    private ResearchListItem[] researchListItem = new ResearchListItem[4];

    void Awake()
    {
        Instance = this;

        Initialize();
    }

    void OnEnable()
    {
        if (ClientGlobalDefine.clientOnly)
        {
            RefreshAll();
        }
        else
        {
            // Outside client-only mode, the page is not redrawn here.
            LaboratoryManager.SendEnterReq();
        }
    }

    private void Initialize()
    {
        for (int i = 0; i < researchListItemPivot.Length; ++i)
        {
            GameObject researchListItemObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(researchListItemPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
            researchListItemObject.name = "ResearchListItem_" + i.ToString();
            researchListItemObject.transform.parent = researchListItemPivot[i].transform;
            researchListItemObject.transform.localPosition = Vector3.zero;
            researchListItemObject.transform.localScale = Vector3.one;

            researchListItem[i] = researchListItemObject.GetComponent<ResearchListItem>();
        }
    }

    public override void RefreshAll()
    {
        base.RefreshAll();

        for (int i = 0; i < researchListItem.Length; ++i)
        {
            LoadAdventureLaboratoryInfo _info = LaboratoryManager.GetResearchInfo(i);
            researchListItem[i].Set(_info);
        }
    }

    public void RefreshResearchTime()
    {
        for (int i = 0; i < researchListItem.Length; ++i)
        {
            // Only progressing slots change over time, so the other slots keep the time they last
            // showed.
            if (researchListItem[i].GetState() != AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.PROGRESSING)
            {
                continue;
            }

            System.TimeSpan researchLeftTime = LaboratoryManager.GetResearchLeftTime(i);
            System.TimeSpan researchTotalTime = LaboratoryManager.GetResearchTime(i);

            researchListItem[i].SetTime(researchLeftTime, researchTotalTime);
        }
    }

    void Update()
    {
        RefreshResearchTime();
    }
}
