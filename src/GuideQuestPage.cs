using System;
using UnityEngine;
using ClientEnum;
using ClientNetwork;

/// <summary>
/// 가이드 퀘스트 전체 오브젝트 일괄처리 Script
/// </summary>
public class GuideQuestPage : MonoBehaviour 
{
	#region Static 총 퀘스트 달성 보상 지급 리스트
	/// <summary>
	/// 전설의 가이드퀘스트 초기화를 5번한 GuideQuest
	/// </summary>
	public const string Veteran_Complete = "msg_guidequest_complete_01";
	/// <summary>
	/// 전설의 가이드퀘스트 초기화를 9번한 GuideQuest
	/// </summary>
	public const string Expert_Complete = "msg_guidequest_complete_02";
	/// <summary>
	/// 전설의 가이드퀘스트 달인
	/// </summary>
	public const string Master_Complete = "msg_guidequest_complete_03";	//(축하합니다)용사님 엄청난 대업을 달성하셨군요!

#endregion

	/// <summary>
	/// 가이드 퀘스트 보상을 수령했습니다. 게임을 재접속하세요(인터페이스 변경)
	/// </summary>
	private const string GuideQuestComplete = "msg_guidequest_receivereward";
	private const string GuidePopupOKButtonText = "Close2";                 //오른쪽 팝업(버튼원)
	private const string GuidePopupMailMoveButtonText = "move";
	/// <summary>
	/// Set only by InitPage; stays null until that has run once.
	/// </summary>
	private static GuideQuestPage _instance = null;
	private static GameObject _this;
	public static GuideQuestPage Instance
	{
		get
		{
			return GuideQuestPage._instance;
		}
	}
	public static GameObject InstanceObject
	{
		get
		{
			return GuideQuestPage._this;
		}
	}
	//최초 인스턴스 설정과 onLoad로 들어갈 Script임
	public void InitPage()
	{
		_instance = GetComponent<GuideQuestPage>();
		_this = gameObject;
		OnClosePage();
	}
	public void RefreshAll()
	{
		Debug.Log("게임에 재접속에 성공함. 퀘스트 정보를 갱신해야한다");
	}
	/// <summary>
	/// Every time the page is shown it switches to the current-mission tab and refreshes the reward
	/// label.
	/// </summary>
	void OnEnable()
	{
		OnOpenNowMissionTab(); //활성화 되었을때 항상 Page 를 진행중인 미션으로 활성화한다.
		SetRewardPos(54, NGUITools.RandomRange(1,999999));
	}
	public void PageCloseOpenPage()
	{
	}


	/// <summary>
	/// 페이지 자체를 닫아주기만한다.
	/// </summary>
	public void OnClosePage()
	{
		gameObject.SetActive(false);
	}

	public void OnOpenNowMissionTab()
	{
		// If the tab is already selected, only the toggles are reset; the boards are not rebuilt.
		if (_MyTab == TabType.NowMissionTab)
		{
			ToggleButton(true, false);
		}
		else
		{
			_MyTab = TabType.NowMissionTab;
			ToggleButton(true, false);
			Tab01.SetActive(true);
			Tab02.SetActive(false);
			SetNowQuestBoard();
		}
	}

	public void OnOpenProgressMissionTab()
	{
		if (_MyTab == TabType.ProgressMissionTab)
		{
			ToggleButton(false, true);
		}
		else
		{
			_MyTab = TabType.ProgressMissionTab;
			ToggleButton(false, true);
			Tab01.SetActive(false);
			Tab02.SetActive(true);
			SetProgressQuestBoard();
		}
	}
	private enum TabType
	{
		NowMissionTab = 1, //진행중인 미션
		ProgressMissionTab = 2, //달성 과제
		NoSelectedTab = 3,
	}

	public UIToggle TabButton1;
	public UIToggle TabButton2;
	/// <summary>
	/// 현재 진행중인 미션
	/// </summary>
	public GameObject Tab01;
	/// <summary>
	/// 가이드 퀘스트 달성 과제
	/// </summary>
	public GameObject Tab02;
	/// <summary>
	/// 보상 텍스트 (ex. 남은 보상 개수)
	/// </summary>
	public UILabel RewardText;
	/// <summary>
	/// 보상 아이템 이미지 (Material)
	/// </summary>
	public UITexture RewardItemTexture;

	/// <summary>
	/// 총 2000회 진행 가이드 퀘스트
	/// </summary>
	[SerializeField]
	private int NowQuestPos;
	[SerializeField]
	private TabType _MyTab = TabType.NoSelectedTab; //초기화는 아무것도 선택 안된 상태로 보내줌
	/// <summary>
	/// 현재 진행중인 미션 개체 몇번인지 나타내는 UILabel
	/// </summary>
	public UILabel QuestInformationText;
	/// <summary>
	/// 현재 진행중인 미션 몇퍼센트인지 나타내는 UILabel
	/// ex. 현재 71% 진행중
	/// </summary>
	public UILabel QuestCountText;
	/// <summary>
	/// 현재 진행한 달성과제의 숫자 나타낸
	/// ex 현재 진행하는 과제 2100 / 23 남음
	/// </summary>
	public UILabel ProgressCountText;
	/// <summary>
	/// 월래 진행중으로 나왔으나 안함. 그냥 달성한 가이드 퀘스트의 정보를 표시하는 곳
	/// </summary>
	public UILabel GuideQuest_Explanation;

