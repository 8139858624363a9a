/*
 * Plain data for one ranking entry: user, leader hero, nickname, guild and score.
 */
using UnityEngine;
public class RankingInfo
{

	public long userID;
	public long leaderHeroID;
	public string userNickname;
	public string	userGuildName ;
	public int score;	



}
