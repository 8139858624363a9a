/*
 * Drives one dialog that persists across scenes and is built from a single default layout with a
 * title, descriptions, an icon and either up to two buttons or a close button. ShowDefault or
 * ShowDefaultInStartScene stores the button callbacks, sets the buttons up through Initialize,
 * fills the texts and stores an end callback. Hide deactivates the dialog and runs the end
 * callback once. The button handlers and OnEscape use whatever callbacks the most recent show
 * stored.
 */
using UnityEngine;

public class PopupDialog : MonoBehaviour
{
    public delegate void EndCallback();

    public enum Type
    {
        OneButton,
        ConfirmButton,
        CancelButton,
        TwoButton,
        CloseButton,
    };

    [System.Serializable]
    public class DialogUILayout
    {
        public GameObject gameObject;
        public UILabel title;
        public UILabel description;
        public UILabel extraDescription;
        public GameObject firstButton;
        public UILabel firstButtonLabel;
        public GameObject secondButton;
        public UILabel secondButtonLabel;
        public GameObject closeButton;
        public UISprite iconSprite;
        public UILabel iconLabel;
        public UITexture iconTexture;
        public UILabel iconTexLabel;
    }

    public DialogUILayout defaultLayout;
    private ClientGlobalDefine.OnEvent event1stButton;
    private ClientGlobalDefine.OnEvent event2ndButton;

    private EndCallback _endCallback;

    /// <summary>
    /// Position of the single button in the one-button types; the two-button type moves it back to
    /// the position captured in Awake.
    /// </summary>
    public Vector3 oneButtonPosition_ = new Vector3(-140, -130, 0);
    /// <summary>
    /// Captured in Awake before any show has moved the first button, so it holds the layout's own
    /// position.
    /// </summary>
    private Vector3 oneButtoneOldPosition_ = Vector3.zero;

    void Awake()
    {
        // The dialog survives scene loads, so one instance serves every scene.
        GameObject.DontDestroyOnLoad(gameObject);

        Hide(); // 대화 상자, 디폴트 레이아웃 비활성화;
        oneButtoneOldPosition_ = defaultLayout.firstButton.transform.localPosition;
    }

    /// <summary>
    /// Hide runs before the callback, so a callback that opens a new dialog keeps it open.
    /// </summary>
    public void OnClick1stButton()
    {
        // The callback is copied first because Hide's end callback may start a new show that
        // replaces event1stButton.
        ClientGlobalDefine.OnEvent ev = event1stButton;
        Hide();
        if( ev != null )
            ev();
    }

    /// <summary>
    /// Here the callback runs before Hide, so a dialog the callback opens is closed again by this
    /// Hide, and that dialog's end callback runs at once.
    /// </summary>
    public void OnClick2ndButton()
    {
        if( event2ndButton != null )
            event2ndButton();
        Hide();
    }

    void OnDestroy()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Sets the first button to the cancel symbol and the second to the confirm symbol, then lets
    /// the type decide which buttons show and what they say; callbacks are stored even for types
    /// that hide their buttons.
    /// </summary>
    void Initialize(DialogUILayout _layout, Type _type, ClientGlobalDefine.OnEvent _event1stButton = null, string _1stButtonText = null,
                                                        ClientGlobalDefine.OnEvent _event2ndButton = null, string _2ndButtonText = null,
                                                        ClientGameDefine.IconType _iconType = ClientGameDefine.IconType.None, int _iconID = 0, string _iconText = "")
    {
        event1stButton = _event1stButton;
        event2ndButton = _event2ndButton;

        SetButtonImage(_layout.firstButton, Type.CancelButton);
        SetButtonImage(_layout.secondButton, Type.ConfirmButton);

        SetIconImage(_layout, _iconType, _iconID, _iconText);

        switch (_type)
        {
            // Example: ConfirmButton with null text shows one button labeled with the Confirm key
            // and the confirm symbol, while OneButton keeps the cancel symbol set above but is
            // labeled Confirm.
            case Type.OneButton:
            case Type.ConfirmButton:
            case Type.CancelButton:
                _layout.closeButton.SetActive(false);
                _layout.firstButton.SetActive(true);
                _layout.secondButton.SetActive(false);
                _layout.firstButton.transform.localPosition = oneButtonPosition_;

                if (_1stButtonText != null)
                    _layout.firstButtonLabel.text = _1stButtonText;
                else
                {
                    if( _type == Type.ConfirmButton )
                        _layout.firstButtonLabel.text = Localization.Get( "Confirm" );
                    else if( _type == Type.CancelButton )
                        _layout.firstButtonLabel.text = Localization.Get( "Cancel" );
                    else
                        _layout.firstButtonLabel.text = Localization.Get( "Confirm" );
                }

                if (_type == Type.ConfirmButton)
                    SetButtonImage(_layout.firstButton, Type.ConfirmButton);
                else if (_type == Type.CancelButton)
                    SetButtonImage(_layout.firstButton, Type.CancelButton);

                break;
            // Default labels are Cancel on the first button and Confirm on the second, which
            // matches the symbols set above.
            case Type.TwoButton:
                _layout.closeButton.SetActive(false);
                _layout.firstButton.SetActive(true);
                _layout.secondButton.SetActive(true);
                _layout.firstButton.transform.localPosition = oneButtoneOldPosition_;

                if (_1stButtonText != null)
                    _layout.firstButtonLabel.text = _1stButtonText;
                else
                    _layout.firstButtonLabel.text = Localization.Get( "Cancel" );

                if (_2ndButtonText != null)
                    _layout.secondButtonLabel.text = _2ndButtonText;
                else
                    _layout.secondButtonLabel.text = Localization.Get( "Confirm" );

                break;
            // Both text arguments are ignored for this type.
            case Type.CloseButton:
                _layout.closeButton.SetActive(true);
                _layout.firstButton.SetActive(false);
                _layout.secondButton.SetActive(false);
                break;
            default:
                break;
        }
    }

