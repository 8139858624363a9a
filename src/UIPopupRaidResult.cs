/*
 * Fills a raid result popup for two rows, the master slot and the member slot, from RaidManager
 * data and server reward values. SetRaidRewardUI resets both rows to a "left the party" state and
 * clears the stored item IDs and onReward flags. SetRewardItem and SetAdvCoin then mark a row as
 * rewarded and fill its amounts. The OnShow coroutine reads those flags and IDs, so it must run
 * after the reward setters to reveal the right rows. It turns the reward cards, then shows the
 * rank groups one after another, and finally the battle menu buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 레이드 결과창 UI 처리 컴포넌트
/// </summary>
public class UIPopupRaidResult : MonoBehaviour
{
	/// <summary>
	/// References for one user's row. onReward is the flag OnShow checks to decide whether to
	/// animate this row.
	/// </summary>
	[System.Serializable]
	public struct UserRewardData
	{
		public bool onReward;
		public Text userLV;
		public Text userAccountName;
		public Text userGuildName;
		public BattleRewardItemIcon rewardItem;
		public Text adventureRewardMoney;
		public RewardCard rewardCard;
		public GameObject rankGroup;
		public Image rankImg;
		public UIGaugeAnimation rankExpGauge;
		public Text rankExpValue;

		public Text missingUser;
	}

	public Sprite[] licenseRankSprite;

	public UserRewardData masterReward;
	public UserRewardData memberReward;

	/// <summary>
	/// Set by SetRewardItem and reset to 0 by SetRaidRewardUI; OnShow only tests them for being
	/// above zero to choose the icon callback.
	/// </summary>
	int masterRewardItemID;
	int memberRewardItemID;

	/// <summary>
	/// 레이드 결과창 UI 보상 리셋
	/// </summary>
	public void SetRaidRewardUI()
	{
		// 유저 정보

		// 파티장
		masterReward.userAccountName.text = RaidManager.MasterName;
		masterReward.userLV.text = RaidManager.MasterLevel.ToString();
		masterReward.userGuildName.text = RaidManager.MasterGuild;

		// 보상
		masterReward.rewardCard.Reset();
		// Every row starts hidden with the missing-user text shown; only SetRewardItem hides that
		// text again, so a row that gets no reward keeps the message.
		masterReward.rankGroup.SetActive(false);
		masterReward.missingUser.gameObject.SetActive(true);
		masterReward.missingUser.text = "파티를 떠난 유저입니다.";
		masterReward.onReward = false;

		// 지원유저
		memberReward.userAccountName.text = RaidManager.MemberName;
		memberReward.userLV.text = RaidManager.MemberLevel.ToString();
		memberReward.userGuildName.text = RaidManager.MemberGuild;

		// 보상
		memberReward.rewardCard.Reset();
		memberReward.rankGroup.SetActive(false);
		memberReward.missingUser.gameObject.SetActive(true);
		memberReward.missingUser.text = "파티를 떠난 유저입니다.";
		memberReward.onReward = false;

		// 아이템
		masterRewardItemID = 0;
		memberRewardItemID = 0;
	}

	/// <summary>
	/// Only MASTER and MEMBER1 are handled; any other flag changes nothing. Setting onReward here
	/// is what lets OnShow rotate this row's card.
	/// </summary>
	public void SetRewardItem( TeamMember.FLAG _member, uint _rewardItemID, uint _rewardItemCount )
	{
		if ( _member == TeamMember.FLAG.MASTER )
		{
			// 파티장
			masterReward.onReward = true;
			masterReward.missingUser.gameObject.SetActive(false);
			masterRewardItemID = (int)_rewardItemID;
			masterReward.rewardItem.SetItemCount( _rewardItemCount.ToString() );
		}
		else
		if ( _member == TeamMember.FLAG.MEMBER1 )
		{
			// 지원 유저
			memberReward.onReward = true;
			memberReward.missingUser.gameObject.SetActive(false);
			memberRewardItemID = (int)_rewardItemID;
			memberReward.rewardItem.SetItemCount( _rewardItemCount.ToString() );
		}
	}

	/// <summary>
	/// Writes the raid point amount as plain text, using the same flag rule as SetRewardItem.
	/// </summary>
	public void SetAdvCoin( TeamMember.FLAG _member, uint _rewardRaidPoint )
	{
		if ( _member == TeamMember.FLAG.MASTER )	masterReward.adventureRewardMoney.text = _rewardRaidPoint.ToString();else
		if ( _member == TeamMember.FLAG.MEMBER1 )	memberReward.adventureRewardMoney.text = _rewardRaidPoint.ToString();
	}

	/// <summary>
	/// Passed as BattleUI.callbackItemIconImageFunc. It casts the loaded object to Texture2D and
	/// builds a sprite covering the whole texture with a centred pivot. It returns true whether or
	/// not the item icon exists.
	/// </summary>
	private bool GetLeaderItemIconImage( UnityEngine.Object obj , int abName)
	{
		if ( masterReward.rewardItem )
		{
			Texture2D tex = (Texture2D)obj;
			masterReward.rewardItem.SetItemSprite( Sprite.Create( (Texture2D)obj , new Rect( 0 , 0 , tex.width , tex.height ) , new Vector2(0.5f,0.5f) ) );
		}

		return true;
	}
	private bool GetMemberItemIconImage( UnityEngine.Object obj , int abName)
	{
		if ( memberReward.rewardItem )
		{
			Texture2D tex = (Texture2D)obj;
			memberReward.rewardItem.SetItemSprite( Sprite.Create( (Texture2D)obj , new Rect( 0 , 0 , tex.width , tex.height ) , new Vector2(0.5f,0.5f) ) );
		}

		return true;
	}

	public void SetUserRank( TeamMember.FLAG _member, sbyte _rank, uint _rankExp )
	{
		return;
	}

	/// <summary>
	/// Activates the popup, then runs the reveal sequence with delays measured from this call.
	/// </summary>
	public System.Collections.IEnumerator OnShow()
	{
		this.gameObject.SetActive(true);

		if ( masterRewardItemID > 0 )	BattleUI.callbackItemIconImageFunc = GetLeaderItemIconImage;
		// Only one callback can be stored, so when both rows have an item ID the member callback
		// replaces the leader's.
		if ( memberRewardItemID > 0 )	BattleUI.callbackItemIconImageFunc = GetMemberItemIconImage;

		// Delay trace: if both rows are rewarded, the master card starts at 2 and the member card
		// at 3, and the wait is 3. If only the member row is rewarded, its card starts at 2 and
		// the wait is 2.
		float _rewardCardDelay = 2;

		if ( masterReward.onReward )
		{
			StartCoroutine( masterReward.rewardCard.StartRotate( _rewardCardDelay ) );
			_rewardCardDelay += 1;
		}

		if ( memberReward.onReward )
		{
			StartCoroutine( memberReward.rewardCard.StartRotate( _rewardCardDelay ) );
		}

		yield return new WaitForSeconds(_rewardCardDelay);

		// After the cards, the master rank group appears at once and the member's one second
		// later, both with gauges starting from 0.
		if ( masterReward.onReward )
		{
			masterReward.rankGroup.SetActive(true);

			masterReward.rankExpGauge.startAnimation = true;
			masterReward.rankExpGauge.SetGauge(0);

		}

		if ( memberReward.onReward )
		{
			yield return new WaitForSeconds(1);

			memberReward.rankGroup.SetActive(true);

			memberReward.rankExpGauge.startAnimation = true;
			memberReward.rankExpGauge.SetGauge(0);
		}

		yield return new WaitForSeconds(1);

		// Null check because the battle UI singleton may not exist when this popup runs.
		if ( BattleUI.Instance )
			BattleUI.Instance.menuButtonsGroup.gameObject.SetActive(true);
	}

	public int FindLicenseStartValue( int _licenseType )
	{
		int iLicenseStartValue = 0;
		
		return iLicenseStartValue;
	}
}
