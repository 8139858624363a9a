/*
 * Shows a uGUI hero popup from chat for a hero table ID and star rank. It loads the hero portrait
 * from an asset bundle, fills name, title and representative stats, and asks four skill entries to
 * display themselves. The instance registers itself as a static singleton in Awake and starts
 * hidden, which lets skill entries call ShowSkillTooltip on it. Closing shows the chat window
 * again and, in battle, turns the touch blocker on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatHeroInfoPopup : LobbyPopup
{
    private static ChatHeroInfoPopup _instance;

    public Text HeroTitleText;
    public Text HeroNameText;
    public Text AttackPointText;
    public Text SpeedPointText;
    public Text RangePointText;

    public Text AttackPointDescText;
    public Text SpeedPointDescText;
    public Text RangePointDescText;

    int AttackPoint;
    int MovePoint;
    int RangePoint;
    public BattleUnitPortrait HeroFace;

    public ChatHeroSkillInfoPopupManager SkillInformationPopup;
    public GameObject[] _SkillInfoPos = new GameObject[5];
    public ChatHeroSkillInfoPopup[] _MySkill = new ChatHeroSkillInfoPopup[5];

    public static ChatHeroInfoPopup Instance
    {
        get
        {
            return _instance;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    void Awake()
    {
        _instance = this;
        // Hidden right after registering, so the popup only appears when InitHeroPopup activates
        // it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Asset-bundle callback: wraps the whole loaded texture in a sprite with a centred pivot and
    /// shows it as the portrait.
    /// </summary>
    bool GetUnitFaceImage(Object obj, string abName)
    {
        Texture2D tempTex = obj as Texture2D;

        HeroFace.SetUnitFace(
            Sprite.Create(
                obj as Texture2D,
                new Rect(0f, 0f, tempTex.width, tempTex.height),
                new Vector2(0.5f, 0.5f)
            ));

        return true;
    }

    public void InitHeroPopup(int HeroTDBID, int HeroStarRank)
    {
        ISingletonDontDestroy<Main>.Instance.ShowWait();

        AttackPointDescText.text = Localization.Get("AttackPower");
        SpeedPointDescText.text = Localization.Get("MoveRange");
        RangePointDescText.text = Localization.Get("InRange");

        gameObject.SetActive(true);

        if (ClientTableDataBaseDefine.Hero.Check(HeroTDBID))
        {
            string bundleName = ClientGameDefine.GetHeroIconBundleName(HeroTDBID);
            string iconName = ClientGameDefine.GetHeroIconName(HeroTDBID);
            // The portrait arrives later through GetUnitFaceImage, while level and star rank are
            // set immediately.
            StartCoroutine(
                ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(
                    bundleName, iconName, GetUnitFaceImage, SafeInstantiater.InstantiateType.UI)
            );

            HeroFace.SetUnitLV(1);
            HeroFace.SetStarRank(HeroStarRank);
        }
        else
        {
            // An unknown hero ID shows a load-failure notice and closes the popup.
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_LoadFail"), null, null, null, null, ClientGameDefine.IconType.None);
            OnClickExitButton();
        }

        // A failed stat lookup shows the same notice and closes the popup.
        if (!ClientGameDefine.GetHeroRepresentStat(HeroTDBID,
            ref AttackPoint, ref MovePoint, ref RangePoint, false, true))
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_LoadFail"), null, null, null, null, ClientGameDefine.IconType.None);
            OnClickExitButton();
        }

        if (ClientTableDataBaseDefine.Hero.Check(HeroTDBID))
        {
            // The title colour follows the star rank, and the title text is the localised key
            // formed from the name ID plus "_Title".
            HeroTitleText.color = ClientGameDefine.GetUnitStarRankColor(HeroStarRank);
            HeroNameText.text = ClientTableDataBaseDefine.Hero.GetStringColumn(HeroTDBID, FieldHero.FIELD.NAME_ID, true);
            HeroTitleText.text = Localization.Get(ClientTableDataBaseDefine.Hero.GetStringColumn(HeroTDBID, FieldHero.FIELD.NAME_ID) + "_Title");
            AttackPointText.text = AttackPoint.ToString();
            SpeedPointText.text = MovePoint.ToString();
            RangePointText.text = RangePoint.ToString();
        }
        // Skill entries 0 to 3 each load their own icon from this hero's table row.
        for (int i = 0; i < 4; ++i)
        {
            _MySkill[i].Display(HeroTDBID, i);
        }

        ISingletonDontDestroy<Main>.Instance.HideWait();
    }
    

    // 확인버튼을 눌렀을때
    public void OnClickExitButton()
    {
        //채팅창이 있다면
        if(ChatManager._instance != null)
        {
            // When a chat manager exists, its window is shown again; inside battle the touch
            // blocker is enabled as well.
            ChatManager._instance.gameObject.SetActive(true);

            //배틀씬이라면
            if(BattleUI.Instance != null)
            {
                //널널한 클릭 방지범위를 켜준다.
                BattleUI.Instance.dontTouch.SetActive(true);
            }
        }
        //스스로는 Active 비활성
        this.gameObject.SetActive(false);
        Debug.Log("ExitButton");
    }

    /// <summary>
    /// Called by a skill entry: places the skill tooltip at the local position of that slot's
    /// anchor.
    /// </summary>
    public void ShowSkillTooltip(int _skillnum,int slotnumber, TypeATTRIBUTE.ATTRIBUTE _attribute)
    {
        SkillInformationPopup.Display(_SkillInfoPos[slotnumber].transform.localPosition, _skillnum,_attribute);
    }

    /// <summary>
    /// Maps the hero's class column to a colour tag string. The warrior tag is also returned for
    /// hero IDs missing from the table and for any class value not listed.
    /// </summary>
    string GetHeroClassColor(int HeroTDBID)
    {
        if (ClientTableDataBaseDefine.Hero.Check(HeroTDBID) == false)
            return "[D22727FF]";

        int ClassNumber = ClientTableDataBaseDefine.Hero.GetintColumn(HeroTDBID, FieldHero.FIELD.CLASS);

        switch ((TypeHEROCLASS.HERO_CLASS)ClassNumber)
        {
            case TypeHEROCLASS.HERO_CLASS.TANKER:
                return "[BA27D2FF]";

            case TypeHEROCLASS.HERO_CLASS.WARRIOR:
                return "[D22727FF]";

            case TypeHEROCLASS.HERO_CLASS.MAGICIAN:
                return "[2759D2FF]";

            case TypeHEROCLASS.HERO_CLASS.SUPPORTER:
                return "[42D227FF]";

            case TypeHEROCLASS.HERO_CLASS.RANGER:
                return "[BBD227FF]";

            case TypeHEROCLASS.HERO_CLASS.ASSASSIN:
                return "[D29C27FF]";

            default:
                return "[D22727FF]";
        }
    }
}
