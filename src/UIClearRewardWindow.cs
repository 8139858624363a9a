/*
 * Builds and animates the reward cards shown after a stage clear. Callers queue server reward
 * entries with AddNetworkRewardItem, then CreateCards starts one coroutine per entry. Each
 * coroutine instantiates a face-down card and fills its image, name, count and attributes from the
 * game tables. RotateCards then flips the cards with staggered delays, and SortCards spreads them
 * sideways with tweens chosen by card count.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;
using System.Text;

public class UIClearRewardWindow : MonoBehaviour
{
	public GameObject	rewardCardPrefab;

	public Transform	rewardCardParent;

	public Text			firstRewardText;

	/// <summary>
	/// Cards in creation order; SetRewardItemSprite and the sort tweens address cards by this
	/// index.
	/// </summary>
	private List<RewardCard> rewardCards = new List<RewardCard> ();  
	public List<NetworkRewardItemInfo> networkRewardItemInfoList = new List<NetworkRewardItemInfo>();


    // Sorting type with card count
    public enum SortTypeCard
    {
        /// <summary>
        /// Values equal the card count, because SortCards casts rewardCards.Count directly: None is
        /// 0 and FourCards is 4.
        /// </summary>
        None,
        OneCard,
        TwoCards,
        ThreeCards,
        FourCards
    }
	
	void Awake()
	{
		rewardCards.Clear ();
	}

	public void ShowFirstReward(byte _count)
	{
		if(firstRewardText)
		{
			if(_count > 0)
			{
				firstRewardText.gameObject.SetActive(true);
				
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("X {0}", _count);
				
				firstRewardText.text = sb.ToString();
			}
			else
			{
				firstRewardText.gameObject.SetActive(false);
			}
		}
	}
	public void AddNetworkRewardItem(NetworkRewardItemInfo _item)
	{
		networkRewardItemInfoList.Add(_item);
	}

	public void CreateCards()
	{
        int itemCount = networkRewardItemInfoList.Count;
        for (int i = 0; i < itemCount; ++i)
        {
            // Each coroutine runs up to its first yield inside StartCoroutine, so its card is
            // added to rewardCards before the next one starts. With an empty list, that makes each
            // card's index equal _idx.
            StartCoroutine(CreateCard(i));
        }
    }

    IEnumerator CreateCard(int _idx)
    {
        GameObject card = SafeInstantiater.Instance.SafeInstantiate(rewardCardPrefab, SafeInstantiater.InstantiateType.None) as GameObject;
        if (card)
        {
            card.transform.SetParent(rewardCardParent);

            card.transform.localPosition = Vector3.zero;
            card.transform.localScale = Vector3.one;

            card.name = "card" + rewardCards.Count;

            RewardCard rewardCard = card.GetComponent<RewardCard>();
            rewardCard.ChangeCardFace(RewardCard.CardFace.Back);

            rewardCards.Add(rewardCard);

            // Registers SetRewardItemSprite as BattleUI's static image callback while this card's
            // image loads; it is cleared again once the card is filled.
            BattleUI.callbackItemIconImageFunc = SetRewardItemSprite;

            ushort rewardIndex = networkRewardItemInfoList[_idx].wRewardIndex;
            // A positive reward index reads name and icon data from the hero, equipment or
            // material table by reward type. Other types, and index 0, use goods images and names
            // derived from the reward type alone.
            if (rewardIndex > 0)
            {

                string itemName = string.Empty;
                TypeREWARDTYPE.REWARD_TYPE item_type = networkRewardItemInfoList[_idx].byRewardType;
                if (item_type == TypeREWARDTYPE.REWARD_TYPE.kHero)
                {
                
                    yield return StartCoroutine(BattleUI.LoadRewardHeroImage(rewardIndex, _idx));

                    itemName = ClientTableDataBaseDefine.Hero.GetStringColumn(rewardIndex, FieldHero.FIELD.HeroName, true);
                    rewardCard.rewardItemIcon.SetUnitAttribute(ClientTableDataBaseDefine.Hero.GetintColumn(rewardIndex, FieldHero.FIELD.BasicAttribute));
                    rewardCard.rewardItemIcon.SetStarRank(ClientTableDataBaseDefine.Hero.GetintColumn(rewardIndex, FieldHero.FIELD.BasicRank));
                }
                else if (item_type == TypeREWARDTYPE.REWARD_TYPE.kEquipment)
                {
                    yield return StartCoroutine(BattleUI.LoadRewardEquipmentImage(rewardIndex, _idx));
					itemName = ClientTableDataBaseDefine.Equipment.GetStringColumn(rewardIndex, FieldEquipment.FIELD.Name, true);
					rewardCard.rewardItemIcon.SetEquipmentAttribute(ClientTableDataBaseDefine.Equipment.GetintColumn(rewardIndex, FieldEquipment.FIELD.EquipAttribute));
					rewardCard.rewardItemIcon.SetStarRank(ClientTableDataBaseDefine.Equipment.GetintColumn(rewardIndex, FieldEquipment.FIELD.BasicRank));
                }
                else if (item_type == TypeREWARDTYPE.REWARD_TYPE.kMaterial)
                {
                    yield return StartCoroutine(BattleUI.LoadRewardMaterialImage(rewardIndex, _idx));
					itemName = ClientTableDataBaseDefine.Material.GetStringColumn(rewardIndex, FieldMaterial.FIELD.Name, true);
                }
                else
                {
                    yield return StartCoroutine(BattleUI.LoadRewardGoodsImage(networkRewardItemInfoList[_idx].byRewardType, _idx));

                    itemName = ClientGameDefine.GetRewardItemName(networkRewardItemInfoList[_idx].byRewardType, 0);

                }
                rewardCard.rewardItemIcon.SetItemName(itemName);
                rewardCard.rewardItemIcon.SetItemCount(networkRewardItemInfoList[_idx].nRewardCount.ToString());
                rewardCard.rewardItemIcon.SetIsBoxBonus(networkRewardItemInfoList[_idx].bTresureBoxBonus);
            }
			else
			{
                // Index 0 entries get only the goods image, name and count, without the treasure
                // box bonus flag.
                yield return StartCoroutine(BattleUI.LoadRewardGoodsImage(networkRewardItemInfoList[_idx].byRewardType, _idx));

				rewardCard.rewardItemIcon.SetItemName(ClientGameDefine.GetRewardItemName(networkRewardItemInfoList[_idx].byRewardType, 0));
                rewardCard.rewardItemIcon.SetItemCount(networkRewardItemInfoList[_idx].nRewardCount.ToString());
			}

			BattleUI.callbackItemIconImageFunc = null;

        }
    }

    /// <summary>
    /// Casts the loaded object to Texture2D and wraps it in a sprite covering the whole texture
    /// with a centered pivot. The sprite goes on the card at _idx, and the method returns true.
    /// </summary>
    public bool SetRewardItemSprite(UnityEngine.Object obj, int _idx)
    {
        Texture2D texture = (Texture2D)obj;
        Sprite tempSprite = Sprite.Create((Texture2D)obj, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        rewardCards[_idx].rewardItemIcon.SetItemSprite(tempSprite);

        return true;
    }

	/// <summary>
	/// Starts each card's flip 0.3 s after the previous one and returns the last card's delay, e.g.
	/// 0.9 for four cards and 0 for one or none.
	/// </summary>
	public float RotateCards()
	{
		float result = 0.0f;

		for(int i = 0; i < rewardCards.Count; ++i)
		{
            StartCoroutine(rewardCards[i].StartRotate(0.3f * i));

			result = 0.3f * i;
		}

		return result ;
	}

	public IEnumerator SortCards()
	{
		int cardCount = rewardCards.Count;
		// Counts of 0 or above 4 match no case below, so those cards are not moved.
		SortTypeCard sortType = (SortTypeCard)cardCount;

		switch (sortType)
		{

		case SortTypeCard.OneCard:
			break;

		// Two cards move 150 left and right, the second 0.3 s later and moved first in sibling
		// order so it draws beneath the first.
		case SortTypeCard.TwoCards:
			for(int i = 0;i < cardCount; ++i)
			{
				TweenPosition tp = rewardCards[i].GetComponent<TweenPosition>();
				if(tp)
				{
					tp.duration = 0.3f;
					tp.delay = 0.3f * i;

					Vector3 toPos = rewardCards[i].transform.localPosition;
					tp.from = toPos;
					
					if(0 == i)
						toPos.x += -150;
					else if(1 == i)
					{
						toPos.x += 150;
						rewardCards[i].transform.SetAsFirstSibling();
					}

					tp.to = toPos;

					tp.PlayForward();
				}
			}
			break;

		// The first of three cards goes 250 left and keeps whatever delay its tween already had.
		// The middle one stays in place, and the last goes 250 right 0.3 s later.
		case SortTypeCard.ThreeCards:

			for(int i = 0;i < cardCount; ++i)
			{
				TweenPosition tp = rewardCards[i].GetComponent<TweenPosition>();
				if(tp)
				{
					tp.duration = 0.3f;
					
					Vector3 toPos = rewardCards[i].transform.localPosition;
					tp.from = toPos;
					
					if(0 == i)
						toPos.x += -250;
					else if(1 == i)
					{
						toPos.x = toPos.x;
						rewardCards[i].transform.SetAsFirstSibling();
					}
					else if(2 == i)
					{
                        tp.delay = 0.3f;
						toPos.x += 250;
						// Leaves the sibling order as card1, card2, card0, so the first card draws
						// on top.
						rewardCards[i].transform.SetSiblingIndex(i-1);
					}
					
					tp.to = toPos;
					
					tp.PlayForward();
				}
			}

			break;

		// Four cards land at -360, -120, 120 and 360; the first keeps its tween's delay and the
		// others start after 0.6, 0.9 and 0.3 s.
		case SortTypeCard.FourCards:

			for(int i = 0;i < cardCount; ++i)
			{
				TweenPosition tp = rewardCards[i].GetComponent<TweenPosition>();
				if(tp)
				{
					tp.duration = 0.3f;
					
					Vector3 toPos = rewardCards[i].transform.localPosition;
					tp.from = toPos;
					
					if(0 == i)
						toPos.x += -360;
					else if(1 == i)
					{
                        tp.delay = 0.6f;
						toPos.x += -120;
						rewardCards[i].transform.SetAsFirstSibling();
					}
					else if(2 == i)
					{
                        tp.delay = 0.9f;
						toPos.x += 120;
						rewardCards[i].transform.SetAsFirstSibling();
					}
					else if(3 == i)
					{
                        tp.delay = 0.3f;
						toPos.x += 360;
						// Sibling order ends as card2, card1, card3, card0, so card0 draws on top.
						rewardCards[i].transform.SetSiblingIndex(i-1);
					}
					
					tp.to = toPos;
					
					tp.PlayForward();
				}
			}
			break;

		}

        // Waits 0.3 s per card before the coroutine ends, e.g. 1.2 s for four, whichever case ran.
        yield return new WaitForSeconds(0.3f * cardCount);
	}
}
