using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 보상 아이템 아이콘1
/// </summary>
public class BattleRewardItemIcon : MonoBehaviour
{
	public Image sprite;		// 아이템 이미지
	public Text itemName;	// 아이템 이름
	public Text count;		// 아이템 카운트
	public Image border;	// 테두리
	public Image rank;		// 랭크

	public int itemID	{get;set;}
	
	/// <summary>
	/// 아이템 이미지 설정
	/// </summary>
	/// <param name="_iconSprite"></param>
	public void SetItemSprite(Sprite _iconSprite)
	{
		if(sprite != null)
		{
			// Setting the sprite is what makes the whole icon visible.
			this.gameObject.SetActive(true);
			sprite.sprite = _iconSprite;
		}
	}
	
	/// <summary>
	/// 아이템 이름 설정
	/// </summary>
	/// <param name="_name"></param>
	public void SetItemName(string _name)
	{
		if(itemName != null)
		{
			// The name text is set but kept hidden.
			itemName.gameObject.SetActive(false);
			itemName.text = _name;
		}
	}
	
	/// <summary>
	/// 아이템 카운트만 남는 경우 사용.
	/// </summary>
	/// <param name="_count"></param>
	public void SetItemCount(string _count)
	{
		if(count != null)
		{
			// Hidden like the name. A count of "3" becomes "X 3".
			count.gameObject.SetActive(false);
			count.text = string.Format("X {0}",_count);
		}
	}
		
	/// <summary>
	/// 테두리 이미지 표시를 설정합니다.
	/// </summary>
	/// <param name="enable"></param>
	public void OnBorderImage(bool enable)
	{
		if(border)
		{
			border.gameObject.SetActive(enable);
		}
	}
	
	/// <summary>
	/// 아이템 랭크에 따른 테두리 색상을 설정합니다.
	/// </summary>
	/// <param name="_color"></param>
	public void SetItemRankColor(Color _color)
	{
		if(border)
		{
			border.color = _color;
		}
	}

	public void SetItemRank()
	{	
	}

	/// <summary>
	/// No-op in the base class.
	/// </summary>
	public virtual void DisplayAccountSkillInfo(uint _exp)
	{
	}

	public virtual void SetAccountSkillExp(uint _exp)
	{
	}

	public virtual void SetAccountSkillNeedCount(int _get, int _need)
	{
	}
}