	/// <summary>
	/// 보상 리스트 이미지
	/// </summary>
	public UITexture RewardListImage;

	/// <summary>
	/// 가이드 퀘스트 단계별 진행사항 Sprite ex<빨간색 3개>-<Veteran>
	/// </summary>
	public GameObject ProgressStateBox;
	public GameObject[] RewardImagePos = new GameObject[3]; //가이드퀘스트 보상 이미지 위치
	/// <summary>
	/// 달성 보상 받기를 누르는 버튼
	/// </summary>
	public GameObject CompleteButton;

	public GameObject GuideButton;
	//보상 리스트 Image 타입
	private enum RewardType
	{
		Veteran = 1,	//베테런
		Expert = 2,		//전문가
		Master = 3		//달인
	}

	/// <summary>
	/// Leaves the reward text unchanged when the item ID fails the equipment table check.
	/// </summary>
	private void SetRewardPos(int ItemTDBID, int RewardItemCount)
	{
		if (!ClientTableDataBaseDefine.Equipment.Check(ItemTDBID))
		{
			Debug.LogError("아이템 TDBID가 맞지 않음 (GuideQuestPage.cs / SetRewardPos / Item_ID: )" + ItemTDBID.ToString());
			return;
		}
		// The N format adds group separators, so 12345 shows as "x12,345".
		RewardText.text = "x" + string.Format("{0:N00}", RewardItemCount);
	}
	private void SetNowQuestBoard()
	{
		QuestInformationText.text = "진행중인 임무설명";
		ProgressCountText.text = NowQuestPos.ToString() + ClientGameDefine.NumberDivisionCharacter + "00";
		QuestCountText.text = "99/99";
		SetRewardPos(NGUITools.RandomRange(1, 8), NGUITools.RandomRange(1, 100000));
	}
	private void SetProgressQuestBoard()
	{
		GuideQuest_Explanation.text = "가이드 퀘스트는 초급 / 중급 / 마스터의 단계로 구성되어 있고 " +
							"다음 단계를 달성할 때마다 추가 보상을 얻을 수 있습니다.\n\n" +
							"마스터 단계 추가 보상에는\n6성 장비소환권x2\n6성 보석 소환권\n을 획득할 수 있습니다."; 
	}

	

	/// <summary>
	/// Each case moves the reward list image to the marker with the matching index; RewardImagePos
	/// needs at least three entries.
	/// </summary>
	private void SetRewardImage(RewardType MyType)
	{
		switch (MyType)
		{
				
			case RewardType.Veteran: //초급
				StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutineTexture("ui/store/reward_image_01.abd", 
				"Reward_Image_01", RewardItemTexture, null));

				RewardListImage.transform.localPosition = RewardImagePos[0].transform.localPosition;
				break;
			case RewardType.Expert: //중
				StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutineTexture("ui/store/reward_image_01.abd",
				"Reward_Image_01", RewardItemTexture, null));

				RewardListImage.transform.localPosition = RewardImagePos[1].transform.localPosition;
				break;
			case RewardType.Master: //고
				StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutineTexture("ui/store/reward_image_01.abd",
				"Reward_Image_01", RewardItemTexture, null));

				RewardListImage.transform.localPosition = RewardImagePos[2].transform.localPosition;
				break;
		}
		// Shows the list image after any case, including a type outside the switch.
		RewardListImage.gameObject.SetActive(true);
	}
	public void Veteran_Reward_Click()
	{
		SetRewardImage(RewardType.Veteran);
	}
	public void Expert_Reward_Click()
	{
		SetRewardImage(RewardType.Expert);
	}
	public void Master_Reward_Click()
	{
		SetRewardImage(RewardType.Master);
	}
	public void	 Move_Page()
	{
		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton,	Localization.Get("이동 기능"),
			Localization.Get("이동하고 싶으면 10 가넷만 내세요"),		null,	"내..낼게요..",	null,	"못내겠는데?", ClientGameDefine.IconType.None);
	}

	
	/// <summary>
	/// Sets both toggles together so exactly one tab appears selected.
	/// </summary>
	void ToggleButton(bool Value1, bool Value2)
	{
		TabButton1.@value = Value1;
		TabButton2.@value = Value2;
	}

	public void OnClick_CompleteReward()
	{
		Debug.Log("달성 보상 받기를 누르셨네요");
	}

	public void OnClick_NowQuestComplete()
	{
		//미션완료 보상받기버튼을 누름
		Debug.Log("현재 진행중인 가이드 퀘스트를 달성하여 보상받기 버튼");
	}

	public void RecvGuideQuestInformation(PacketRecv packet)
	{
		if (packet == null)
		{
		}
	}
	public void RecvGuideQuestCompleteReward(PacketRecv packet)
	{

	}
}