    void SetIconImage(DialogUILayout _layout, ClientGameDefine.IconType _iconType, int _iconID, string _iconText)
    {
        // Both icon objects are hidden first, so a type that shows no icon leaves none visible.
        _layout.iconSprite.gameObject.SetActive(false);
        _layout.iconTexture.gameObject.SetActive(false);

        if (_iconType == ClientGameDefine.IconType.None)
            return;
        if (_iconType == ClientGameDefine.IconType.Item)
        {
            ClientGameDefine.GetEquipmentSprite(_iconID, _layout.iconSprite, false);
            _layout.iconSprite.gameObject.SetActive(true);
        }
        // Item is tested with a separate if, so it also passes through this chain, which matches
        // nothing further for Item.
        if (_iconType == ClientGameDefine.IconType.Material)
        {
            ClientGameDefine.GetMaterialSprite(_iconID, _layout.iconSprite, false);
            _layout.iconSprite.gameObject.SetActive(true);
        }
        else if (_iconType == ClientGameDefine.IconType.Hero)
        {
            ClientGameDefine.GetHeroSprite(_iconID, _layout.iconSprite);
            _layout.iconSprite.gameObject.SetActive(true);
        }
        else if (_iconType == ClientGameDefine.IconType.Monster)
        {
            ClientGameDefine.GetMonsterSprite(_iconID, _layout.iconSprite);
            _layout.iconSprite.gameObject.SetActive(true);
        }
        else if (_iconType == ClientGameDefine.IconType.Skill)
        {
            GetSkillIcon(_iconID, _layout.iconTexture);
            _layout.iconTexture.gameObject.SetActive(true);
        }

        // Both labels get the text for every icon type except None, whichever icon object is
        // shown.
        _layout.iconLabel.text = _iconText;
        _layout.iconTexLabel.text = _iconText;
    }

