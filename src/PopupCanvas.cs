using UnityEngine;
using UnityEngine.UI;

public class PopupCanvas : MonoBehaviour
{
	// PopupCanvas의 스크립트를 사용할 때 OnEnable 등에 Subscribe 코들를 넣으면 캔버스가 꺼지고 다시 열릴 때 이벤트가 두번 이상 중복으로 발생할 수 있습니다.

	public GameObject blackScreenCanvas;

	/// <summary>
	/// Showing with the backdrop off leaves the backdrop as it was; hiding always hides it.
	/// </summary>
	public void Show(bool _show, bool _onBlackScreen = true)
	{
		gameObject.SetActive(_show);		
		if (blackScreenCanvas)
        {
            if (_show)
            {
                if (_onBlackScreen)
                {
                    blackScreenCanvas.SetActive(_show);
                }
            }
            else
            {
                blackScreenCanvas.SetActive(_show);
            }
        }
    }
}
