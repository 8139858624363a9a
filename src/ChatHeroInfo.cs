/*
 * Fills a hero info popup for a hero table ID and star rank. The hero card and four skill slots
 * are instantiated under their guide transforms on the first call and reused afterwards, then
 * filled from client tables. A wait indicator wraps the work, and a failed stat lookup shows a
 * load-failure notice and hides the popup. RefreshAll also hides it.
 */
using UnityEngine;

public class ChatHeroInfo : LobbyPopup
{
    public GameObject _SkillInfoPopup;

    public GameObject _HeroInfoPopup;
    public GameObject HeroGuide;
    public GameObject[] SkillGuide = new GameObject[5];
    public GameObject[] SkillDescPosGuide = new GameObject[5];
    public UIGrid SkillGrid;

    public UILabel _HeroLevelText;
    public UILabel _HeroNameText;
    public UILabel _HeroAttackPowerText;
    public UILabel _HeroMoveRangeText;
    public UILabel _HeroInRangeText;

    GameObject CreatedHeroPopup;
    GameObject[] CreatedSkillInfo = new GameObject[5];

    HeroSlot _MySlot;
    HeroSkillSlot[] _MySkillSlot = new HeroSkillSlot[5];


    int AttackPoint;
    int MovePoint;
    int RangePoint;

    //Hero 정보 넣어 주고
    public void InitHeroPopup(int HeroTDBID, int HeroStarRank)
    {
        // The wait indicator is hidden again at the end of this method, on both the success and
        // the failure path.
        ISingletonDontDestroy<Main>.Instance.ShowWait();

        //미리 하나 그에 따른 팝업을 그린다//
        this.gameObject.SetActive(true);

        //최초 실행
        if (CreatedHeroPopup == null)
        {
            // Created once; later calls reuse the same card and skill objects, so only their
            // contents change.
            CreatedHeroPopup = ClientGameDefine.CreateDynamicObject(_HeroInfoPopup, HeroGuide.transform, SafeInstantiater.InstantiateType.None);

            _MySlot = CreatedHeroPopup.GetComponent<HeroSlot>();

            // Only the first four entries of the five-element arrays are filled here, and the loop
            // further down reads the same four.
            for (int i = 0; i < 4; ++i)
            {
                CreatedSkillInfo[i] = ClientGameDefine.CreateDynamicObject(_SkillInfoPopup, SkillGuide[i].transform, SafeInstantiater.InstantiateType.None);

                _MySkillSlot[i] = CreatedSkillInfo[i].GetComponent<HeroSkillSlot>();
            }
        }

        _MySlot.SetClassMark();

        _MySlot.DisplayByHeroID(HeroTDBID);

        // Level is shown as 1 against the maximum level looked up for this star rank in the
        // max-level table.
        _MySlot.SetLevel(1, ClientTableDataBaseDefine.Hero_MaxLevel.GetintColumn(HeroStarRank, FieldHeroMaxlevel.FIELD.MAX_LEVEL), true);
        _MySlot.ShowStarRank(HeroStarRank);
        _MySlot._transcendenceLabel.text = string.Empty;
        // Attack, move and range values come back through the ref fields; on failure the stat
        // labels are not rewritten and keep their previous text.
        if (!ClientGameDefine.GetHeroStatLocal(HeroTDBID, HeroStarRank,
            ref AttackPoint, ref MovePoint, ref RangePoint))
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_LoadFail"), null, null,null,null, ClientGameDefine.IconType.None);
            OnClick_CloseButton();
        }
        else
        {
            _HeroNameText.text = ClientTableDataBaseDefine.Hero.GetStringColumn(HeroTDBID, FieldHero.FIELD.NAME_ID, true);
            _HeroLevelText.text = GetHeroClassColor(HeroTDBID) + Localization.Get(ClientTableDataBaseDefine.Hero.GetStringColumn(HeroTDBID, FieldHero.FIELD.TITLE_STRING, true)) + "[-]";
            _HeroAttackPowerText.text = AttackPoint.ToString();
            _HeroMoveRangeText.text = MovePoint.ToString();
            _HeroInRangeText.text = RangePoint.ToString();
        }

        // Each skill slot opens its simple popup at the matching description guide, and the index
        // i is also the skill index passed to DisplayClientDataOnly.
        for (int i = 0; i < 4; ++i)
        {
            _MySkillSlot[i].SetClickType(HeroSkillSlot.ClickType.OpenSimplePopup, SkillDescPosGuide[i].transform);
            _MySkillSlot[i].DisplayClientDataOnly(HeroTDBID, i, false, false);
        }
        ISingletonDontDestroy<Main>.Instance.HideWait();
    }

    //  : 팝업창을 닫기 위한 버튼함수
    public void OnClick_CloseButton()
    {
        this.gameObject.SetActive(false);
    }


    protected override void OnEnable()
    {
        base.OnEnable();


    }

    protected override void OnDisable()
    {

        base.OnDisable();
    }


    public override void RefreshAll()
    {
        base.RefreshAll();
        this.gameObject.SetActive(false);
    }


    string GetHeroClassColor(int HeroTDBID)
    {
        return "";
    }
}
