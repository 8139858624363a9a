/*
 * Shows page dots for the banner carousel and moves a marker between them. InitIndicator builds
 * one dot per page under a UIGrid, and only its first call has any effect. The grid's onReposition
 * callback then places the marker on the first dot. NextIndicator and BackIndicator step the
 * marker with wraparound, and enabling or disabling the object shows or hides it.
 */
using UnityEngine;

public class PageIndicator : MonoBehaviour 
{
    [SerializeField]
    GameObject[] IndicatorPos;

    public GameObject IndicatorParentObject;
    public Transform NowPosIndicator;//움직이는거
    UIGrid MyGrid;

    int IndicatorCount;

    int NowIndicatorPos;

    bool isInit = false;
    /// <summary>
    /// Keeps marker moves and the reposition callback inactive until InitIndicator has built the
    /// dots.
    /// </summary>
    bool isLoading = true;

    public void InitIndicator(int PageCount)
    {
        // Later calls are ignored even with a different page count, so the number of dots stays as
        // first built.
        if(isInit)
        {
            return;
        }

        for(int i = 0; i < IndicatorPos.Length; i++)
        {
            Destroy(IndicatorPos[i]);
        }

        System.Array.Resize(ref IndicatorPos, PageCount);

        IndicatorPos = new GameObject[PageCount];
        MyGrid = GetComponent<UIGrid>();

        IndicatorPos.Initialize();

        for(int i = 0; i < PageCount; i++)
        {
            IndicatorPos[i] = ClientGameDefine.CreateDynamicObject(IndicatorParentObject, MyGrid.transform, SafeInstantiater.InstantiateType.UI);
            IndicatorPos[i].SetActive(true);
            IndicatorPos[i].transform.localPosition = Vector3.zero;
            MyGrid.AddChild(IndicatorPos[i].transform);
        }
        
        MyGrid.repositionNow = true;
        MyGrid.Reposition();
        MyGrid.onReposition += onReposition;

        isInit = true;

        NowPosIndicator.gameObject.SetActive(true);
        isLoading = false;
    }

    /// <summary>
    /// Runs once: after snapping the marker to dot 0 it unsubscribes itself.
    /// </summary>
    void onReposition()
    {
        if (isLoading)
            return;

        NowPosIndicator.transform.localPosition = IndicatorPos[0].transform.localPosition;
        NowIndicatorPos = 0;

        MyGrid.onReposition -= onReposition;
    }

    public void NextIndicator()
    {
        if(isLoading)
            return;

        // Wraps around: with 4 dots, position 3 goes back to 0.
        if (NowIndicatorPos >= IndicatorPos.Length - 1)
        {
            NowIndicatorPos = 0;
            NowPosIndicator.transform.localPosition = IndicatorPos[0].transform.localPosition;
        }
        else
        {
            NowIndicatorPos++;
            NowPosIndicator.transform.localPosition = IndicatorPos[NowIndicatorPos].transform.localPosition;
        }
    }

    public void BackIndicator()
    {
        if (isLoading)
            return;

        // From position 0 it wraps to the last dot.
        if (NowIndicatorPos <= 0)
        {
            NowIndicatorPos = IndicatorPos.Length - 1;
            NowPosIndicator.transform.localPosition = IndicatorPos[IndicatorPos.Length - 1].transform.localPosition;
        }
        else
        {
            NowIndicatorPos--;
            NowPosIndicator.transform.localPosition = IndicatorPos[NowIndicatorPos].transform.localPosition;
        }
    }

    void OnDisable()
    {
        NowPosIndicator.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        if (!isInit)
            return;

        // Re-enabling resets the marker to the first dot instead of restoring its last position.
        // With no dots the marker stays hidden.
        if (IndicatorPos.Length > 0)
        {
            NowIndicatorPos = 0;
            NowPosIndicator.transform.localPosition = IndicatorPos[0].transform.localPosition;
            NowPosIndicator.gameObject.SetActive(true);
            isLoading = false;
        }
        else
        {
            NowPosIndicator.gameObject.SetActive(false);
        }
    }
}
