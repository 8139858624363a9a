/*
 * A help popup with two tabs. The main tab lists the help categories that exist in the help table,
 * and each category button opens the description tab. The description tab builds left buttons from
 * paired key and text lists, selects the first one and shows its text. The static Instance is set
 * in Awake or through Yeah, and button controllers reach the manager through it. Every OnEnable
 * rebuilds the main tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class HelpPopupManager : LobbyPopup {

    public UILabel TopText;

    public GameObject MainTab; //메인 Tab (도움말 목록)

    public GameObject DescTab; //해당되는 Desc페이지를 보여줌

    public GameObject MT_ButtonItem;
    public GameObject DT_LeftButtonItem; //Desc페이지의 Left Item

    public UIGrid MainGrid;
    public UIGrid ButtonsGrid;
    private List<GameObject> LeftButtonList = new List<GameObject>();
    public UILabel DetailHelpDescriptionText;

    public UIScrollView DescTextScrollView; //우측 도움말 설명 스크롤

    public UISprite TabIcon;
    public UILabel TabLabel;

    public UIScrollView ButtonScrollView;
    public UISlider ButtonSlider;
    
    public UISprite LeftTabImage;



    private static HelpPopupManager _Instance;
    public static HelpPopupManager Instance
    {
        get
        {
            return _Instance;
        }
    }

    void Awake()
    {
        _Instance = this;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        InitPage();
    }

    private void InitPage ()
    {
        // With smooth animation off, Reposition places grid children at once instead of tweening
        // them.
        MainGrid.animateSmoothly = false;
        ButtonsGrid.animateSmoothly = false;
        
        InitMainTab();
    }

    private void InitMainTab ()
    {
        DescTab.SetActive(false);
        MainTab.SetActive(true);

        MainGrid.Clear();

        List<TypeHELP.HELP> ValidHelpTypeList = new List<TypeHELP.HELP>();
        ClientTableDataBaseDefine.Help.GetTypeList(ref ValidHelpTypeList);

        // Only enum values 1 to 11 are checked against the table, and buttons are added in enum
        // order.
        for (int i = 1; i < 12; i++)
        {
            if (GetisValidType(ref ValidHelpTypeList, (TypeHELP.HELP)i))
            {
                // The enum name is used as the localization key for the button label.
                string EnumToString = "" + (TypeHELP.HELP)i;
                GameObject MyList = ClientGameDefine.CreateDynamicObject(MT_ButtonItem, MainGrid.transform);
                MyList.GetComponent<HelpMainButtonController>().InitButtonInfo(Localization.Get(EnumToString), ClientTableDataBaseDefine.Help.GetSpriteName((TypeHELP.HELP)i), (TypeHELP.HELP)i);
            }
         }
         
        MainGrid.Reposition();
    }
        public void Yeah()
    {
        _Instance = this;
    }
    public void InitDescTab (TypeHELP.HELP GetHelpType) //(도움말 설명 내필로) (왼쪽에 버튼) (오른쪽에 뿌림)
    {
        gameObject.SetActive(true);
        DescTab.SetActive(true);
        MainTab.SetActive(false);

        ButtonsGrid.Clear();
        LeftButtonList.Clear();
        
        List<string> KeyList = new List<string>();
        List<string> MyValueList = new List<string>();
        // KeyList holds button names and MyValueList holds their texts, paired by index.
        ClientTableDataBaseDefine.Help.GetTypeCount(GetHelpType,
            ref KeyList, ref MyValueList);
        int MyCount = MyValueList.Count;

        for (int i = 0; i < MyCount; i++)
        {
            LeftButtonList.Add(ClientGameDefine.CreateDynamicObject(DT_LeftButtonItem, ButtonsGrid.transform));
            LeftButtonList[i].GetComponent<HelpLeftButtonController>().InitButton(KeyList[i], MyValueList[i]);
        }
        ButtonsGrid.Reposition();
        // Requires at least one entry; with none, indexing [0] throws ArgumentOutOfRangeException.
        SetRightCard(MyValueList[0]);
        // SetRightCard has just deselected every button, so the first one is selected afterwards.
        LeftButtonList[0].GetComponent<HelpLeftButtonController>().SetButtonState(true);
        TabIcon.spriteName = ClientTableDataBaseDefine.Help.GetSpriteName(GetHelpType);
        // The enum name again serves as the localization key for the tab title.
        TabLabel.text = Localization.Get(""+GetHelpType);
        
        ButtonScrollView.ResetPosition();
        
        //스크롤 리셋해주어야한다가 아니라 메모리에서 어짜피 해제해버려서 생성되니까 괜찮을 듯?  
        ButtonSlider.@value = 0.01f;

        LeftTabImage.MakePixelPerfect();
    }
    private bool GetisValidType(ref List<TypeHELP.HELP> GetList, TypeHELP.HELP TargetType)
    {
        // The search covers every element of the list.
        for (int i = 0; i < GetList.Count; i++)
        {
            if (GetList[i] == TargetType)
            {
                return true;
            }
        }
        return false;
    }

    public void SetRightCard (string GetLocalKeyValue)
    {
        for (int i = 0; i < LeftButtonList.Count; i++)
        {
            LeftButtonList[i].GetComponent<HelpLeftButtonController>().SetButtonState(false);
        }
        // The stored value goes on the label as it is, without a Localization lookup.
        DetailHelpDescriptionText.text = GetLocalKeyValue;
        DescTextScrollView.ResetPosition();
    }

	/// 설정된 Enum이 MainHelp에서 받아온 Enum
    public void OpenHelpPage(TypeHELP.HELP GetHelpType)
    {
        gameObject.SetActive(true);
        MainTab.SetActive(false);
        DescTab.SetActive(true);
        // InitDescTab sets the same active states again, so the result does not depend on the two
        // lines before.
        InitDescTab(GetHelpType);
    }
    public void OnTouch_CloseHelpPage()
    {
        gameObject.SetActive(false);
    }
    public void OnTouch_GoBackHelpMainPage()
    {
        InitMainTab();
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    public override void OnOpen()
    {
        base.OnOpen();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void RefreshAll()
    {
        base.RefreshAll();
        // After the base refresh, the popup is hidden.
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }
}