    #region GetSkillItemSprite
    /// <summary>
    /// Returns the skill table's icon ID name, or an empty string for an unknown skill. When the
    /// texture already shows a texture of that name, no load starts. Otherwise the load runs as a
    /// coroutine on this dialog, so it stops if the dialog is deactivated before it finishes.
    /// </summary>
    public string GetSkillIcon(int skillUID, UITexture iconTexture, bool isGray = false, ABFunctionUITexture func = null)
    {
        if (ClientTableDataBaseDefine.Skill.Check(skillUID) == false)
        {
            return string.Empty;
        }

        string IconName = ClientTableDataBaseDefine.Skill.GetStringColumn(skillUID, FieldSkill.FIELD.Skill_IconID);
        // An empty icon column returns without touching the texture.
        if( IconName == string.Empty )
            return IconName;

        if (iconTexture.mainTexture != null && iconTexture.mainTexture.name == IconName)
            return IconName;

        string iconSpriteName = ClientTableDataBaseDefine.Skill.GetStringColumn(skillUID, FieldSkill.FIELD.Skill_IconName);

        //이미지 로드
        if (func == null)
            StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutineTexture(iconSpriteName, IconName, iconTexture, null, SafeInstantiater.InstantiateType.UI, false, ABLoadingType.None));
        else
            StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutineTexture(iconSpriteName, IconName, iconTexture, func, SafeInstantiater.InstantiateType.UI, false, ABLoadingType.None));

        return IconName;
    }
    #endregion

    /// <summary>
    /// Looks for children named SymbolSprite and SymbolHighlightSprite; if either child or its
    /// UISprite is missing nothing changes, and types other than Confirm and Cancel also change
    /// nothing.
    /// </summary>
    void SetButtonImage(GameObject _button, Type _type)
    {
        if (_button == null)
            return;
        Transform sprite = _button.transform.FindChild("SymbolSprite");
        Transform highlight = _button.transform.FindChild("SymbolHighlightSprite");
        if (sprite == null || highlight == null)
            return;
        UISprite spr = sprite.GetComponent<UISprite>();
        UISprite hlspr = highlight.GetComponent<UISprite>();
        if (spr == null || hlspr == null)
            return;

        if (_type == Type.ConfirmButton)
        {
            spr.spriteName = "Common_icon_ok";
            hlspr.spriteName = "Common_icon_ok_effect";
        }
        else if (_type == Type.CancelButton)
        {
            spr.spriteName = "Common_icon_cancel";
            hlspr.spriteName = "Common_icon_cancel_effect";
        }
    }

    /// <summary>
    /// 레이아웃을 바꾸지 않는 경우에 쓰기 위한 함수.
    /// </summary>
    public void ShowDefault(Type _type, string _title, string _description, string _extraDescription, ClientGlobalDefine.OnEvent _event1stButton, string _1stButtonText = null,
                                                                            ClientGlobalDefine.OnEvent _event2ndButton = null, string _2ndButtonText = null,
                                                                            ClientGameDefine.IconType _iconType = ClientGameDefine.IconType.None, int _iconID = 0, string _iconText = "",
                                                                            EndCallback endCallback = null)
    {
        // On Android a static Java-side check is made through the chat manager's class, and its
        // result can trigger a second static call before the dialog shows.
        if( Application.platform == RuntimePlatform.Android )
        {
            if( GlobalChattingManager.Instance.GetJC().CallStatic<bool>("IS") == true )
            {
                GlobalChattingManager.Instance.GetJC().CallStatic("KC");
            }
        }

        //[-][그림자 안생김][중강조]#7 로딩창 경고 문제.
        if (Main._stopPopup == true)
            return;

        Main.Instance.SetTouchBlock(false);

        if (BattleUI.Instance && BattleUI.Instance.popupWindowHudBG)
            BattleUI.Instance.popupWindowHudBG.SetActive(true);

        gameObject.SetActive(true);

        defaultLayout.gameObject.SetActive(true);
        Initialize (defaultLayout, _type,
                    _event1stButton, _1stButtonText,
                    _event2ndButton, _2ndButtonText,
                    _iconType, _iconID, _iconText);
        // If the title or description label is missing, the buttons are already set up, but the
        // texts, the position and the end callback are left as they were.
        if (defaultLayout == null || defaultLayout.title == null || defaultLayout.description == null)
            return;
        defaultLayout.title.text = _title;
        defaultLayout.description.text = _description;
        defaultLayout.extraDescription.text = _extraDescription;

        // The dialog's world position is reset to the origin on every show.
        transform.position = Vector3.zero;

        // A new show replaces any pending end callback without running it.
        this._endCallback = endCallback;
    }

    /// <summary>
    /// Does the same as ShowDefault without the Android call, the stop flag, the touch block change
    /// and the battle HUD background.
    /// </summary>
    public void ShowDefaultInStartScene(Type _type, string _title, string _description, string _extraDescription, ClientGlobalDefine.OnEvent _event1stButton, string _1stButtonText = null,
                                                                            ClientGlobalDefine.OnEvent _event2ndButton = null, string _2ndButtonText = null,
                                                                            ClientGameDefine.IconType _iconType = ClientGameDefine.IconType.None, int _iconID = 0, string _iconText = "",
                                                                            EndCallback endCallback = null)
    {
        gameObject.SetActive(true);

        defaultLayout.gameObject.SetActive(true);
        Initialize (defaultLayout, _type,
                    _event1stButton, _1stButtonText,
                    _event2ndButton, _2ndButtonText,
                    _iconType, _iconID, _iconText);
        if (defaultLayout == null || defaultLayout.title == null || defaultLayout.description == null)
            return;
        defaultLayout.title.text = _title;
        defaultLayout.description.text = _description;
        defaultLayout.extraDescription.text = _extraDescription;

        transform.position = Vector3.zero;

        this._endCallback = endCallback;
    }

    /// <summary>
    /// Runs the end callback at most once, clearing it before the call.
    /// </summary>
    public void Hide()
    {
        if (BattleUI.Instance && BattleUI.Instance.popupWindowHudBG)
            BattleUI.Instance.popupWindowHudBG.SetActive(false);

        gameObject.SetActive(false);

        defaultLayout.gameObject.SetActive(false);

        if (_endCallback != null)
        {
            EndCallback cb = _endCallback;
            _endCallback = null;
            cb();
        }
    }

    // 우리는 게임에서 Esc 키가 없기 때문에 Android의 Back 키를 이용하여 ESC 키를 구현한다.
    // 대화상자 기능이 구현되지 않은 팝업에는 아무런 영향 없다.
    // [-][그림자 남음][중강조]#3 뒤로가기 버튼. contetns( Shop, Bard , Factory )
    /// <summary>
    /// Handles the escape (back) key for the dialog.
    /// </summary>
    /// <returns><c>true</c>, if the escape was handled, <c>false</c> otherwise.</returns>
    public bool OnEscape()
    {
        // Acts only while both the dialog and its layout are active, and the first button is
        // preferred, so escape on a two-button dialog presses the first button (Cancel by
        // default).
        if (this.gameObject.activeSelf == true && defaultLayout.gameObject.activeSelf == true)
        {
            if (defaultLayout.firstButton.activeSelf == true)
            {
                OnClick1stButton();
                return true;
            }
            else if (defaultLayout.secondButton.activeSelf == true)
            {
                OnClick2ndButton();
                return true;
            }
        }

        // A close-button dialog returns false here, since neither of the two buttons is active.
        return false;
    }
}
