/*
 * Runs the battle tutorial as a chain of step objects, showing one at a time. NextStep advances a
 * step only when its index matches the current one. It performs the step's scripted input, sets
 * _delayFlag and fades out the step's UI. While delayed, Update polls a per-step condition on the
 * battle state before ChangeStep shows the next object. The final step ends on a timer and starts
 * PlayOpenningScene, which shuts down the scene and queues the next cinematic. Escape or the skip
 * button opens a confirmation dialog with time paused.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class TutorialBattle : MonoBehaviour
{
    public TutorialBattleStepComponent[] _stepObject;
    public EventTrigger _eventTrigger;

    /// <summary>
    /// Hold time for eDetailShowStep13. The first NextStep arms the timer, and Update fires
    /// NextStep again after this many seconds.
    /// </summary>
    float pressMaxTime = 1f;
    public float _finalMaxTime = 3f;

    bool _isEnd = false;
    /// <summary>
    /// True between a step's action and the switch to the next step. While it is set, NextStep
    /// ignores input and Update checks the step's completion condition.
    /// </summary>
    bool _delayFlag;

    TutorialBattleStepComponent.BattleTutorialStep _currentStep;
    /// <summary>
    /// Index into _stepObject. Some Update cases index _stepObject by (int)_currentStep instead,
    /// which assumes array order matches enum order.
    /// </summary>
    int _currentIndex;

    float pressTimer = 0f;
    bool _isPressFlag = false;
    int _pressIndex;
    float _finalTimer;

    /// <summary>
    /// Time scale captured in Awake and restored by EndCallBack after the skip dialog pauses time.
    /// </summary>
    float _preTimeSacle;
    bool _isSkipActive = false;

    void Awake()
    {
        _isEnd = false;

        _preTimeSacle = Time.timeScale;

        // Every click on the trigger is forwarded to BattleUI.UIClickCheck.
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener(delegate(BaseEventData eventData) {
            BattleUI.Instance.UIClickCheck();
        });
        _eventTrigger.triggers.Add(entry);

        // Each step's tween reports its index to OnFinished when it ends. OnFinished deactivates
        // the step after a reverse fade.
        for (int iter=0; iter < _stepObject.Length; ++iter)
        {
            UGUIAlphaTween alphaTweenUI = _stepObject[iter].GetComponent<UGUIAlphaTween>();
            if(alphaTweenUI != null)
            {
                alphaTweenUI.SetFinished(OnFinished, iter);
            }
        }

        BattleUI.Instance.SetTutorialUI();
    }

    public void OnClickSkip()
    {
        _isSkipActive = true;

        // Time stops while the dialog is open. SkipCallBack does not restore it, while EndCallBack
        // does.
        Time.timeScale = 0;
        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
            PopupDialog.Type.TwoButton,
            Localization.Get("Notice"),
            Localization.Get("Tutorial_Battle_Explain_0101"),
            null,
            Localization.Get("Cancel"),
            SkipCallBack,
            Localization.Get("Confirm"),
            ClientGameDefine.IconType.None, 0, string.Empty, EndCallBack);
    }

    void SkipCallBack()
    {
        // Set first so Update and NextStep stop even when the scene change does not start.
        _isEnd = true;

        // The scene change is skipped while this object is inactive. It runs on the bundle manager,
        // as turning off the scene's roots would stop a coroutine of this object at its wait.
        if (gameObject.activeSelf)
        {
            ISingletonDontDestroy<AssetBundleManager>.Instance.StartCoroutine(PlayOpenningScene());
        }
    }

    void EndCallBack()
    {
        Time.timeScale = _preTimeSacle;
        _isSkipActive = false;
    }

    // Use this for initialization
    void Start()
    {
        // Every step starts hidden except the first. An empty _stepObject throws here.
        for (int iter = 0; iter < _stepObject.Length; ++iter)
        {
            _stepObject[iter].gameObject.SetActive(false);
        }
        _currentIndex = 0;
        _currentStep = _stepObject[_currentIndex]._currentStep;
        _stepObject[_currentIndex].gameObject.SetActive(true);
    }

    /// <summary>
    /// Expects a next element to exist; moving past the last step throws an index error.
    /// </summary>
    void ChangeStep()
    {
        _currentIndex++;
        _currentStep = _stepObject[_currentIndex]._currentStep;
        _stepObject[_currentIndex].gameObject.SetActive(true);

        _delayFlag = false;
    }
	
    // Update is called once per frame
    void Update()
    {
        // Escape is handled before the end and skip checks, toggling the dialog even after the
        // tutorial ended, and the frame's step logic is skipped.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if(!_isSkipActive)
            {
                OnClickSkip();
            }
            else
            {
                ISingletonDontDestroy<Main>.Instance.HidePopupDialog();
                EndCallBack();
            }

            return;
        }

        if(_isSkipActive)
        {
            return;
        }

        if (_isEnd)
        {
            return;
        }

        // When the hold completes, NextStep sees _isPressFlag still set and runs the detail
        // action. The flags are reset afterwards.
        if (_isPressFlag)
        {
            pressTimer += Time.deltaTime;
            if (pressTimer >= pressMaxTime)
            {
                NextStep(_pressIndex);

                _isPressFlag = false;
                _pressIndex = 0;
                pressTimer = 0f;
            }
        }

        // Without a pending action, only the final step does anything here. It counts
        // _finalMaxTime, by default 3 seconds, then ends.
        if (!_delayFlag)
        {
            if (_currentStep == TutorialBattleStepComponent.BattleTutorialStep.eLobbyBtnStep20)
            {
                _finalTimer += Time.deltaTime;
                if (_finalTimer >= _finalMaxTime)
                {
                    _finalTimer = 0f;

                    _isEnd = true;
                    if (gameObject.activeSelf)
                    {
                        ISingletonDontDestroy<AssetBundleManager>.Instance.StartCoroutine(PlayOpenningScene());
                    }
                }
            }
        }
        else
        {
            // Each case waits for the battle to settle after the step's action. Move steps wait
            // until the unit stops with a command pending. Button steps wait for the button to
            // release. Semi-auto steps wait for a character back at command step 0. The default
            // moves on next frame.
            switch (_currentStep)
            {
                case TutorialBattleStepComponent.BattleTutorialStep.eMoveStep5:
                case TutorialBattleStepComponent.BattleTutorialStep.eMoveStep7:
                    {
                        if (!BattleController.CurrentActiveUnit.IsMoving() && BattleController.CurrentActiveUnit.commandStep > 0)
                        {
                            // The step's UI is faded or hidden again before moving on.
                            UGUIAlphaTween alphaTweenUI = _stepObject[(int)_currentStep].GetComponent<UGUIAlphaTween>();
                            if (alphaTweenUI == null)
                            {
                                _stepObject[(int)_currentStep].gameObject.SetActive(false);
                            }
                            else
                            {
                                alphaTweenUI.ReversePlay(true);
                            }

                            ChangeStep();
                        }
                    }
                    break;
                case TutorialBattleStepComponent.BattleTutorialStep.eAttackBtnStep9:
                    {
                        if (!BattleUI.Instance.attackButtons.skillButtons[0].IsOnClick())
                        {
                            ChangeStep();
                        }
                    }
                    break;
                case TutorialBattleStepComponent.BattleTutorialStep.eAttackBtnStep10:
                    {
                        if (BattleController.CurrentActiveUnit != null)
                        {
                            if (!BattleController.CurrentActiveUnit.IsAttack() &&
                                BattleController.CurrentActiveUnit.commandStep == 0 &&
                                BattleController.CurrentActiveUnit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.CHARACTER)
                            {
                                ChangeStep();
                            }
                        }
                    }
                    break;
                case TutorialBattleStepComponent.BattleTutorialStep.eSemiAutoStep15:
                    {
                        if (!BattleController.CurrentActiveUnit.IsMoving() && BattleController.CurrentActiveUnit.commandStep > 0)
                        {
                            UGUIAlphaTween alphaTweenUI = _stepObject[(int)_currentStep].GetComponent<UGUIAlphaTween>();
                            if (alphaTweenUI == null)
                            {
                                _stepObject[(int)_currentStep].gameObject.SetActive(false);
                            }
                            else
                            {
                                alphaTweenUI.ReversePlay(true);
                            }

                            ChangeStep();
                        }
                    }
                    break;
                case TutorialBattleStepComponent.BattleTutorialStep.eSemiAutoStep16:
                    {
                        if (BattleController.CurrentActiveUnit != null)
                        {
                            if (!BattleController.CurrentActiveUnit.IsAttack() &&
                                BattleController.CurrentActiveUnit.commandStep == 0 &&
                                BattleController.CurrentActiveUnit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.CHARACTER)
                            {
                                ChangeStep();
                            }
                        }
                    }
                    break;
                case TutorialBattleStepComponent.BattleTutorialStep.eFinishAttackStep17:
                    {
                        if (!BattleUI.Instance.attackButtons.skillButtons[0].IsOnClick())
                        {
                            ChangeStep();
                        }
                    }
                    break;
                default:
                    ChangeStep();
                    break;
            }
        }
    }

    //레이어 body --> tutorial 변경
    void SetLayer(Transform tr, int unityLayerNo)
    {
        if (tr.gameObject.layer != 27)
        {
            tr.gameObject.layer = unityLayerNo;
        }

        for (int i = 0, length = tr.childCount; i < length; ++i)
        {
            Transform child = tr.GetChild(i);
            SetLayer(child, unityLayerNo);
        }
    }

    /// <summary>
    /// Cancels a pending hold before it fires.
    /// </summary>
    public void ClearPress()
    {
        pressTimer = 0f;
        _isPressFlag = false;
    }

    /// <summary>
    /// Ignored after the end, during a delay, or for any index but the current one, so calls for
    /// other steps have no effect.
    /// </summary>
    public void NextStep(int value)
    {
        if (_isEnd)
        {
            return;
        }

        if (_delayFlag)
        {
            return;
        }

        if (value != _currentIndex)
        {
            return;
        }

        switch (_currentStep)
        {
            case TutorialBattleStepComponent.BattleTutorialStep.eMoveStep5:
            case TutorialBattleStepComponent.BattleTutorialStep.eMoveStep7:
                BattleController.Instance.TutorialCustomNetworkTouch(BattleController.Instance.mapNav.GetTile(24).gameObject);
                break;
            case TutorialBattleStepComponent.BattleTutorialStep.eMoveCancleStep6:
                BattleController.Instance.TutorialCustomNetworkTouch(null);
                break;
            case TutorialBattleStepComponent.BattleTutorialStep.eAttackBtnStep9:
                BattleUI.Instance.attackButtons.skillButtons[0].TutorialButtonDown();
                break;
            case TutorialBattleStepComponent.BattleTutorialStep.eAttackBtnStep10:
                BattleUI.Instance.attackButtons.semiautoHudButton.SemiAuto();
                break;
            case TutorialBattleStepComponent.BattleTutorialStep.eDetailShowStep13:
                // The first call only arms the hold and returns without setting the delay or
                // hiding the UI.
                if(!_isPressFlag)
                {
                    _pressIndex = value;
                    _isPressFlag = true;
                    return;
                }
                BattleUI.Instance.TouchUnitModel(BattleController.CurrentActiveUnit.model);
                BattleUI.Instance.OnUnitInformation();
                BattleUI.Instance.TouchReleaseUnitModel();
                break;
            case TutorialBattleStepComponent.BattleTutorialStep.eDetailShowFreeStep14:
                BattleUI.Instance.OnClickCloseUnitInfo();
                break;
            case TutorialBattleStepComponent.BattleTutorialStep.eSemiAutoStep15:
                BattleUI.Instance.attackButtons.normalAttackButton.SemiAuto();
                break;
            case TutorialBattleStepComponent.BattleTutorialStep.eSemiAutoStep16:
                BattleUI.Instance.attackButtons.normalAttackButton.SemiAuto();
                break;
            case TutorialBattleStepComponent.BattleTutorialStep.eFinishAttackStep17:
                BattleUI.Instance.attackButtons.skillButtons[1].TutorialButtonDown();
                break;
            case TutorialBattleStepComponent.BattleTutorialStep.eFinishAttackStep18:
            case TutorialBattleStepComponent.BattleTutorialStep.eFinishAttackStep19:
                BattleUI.Instance.attackButtons.semiautoHudButton.SemiAuto();
                break;
        }

        // Set after the action so Update starts polling the completion condition next frame.
        _delayFlag = true;

        UGUIAlphaTween alphaTweenUI = _stepObject[_currentIndex].GetComponent<UGUIAlphaTween>();
        if (alphaTweenUI == null)
        {
            _stepObject[_currentIndex].gameObject.SetActive(false);
        }
        else
        {
            alphaTweenUI.ReversePlay(true);
        }
    }

    /// <summary>
    /// Only a reverse tween deactivates the step, so a finished fade-in leaves it visible.
    /// </summary>
    public void OnFinished(int value)
    {
        UGUIAlphaTween alphaTweenUI = _stepObject[value].GetComponent<UGUIAlphaTween>();
        if (alphaTweenUI != null && alphaTweenUI.IsReversePlay() == true)
        {
            _stepObject[value].gameObject.SetActive(false);
        }
    }

    IEnumerator PlayOpenningScene()
    {
        // Every root of the active scene is switched off while any bundle load in progress
        // finishes.
        ISingletonDontDestroy<AssetBundleManager>.Instance.ShuttingDown = true;

        Scene curScene = SceneManager.GetActiveScene();
        GameObject[] objects = curScene.GetRootGameObjects();
        for (int iter = 0; iter < objects.Length; ++iter)
        {
            objects[iter].SetActive(false);
        }

        // Polls once per frame until the bundle manager reports no load in progress.
        while (ISingletonDontDestroy<AssetBundleManager>.Instance.IsLoading)
        {
            yield return null;
        }

        ISingletonDontDestroy<AssetBundleManager>.Instance.ShuttingDown = false;

        // After the battle resets, the loading screen is shown with the next cinematic's name and
        // type already set on StageManager.
        BattleController.Instance.ResetBattle(true);
        StageManager.CinematicName = "Tutorial_Battle_02";
        StageManager.CinematicType = CinematicType.Openning2;
        ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Cinematic, true);
    }
}
