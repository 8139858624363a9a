/*
 * Runs the lobby banner carousel on the first three BannerList page objects. On enable it resets
 * their positions and loads the scene's banner list from the image table, retrying every 0.5 s
 * while StorePreloadManager is loading. It then starts one download coroutine per banner and
 * initialises the pages. UIWrapContent re-initialises pages as they wrap by mapping each page's x
 * position onto the banner list. UICenterOnChild callbacks track the centred page, and an Invoke
 * timer advances it every BannerMoveTime seconds. Banner pages poll GetPicture until their
 * download has finished.
 */
using System.Collections.Generic;

using UnityEngine;

using System.Collections;





public class LobbyBannerController : MonoBehaviour
{
    public UIGrid MyGrid;
    public UIScrollView MyScrollView;
    public UICenterOnChild MyCenterOnChild;
    bool isSingleBanner = false;
    /// <summary>
    /// Page objects, each carrying a BannerPageController. Indexes 0 to 2 are addressed directly,
    /// so at least three are required.
    /// </summary>
    public GameObject[] BannerList;

    /// <summary>
    /// Banner records for MySceneType. The download coroutine writes each Picture into this array,
    /// and GetPicture reads it back for the pages. It is null while the controller is disabled.
    /// </summary>
    StorePreloadManager.BannerType[] MyBannerList;
    public UIWrapContent UWC;

    public TypeSCENE.SCENE MySceneType;

    /// <summary>
    /// Local x spacing between page objects; OnInitItem also divides positions by it, so it must be
    /// nonzero.
    /// </summary>
    public int SizeX;
    public float BannerMoveTime = 6;//배너 이미지 바뀌는 시간

    CenterOnChildForBanner COCFB;
    public Texture2D MyInitPicture;

    [SerializeField]
    private int NowPos;

    [SerializeField]
    private int PreviousIndex;

    /// <summary>
    /// BannerList index of the centred page. OnCenterCallback parses it from the object's name, so
    /// page objects must be named with integers matching their index.
    /// </summary>
    [SerializeField]
    private int BannerPos;

    [SerializeField]
    private int RRealIndex;



    public PageIndicator MyIndicator;

    public CenterOnChildForBanner CallBannerCenterOnChild()
    {
        return COCFB;
    }

    void OnEnable()
    {
        InitBannerPos();

        InitBanner();

        if (COCFB == null)
        {
            COCFB = GetComponent<CenterOnChildForBanner>();
        }
    }

    /// <summary>
    /// Puts the pages back at their start positions and drops the banner list, so the next enable
    /// reloads everything. All three pages show MyInitPicture again.
    /// </summary>
    void OnDisable()
    {
        InitBannerPos();
        MyBannerList = null;
        BannerList[0].GetComponent<BannerPageController>().BannerImage.mainTexture = null;
        BannerList[0].GetComponent<BannerPageController>().BannerImage.mainTexture = MyInitPicture;

        BannerList[1].GetComponent<BannerPageController>().BannerImage.mainTexture = null;
        BannerList[1].GetComponent<BannerPageController>().BannerImage.mainTexture = MyInitPicture;

        BannerList[2].GetComponent<BannerPageController>().BannerImage.mainTexture = null;
        BannerList[2].GetComponent<BannerPageController>().BannerImage.mainTexture = MyInitPicture;
    }

    void InitBannerPos()
    {
        MyScrollView.SetDragAmount(0, 0, false);
        BannerList[0].SetActive(true);
        BannerList[0].transform.localPosition = new Vector3(0, 0, 0);

        BannerList[1].SetActive(true);
        BannerList[1].transform.localPosition = new Vector3(SizeX, 0, 0);

        BannerList[2].SetActive(true);
        BannerList[2].transform.localPosition = new Vector3(SizeX * 2, 0, 0);

    }

    void InitBanner()
    {
        // CancelInvoke keeps only one retry pending while the preload manager is still loading.
        if (StorePreloadManager.Instance.isLoading())
        {
            CancelInvoke("InitBanner");
            Invoke("InitBanner", 0.5f);
            return;
        }

        int BannerListCount = ClientTableDataBaseDefine.ImageManager.GetBannerTypeCount(MySceneType);
        MyBannerList = new StorePreloadManager.BannerType[BannerListCount];
        ClientTableDataBaseDefine.ImageManager.GetBannerTypeList(ref MyBannerList, MySceneType);

        for (int i = 0; i < BannerListCount; i++)
        {
            StartCoroutine("BannerImageRuntimeLoader", i);
        }

        // With no banners, it asks StorePreloadManager to Init again and leaves the carousel
        // unset.
        if (MyBannerList.Length <= 0)
        {
            Debug.Log("배너 개수가 정상이 아님: " + MyBannerList.Length);
            StorePreloadManager.Instance.Init();
            return;
        }

        if (MyIndicator != null)
        {
            MyIndicator.InitIndicator(BannerListCount);
        }

        // A single banner turns off scrolling and wrapping and hides pages 1 and 2. isSingleBanner
        // then stops OnCenterCallback from scheduling auto-advance.
        if (MyBannerList.Length == 1)
        {
            MyScrollView.enabled = false;
            UWC.enabled = false;
            isSingleBanner = true;

            BannerList[0].SetActive(true);
            BannerList[0].transform.localScale = Vector3.one;
            BannerList[0].GetComponent<BannerPageController>().InitBanner(MyBannerList[0], this, 0);

            BannerList[1].SetActive(false);
            BannerList[2].SetActive(false);
        }
        else
        {
            MyScrollView.enabled = true;
            UWC.enabled = true;

            // Only pages that have a banner at the same index are initialised here. With two
            // banners, page 2 keeps whatever texture it had until OnInitItem maps it.
            for (int i = 0; i < BannerList.Length; i++)
            {
                if (MyBannerList.Length > i)
                {
                    BannerList[i].SetActive(true);
                    BannerList[i].transform.localScale = Vector3.one;
                    BannerList[i].GetComponent<BannerPageController>().InitBanner(MyBannerList[i], this, 0);
                }
            }
        }

        MyScrollView.ResetPosition();
        MyCenterOnChild.onCenter += OnCenterCallback;
        MyCenterOnChild.CenterOn(BannerList[0].transform);
        if (MyBannerList.Length > 1)
        {
            Invoke("NextBanner", BannerMoveTime);
        }
        UWC.onInitializeItem += OnInitItem;
    }

