using UnityEngine;
using System.Text;
using UnityEngine.UI;

public class BattleLimitTurnPanel : MonoBehaviour
{
	public UnityEngine.UI.Text totalLimitTurnValue;
	public UnityEngine.UI.Text turnCountValue;
	
	/// <summary>
	/// 총 제한 턴 수를 설정합니다.
	/// </summary>
	/// <param name="_totalTurn"></param>
	public void SetTotalLimitTurnValue(int _totalTurn)
	{
		if(totalLimitTurnValue)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0}",_totalTurn);
			totalLimitTurnValue.text = sb.ToString();
		}
	}

	/// <summary>
	/// 제한 턴 수를 설정합니다.
	/// </summary>
	/// <param name="_currentTurnCount"></param>
	/// <param name="_maxTurnCount"></param>
	public void SetTurnCountValue(int _currentTurnCount, int _maxTurnCount)
	{
		if(turnCountValue)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0}/{1}", _currentTurnCount, _maxTurnCount);
			turnCountValue.text = sb.ToString();
		}
	}
}
