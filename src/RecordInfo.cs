using UnityEngine;

/// <summary>
/// One match result: whether it was a win, the score and its change, and the opponent's key, name
/// and score.
/// </summary>
public class RecordInfo
{
	//byIsWin byte 승리여부
	public byte isWin;
	public int myScore;
	//stDeltaScoreInfo	short 내 점수 증감
	public  short deltaScore;

	public long opponentID; 	// 상대방 유저 Key
	public string	opponentNickname;	// 닉네임
	public int opponentScore;	// 상대방 유저 점수
}