    /// <summary>
    /// Every centring, whether from the timer or a drag, cancels the pending advance and schedules
    /// a new one, so the interval always counts from the last page change. Centring is ignored
    /// while loading.
    /// </summary>
    void OnCenterCallback(GameObject centeredObject)
    {
        if (StorePreloadManager.Instance.isLoading())
        {
            Debug.Log("Loading Blocking");
            return;
        }

        CancelInvoke("NextBanner");
        if (!isSingleBanner)
        {
            BannerPos = int.Parse(centeredObject.name);
            Invoke("NextBanner", BannerMoveTime);
        }
    }


    /// <summary>
    /// Maps a wrapped page to a banner by its position: round(x / SizeX) mod count, made
    /// non-negative with Abs. Example: SizeX 600, x -1200 and 4 banners give round(-2) = -2, then
    /// -2 % 4 = -2, and Abs gives index 2.
    /// </summary>
    void OnInitItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (StorePreloadManager.Instance == null)
        {
            return;
        }
        if (StorePreloadManager.Instance.isLoading())
        {
            Debug.Log("Loading Blocking");
            return;
        }

        NowPos = Mathf.Abs(Mathf.RoundToInt(go.transform.localPosition.x / SizeX) % MyBannerList.Length);
        go.GetComponent<BannerPageController>().InitBanner(MyBannerList[NowPos], this, 0);
    }

    /// <summary>
    /// Centres the next of the page objects, wrapping from the last one to index 0. BannerPos
    /// itself changes only when onCenter fires. The indicator moves forward one step.
    /// </summary>
    public void NextBanner()
    {
        if (BannerList.Length - 1 == BannerPos)
        {
            MyCenterOnChild.CenterOn(BannerList[0].transform);
        }
        else
        {
            MyCenterOnChild.CenterOn(BannerList[BannerPos + 1].transform);
        }

        if (MyIndicator != null)
        {
            MyIndicator.NextIndicator();
        }
    }

    /// <summary>
    /// Mirror of NextBanner: it wraps from index 0 to the last page and moves the indicator back.
    /// </summary>
    public void PreviousBanner()
    {
        if (BannerPos == 0)
        {
            MyCenterOnChild.CenterOn(BannerList[BannerList.Length - 1].transform);
        }
        else
        {
            MyCenterOnChild.CenterOn(BannerList[BannerPos - 1].transform);
        }

        if (MyIndicator != null)
        {
            MyIndicator.BackIndicator();
        }
    }

    public void NowBanner()
    {
        MyCenterOnChild.CenterOn(BannerList[BannerPos].transform);
    }


    /// <summary>
    /// Downloads one banner texture from MyBannerFilePath + UID + FileExtansion and stores it in
    /// MyBannerList[GetIndex].Picture. On a WWW error it starts a new coroutine for the same index,
    /// so the download is retried.
    /// </summary>
    IEnumerator BannerImageRuntimeLoader(int GetIndex)
    {
        if (MyBannerList.Length == 0)
        {
            StorePreloadManager.Instance.Init();
            yield return null;
        }

        using (WWW www = new WWW(StorePreloadManager.Instance.MyBannerFilePath + MyBannerList[GetIndex].UID + StorePreloadManager.Instance.FileExtansion))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                MyBannerList[GetIndex].Picture = www.texture;
                yield break;
            }

            StartCoroutine("BannerImageRuntimeLoader", GetIndex);
            yield return null;
        }
    }

    /// <summary>
    /// Linear search by UID in which the first match wins. It returns null when the list is null or
    /// empty, the UID is absent or the picture has not finished downloading; BannerPageController
    /// treats null as a reason to keep polling.
    /// </summary>
    public Texture2D GetPicture(int GetUID)
    {
        if (MyBannerList == null)
        {
            return null;
        }

        if (MyBannerList.Length <= 0)
        {
            return null;
        }

        for (int i = 0; i < MyBannerList.Length; i++)
        {
            if (MyBannerList[i].UID == GetUID)
            {
                if (MyBannerList[i].Picture == null)
                {
                    return null;
                }
                else
                {
                    return MyBannerList[i].Picture;
                }
            }
        }

        return null;
    }
}
