using UnityEngine;

/// <summary>
/// 축하 토드 팝업 Page
/// </summary>
public class GuideQuestCompletePopupManager : MonoBehaviour 
{
	#region 초기값 설정
	/// <summary>
	/// 전설의 가이드퀘스트 초기화를 5번한 GuideQuest
	/// </summary>
	private const string Congratulation_Veteran = "guidequest_congratulation_01";
	/// <summary>
	/// 전설의 가이드퀘스트 초기화를 9번한 GuideQuest
	/// </summary>
	private const string Congratulation_Expert = "guidequest_congratulation_02";
	/// <summary>
	/// 전설의 가이드퀘스트 달인
	/// </summary>
	private const string Congratulation_Master = "guidequest_congratulation_03";


	#endregion
	public TweenScale MyScale;
	public UILabel MyLabel;
	/// <summary>
	/// Replays the scale tween from its start each time the popup is shown, then refills the label.
	/// </summary>
	public void OnEnable()
	{
		MyScale.ResetToBeginning();
		MyScale.PlayForward();
		InitPage();
	}
	public void InitPage()
	{
		MyLabel.text = "축하드려요 용사님!\n 퀘스트를 달성 하셨군요\n이제 상점 가서 캐시좀 지르세요\n이건 임시 텍스트에요";
	}
	/// <summary>
	/// Opens the given page first, then closes this popup through the same path as the OK button.
	/// </summary>
	public void OnClick_MoveMailPage(GameObject openPage) //버튼을 누를때 openPage에 MailBox오브젝트가
	{
		openPage.SetActive(true);                           //활성화된다.

		OnClick_OKButton();


	}

	/// <summary>
	/// Rewinds the tween before hiding so the next OnEnable starts from the beginning scale.
	/// </summary>
	public void OnClick_OKButton()
	{
		MyScale.ResetToBeginning();
		gameObject.SetActive(false);
	}
}
