/*
 * Drives one banner page in the lobby carousel. InitBanner takes a banner record from its
 * LobbyBannerController and shows the picture if it is already loaded. Otherwise it blocks input
 * and CheckPicture polls the controller every half second until the picture arrives. While the
 * page is blocked, clicks and presses are ignored. OnClick routes an unblocked banner by its
 * DisplayType to a store tab, a gacha page or the arena ranking page, checking unlock conditions
 * first for the gacha and arena entries. OnPress forwards drag presses to the controller's
 * CenterOnChildForBanner so a swipe can change pages.
 */
using UnityEngine;

public class BannerPageController : MonoBehaviour{
    /// <summary>
    /// Texture slot for the banner picture; InitBanner or CheckPicture swaps the loaded texture
    /// into it.
    /// </summary>
    public UITexture BannerImage;

    /// <summary>
    /// Banner record shown by this page. Its Picture and UID drive loading, and its Scene and
    /// DisplayType drive click routing.
    /// </summary>
    StorePreloadManager.BannerType MyBannerType;
    /// <summary>
    /// True while the picture is not yet available. OnClick and OnPress do nothing until InitBanner
    /// or CheckPicture clears it.
    /// </summary>
    bool isBlocked = false;

    /// <summary>
    /// Owning carousel controller, used to look up pictures by UID and to reach the drag handler.
    /// CheckPicture needs it set before it runs.
    /// </summary>
    LobbyBannerController LBC;
    int MyIndex;
    /// <summary>
    /// The carousel calls this again whenever a page object is reused for another banner. Each call
    /// cancels any pending CheckPicture before choosing a path, so a page has at most one poll
    /// scheduled.
    /// </summary>
    public void InitBanner(StorePreloadManager.BannerType MyType, LobbyBannerController MyLBC, int GetIndex = 0)
    {
        LBC = MyLBC;
        isBlocked = false;
        MyBannerType = MyType;
        MyIndex = GetIndex;

        // Picture is filled in later by the controller's download coroutine, so it can still be
        // null when the page is first shown.
        if (MyBannerType.Picture != null)
        {
            CancelInvoke("CheckPicture");
            isBlocked = false;
            BannerImage.mainTexture = MyBannerType.Picture;
        }
        else
        {
            isBlocked = true;
            CancelInvoke("CheckPicture");
            // CheckPicture reschedules itself every 0.5 s until the texture appears.
            Invoke("CheckPicture", .5f);
        }
    }

