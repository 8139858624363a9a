/*
 * Coordinates the tutorial scene. It holds the message label, dim background, skip button and four
 * pointing marks that the PlayMaker tutorial actions drive through the static Instance. An action
 * registers itself with SetStateAction, and button clicks wired to OnTouch are passed back to that
 * action so it can finish. StartTutorial opens a confirm dialog for the first tutorial, which
 * leads either to enabling firstTutorial or to a skip loop. EndTutorial hides everything, disables
 * every PlayMakerFSM it finds and returns to the lobby.
 */
using System;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

/// <summary>
/// 튜토리얼 매니저
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public GameObject firstTutorial;
    public CinematicUICutscene cutsceneUI;
    public UILabel messageLabel;
    public GameObject skipButton;
    public GameObject background;

    public GameObject leftTouchMark;
    public GameObject topTouchMark;
    public GameObject rightTouchMark;
    public GameObject bottomTouchMark;

    private GameObject activeTouchMark = null;
    /// <summary>
    /// Set in Start, so it is null until this object has started; callers check it before use.
    /// </summary>
    public static TutorialManager Instance;

    private bool isPlaying = false;
    private TutorialType type = TutorialType.FirstTutorial;

    /// <summary>
    /// The last action to call SetStateAction; neither OnTouch nor EndTutorial clears it.
    /// </summary>
    private FsmStateAction currentStateAction;

    void Start()
    {
        Instance = this;
    }

    /// <summary>
    /// True only in client-only mode with a test tutorial other than None; every other case returns
    /// false.
    /// </summary>
    public bool IsMustStart()
    {
        if (ClientGlobalDefine.clientOnly && ISingletonDontDestroy<TestDataManager>.Instance.tutorial != TutorialType.None)
            return true;

        if (isPlaying)
            return false;

        return false;
    }

    public void SetMessage(bool _active, string _text = null)
    {
        messageLabel.gameObject.SetActive(_active);
        // A null text leaves the label empty.
        messageLabel.text = _text;
    }

    public void SetBackground(bool _show)
    {
        background.SetActive(_show);
    }

    public void SetStateAction(FsmStateAction _currentStateAction)
    {
        currentStateAction = _currentStateAction;
    }

    public void SetTouchMarkDirection(TouchMarkDirection _direction, GameObject _touchUI)
    {
        int addPositionX = 0; int addPositionY = 0;

        // Left and Top sit at the target's local origin. Right shifts x by the widget width and
        // Bottom shifts y down by its height: a 200×80 widget gives (200,0,0) or (0,-80,0). Right
        // and Bottom need a UIWidget on the target.
        switch (_direction)
        {
            case TouchMarkDirection.Left:
                activeTouchMark = leftTouchMark;
                break;
            case TouchMarkDirection.Top:
                activeTouchMark = topTouchMark;
                break;
            case TouchMarkDirection.Right:
                activeTouchMark = rightTouchMark;
                UIWidget uiTemp = _touchUI.GetComponent<UIWidget>();
                addPositionX = uiTemp.width;
                break;
            case TouchMarkDirection.Bottom:
                activeTouchMark = bottomTouchMark;
                UIWidget uiTemp2 = _touchUI.GetComponent<UIWidget>();
                addPositionY -= uiTemp2.height;
                break;
        }

        if (activeTouchMark != null)
        {
            // As a child of the target, the mark moves with it and goes back with it when the
            // action restores the target's parent.
            activeTouchMark.transform.parent = _touchUI.transform;
            activeTouchMark.transform.localPosition = new Vector3(addPositionX, addPositionY, 0);
            activeTouchMark.SetActive(true);
        }
    }

    /// <summary>
    /// Reached by name from the EventDelegate that each touch action adds to its button. Only
    /// TutorialTouchUI and TutorialTouchUIListItem are forwarded; for any other current action, the
    /// touch only hides the mark.
    /// </summary>
    public void OnTouch(GameObject _gameObject)
    {
        // 전 튜토리얼 액션이 종료되면 터치 표시 UI를 끈다
        if (activeTouchMark != null)
            activeTouchMark.SetActive(false);

        if (currentStateAction != null)
        {
            if (currentStateAction is TutorialTouchUI)
            {
                TutorialTouchUI tutorialUI = currentStateAction as TutorialTouchUI;
                tutorialUI.OnTouch();
            }
            if (currentStateAction is TutorialTouchUIListItem)
            {
                TutorialTouchUIListItem tutorialUI = currentStateAction as TutorialTouchUIListItem;
                tutorialUI.OnTouch();
            }
        }
    }

    public void StartTutorial()
    {
        isPlaying = true;

        type = GetCurrentType();
        // FirstTutorial waits for the dialog; any other type shows the skip button and background
        // at once.
        if (type == TutorialType.FirstTutorial)
            ShowTutorialStartDialog();

        if (type != TutorialType.FirstTutorial)
        {
            skipButton.SetActive(true);
            SetBackground(true);
        }
    }

    private TutorialType GetCurrentType()
    {
        if (ClientGlobalDefine.clientOnly && ISingletonDontDestroy<TestDataManager>.Instance.tutorial != TutorialType.None)
            return ISingletonDontDestroy<TestDataManager>.Instance.tutorial;
        else
            return TutorialType.FirstTutorial;
    }

    private void ShowTutorialStartDialog()
    {
        // Cancel is tied to OnSkip and Confirm to OnConfirmStart. The skip dialog's Cancel reopens
        // this one, so the player loops until starting or confirming the skip.
        Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_AskTutorial"), OnSkip, Localization.Get("Cancel"), OnConfirmStart, Localization.Get("Confirm"));
    }

    private void OnConfirmStart()
    {
        skipButton.SetActive(true);
        SetBackground(true);
        // 첫번째 튜토리얼 시작
        if (firstTutorial != null)
            firstTutorial.SetActive(true);
    }

    private void OnSkip()
    {
        // Invoke finds the method by name, so renaming ShowSkipDialog or ShowTutorialStartDialog
        // stops these calls without a compile error.
        Invoke("ShowSkipDialog", 0.1f);
    }

    private void ShowSkipDialog()
    {
        Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_SkipWarnningTutorial"), OnCancelSkip, Localization.Get("Cancel"), OnConfirmSkip, Localization.Get("Confirm"));
    }

    private void OnCancelSkip()
    {
        Invoke("ShowTutorialStartDialog", 0.1f);
    }

    private void OnConfirmSkip()
    {
        EndTutorial();
    }

    public void EndTutorial()
    {
        if (activeTouchMark != null)
            activeTouchMark.SetActive(false);
        // cutsceneUI and skipButton must be assigned. The lobby return happens only off the lobby
        // page, and only when both ResourceMenu and LobbyPage exist.
        cutsceneUI.gameObject.SetActive(false);
        skipButton.SetActive(false);
        SetMessage(false, null);
        SetBackground(false);

        isPlaying = false;
        type = TutorialType.None;
        if (ISingletonDontDestroy<TestDataManager>.Instance != null)
            ISingletonDontDestroy<TestDataManager>.Instance.tutorial = TutorialType.None;

        AllStopPlayMakerEvent();

        if (!IsCurrentLobbyPage() && ResourceMenu.Instance != null &&
            LobbyPage.Instance != null)
        {
            // 모든 팝업창 삭제
            LobbyPage.Instance.ClosePrePagePopupWindow();

            ResourceMenu.Instance.ToLobby();
        }
    }

    /// <summary>
    /// 현재 접속한 페이지가 로비이면 true
    /// </summary>
    private bool IsCurrentLobbyPage()
    {
        // Matches on the page object's name, so a lobby page under another name counts as not the
        // lobby.
        if (UIPageManager.currentPage.name == "LobbyPage")
            return true;

        return false;
    }

    /// <summary>
    /// 플레이 메이커 이벤트를 멈추게 함
    /// </summary>
    private void AllStopPlayMakerEvent()
    {
        // FindObjectsOfType returns only active objects, so FSMs on inactive objects stay enabled.
        GameObject[] arrayObj = (GameObject[])FindObjectsOfType(typeof(GameObject));
        foreach (GameObject item in arrayObj)
        {
            foreach (PlayMakerFSM fsm in item.GetComponents<PlayMakerFSM>())
            {
                fsm.enabled = false;
            }
        }
    }
}