    /// <summary>
    /// NGUI sends this on a click. It does nothing in client-only mode, while the picture is
    /// loading, or for banners whose Scene is ADVENTURE or NIGHTMARE. A DisplayType with no case
    /// below also does nothing.
    /// </summary>
    public void OnClick()
    {
        if (ClientGlobalDefine.clientOnly)
            return;

        if (isBlocked)
        {
            return;
        }

        if (MyBannerType.Scene == TypeSCENE.SCENE.ADVENTURE)
        {
            return;
        }

        if (MyBannerType.Scene == TypeSCENE.SCENE.NIGHTMARE)
        {
            return;
        }

        // GetClearCondition fills these with the content's unlock requirement. a is read as a
        // stage id in the stage table, and b is compared with the account level.
        int a = 0, b = 0;
        switch (MyBannerType.DisplayType)
        {
            case TypeSTOREMOVE.STORE_MOVE.STORE_COSTUME:// 배너타입 이 유령
                StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.STORETAB_COSTUME);
                break;
            case TypeSTOREMOVE.STORE_MOVE.STORE_COMBAT_SUPPLY://배너타입 이계 보급품
                StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.STORETAB_CONSUMPTION);
                break;
            case TypeSTOREMOVE.STORE_MOVE.STORE_COMBAT_MATERIAL://배너타입 마력스톤
                StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.STORETAB_MATERIAL);
                break;
            case TypeSTOREMOVE.STORE_MOVE.STORE_EVENT_ADVENTURE_GOODS:// 배너타입 그림기억조각
                StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.STORETAB_EVENT_ADVENTURE_GOODS);
                break;
            case TypeSTOREMOVE.STORE_MOVE.STORE_GARNET:// 배너타입 가넷
                StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.STORETAB_GARNET);
                break;
            case TypeSTOREMOVE.STORE_MOVE.STORE_EVENT_NIGHTMARE_GOODS://배너타입 악몽의 깃털
                StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.STORETAB_EVENT_NIGHTMARE_GOODS);
                break;
            case TypeSTOREMOVE.STORE_MOVE.STORE_NIGHTMARE_FRIENDSHIP_POINT://배너타입 악몽 우정 포인트
                StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.STORETAB_NIGHTMARE_FRIENDSHIP_POINT);
                break;
            case TypeSTOREMOVE.STORE_MOVE.STORE_GACHA_GARNET://가넷 뽑는 배너
                ContentsManager.GetClearCondition(TypeCONTENTS.CONTENTS.GARNET_GACHA, ref a, ref b);
                // The content counts as locked when stage a is not cleared or the account level is
                // below b. A notice is shown and the click ends only when a is nonzero and that
                // stage's InfoMode is GENERAL. Any other locked case falls through and opens the
                // page.
                if (!StageManager.IsClearedAdventureStage(a) || b > AccountDataManager.level)
                {
                    if (a != 0 && (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.InfoMode) == TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.GENERAL)
                    {
                        StageDifficult difficult = (StageDifficult)ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.Difficult);
                        int chapter = ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.Chapter);
                        int stage = ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.Stage);

                        string diff = ClientGameDefine.GetDifficultyString(difficult);
                        string chapterChar = ClientGameDefine.GetChapterString(chapter);
                        // String plus char concatenates as text: a chapter string "X" and stage 5
                        // give "X-5".
                        string stageString = chapterChar + '-' + stage;
                        // The difficulty name goes in as format argument 0 and the stage label as
                        // argument 1.
                        string msg = string.Format(Localization.Get("ContentsOpenStage"), diff, stageString);
                        ClientGameDefine.MsgNotify(msg, false);
                        return;
                    }
                }

                LobbyPage.Instance.GachaPageObject.GetComponent<GachaPage>().OnClickOpenPageGarnet();
                break;
            case TypeSTOREMOVE.STORE_MOVE.STORE_GACHA_FRIENDSHIP://우정포인트 뽑는 배너
                // This case repeats the GARNET_GACHA unlock check and notice from the garnet case
                // and then opens the friendship-point gacha page.
                ContentsManager.GetClearCondition(TypeCONTENTS.CONTENTS.GARNET_GACHA, ref a, ref b);
                if (!StageManager.IsClearedAdventureStage(a) || b > AccountDataManager.level)
                {
                    if (a != 0 && (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.InfoMode) == TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.GENERAL)
                    {
                        StageDifficult difficult = (StageDifficult)ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.Difficult);
                        int chapter = ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.Chapter);
                        int stage = ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.Stage);

                        string diff = ClientGameDefine.GetDifficultyString(difficult);
                        string chapterChar = ClientGameDefine.GetChapterString(chapter);
                        string stageString = chapterChar + '-' + stage;
                        string msg = string.Format(Localization.Get("ContentsOpenStage"), diff, stageString);
                        ClientGameDefine.MsgNotify(msg, false);
                        return;
                    }
                }

                LobbyPage.Instance.GachaPageObject.GetComponent<GachaPage>().OnClickOpenPageFriend();
                break;
            case TypeSTOREMOVE.STORE_MOVE.STORE_GACHA_CBT:// 마뼈뽑기 배너
                // This case also uses the GARNET_GACHA unlock check. It activates the gacha page
                // object before calling its garnet opener.
                ContentsManager.GetClearCondition(TypeCONTENTS.CONTENTS.GARNET_GACHA, ref a, ref b);
                if (!StageManager.IsClearedAdventureStage(a) || b > AccountDataManager.level)
                {
                    if (a != 0 && (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.InfoMode) == TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.GENERAL)
                    {
                        StageDifficult difficult = (StageDifficult)ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.Difficult);
                        int chapter = ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.Chapter);
                        int stage = ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.Stage);

                        string diff = ClientGameDefine.GetDifficultyString(difficult);
                        string chapterChar = ClientGameDefine.GetChapterString(chapter);
                        string stageString = chapterChar + '-' + stage;
                        string msg = string.Format(Localization.Get("ContentsOpenStage"), diff, stageString);
                        ClientGameDefine.MsgNotify(msg, false);
                        return;
                    }
                }

                LobbyPage.Instance.GachaPageObject.SetActive(true);
                LobbyPage.Instance.GachaPageObject.GetComponent<GachaPage>().OnClickOpenPageGarnet();
                break;
            case TypeSTOREMOVE.STORE_MOVE.STORE_ARENA_RANKING_BATTLE:
                // The arena entry reads its own ARENA_RANKING_BATTLE condition, with the same
                // notice-and-return behaviour.
                ContentsManager.GetClearCondition(TypeCONTENTS.CONTENTS.ARENA_RANKING_BATTLE, ref a, ref b);
                if (!StageManager.IsClearedAdventureStage(a) || b > AccountDataManager.level)
                {
                    if (a != 0 && (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.InfoMode) == TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.GENERAL)
                    {
                        StageDifficult difficult = (StageDifficult)ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.Difficult);
                        int chapter = ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.Chapter);
                        int stage = ClientTableDataBaseDefine.Stage.GetIntColumn(a, FieldStageInfo.FIELD.Stage);

                        string diff = ClientGameDefine.GetDifficultyString(difficult);
                        string chapterChar = ClientGameDefine.GetChapterString(chapter);
                        string stageString = chapterChar + '-' + stage;
                        string msg = string.Format(Localization.Get("ContentsOpenStage"), diff, stageString);
                        ClientGameDefine.MsgNotify(msg, false);
                        return;
                    }
                }

                LobbyPage.Instance.ArenaRankingBattlePageObject.SetActive(true);
                LobbyPage.Instance.ArenaRankingBattlePageObject.GetComponent<ArenaRankingBattlePage>().OnClickOpenPage();
                break;
        }
    }

    /// <summary>
    /// NGUI press messages land on the page under the finger. Forwarding them lets
    /// CenterOnChildForBanner record the drag start and end and choose the next, previous or
    /// current page. Presses are ignored while the picture is loading.
    /// </summary>
    void OnPress(bool isPress)
    {
        if (isBlocked)
        {
            return;
        }

        // CallBannerCenterOnChild returns null until LobbyBannerController.OnEnable has fetched
        // its component.
        if (LBC != null && LBC.CallBannerCenterOnChild() != null)
        {
            LBC.CallBannerCenterOnChild().OnPress(isPress);
        }
    }

    /// <summary>
    /// Polling step scheduled by InitBanner. It asks the controller for the texture by this
    /// banner's UID. On success it shows the texture, unblocks input and cancels further polls.
    /// Otherwise the page stays blocked and the step runs again after 0.5 s.
    /// </summary>
    void CheckPicture()
    {
        Texture2D a = LBC.GetPicture(MyBannerType.UID);
        if (a != null)
        {
            isBlocked = false;
            BannerImage.mainTexture = a;
            CancelInvoke("CheckPicture");

        }
        else
        {
            isBlocked = true;
            CancelInvoke("CheckPicture");
            Invoke("CheckPicture", .5f);
        }
    }
}
