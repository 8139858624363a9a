using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows what claiming currency mails gave: one card per currency with the summed amount.
/// Cards are made from cardPrefab under cardGrid as needed and kept for the next time; cards
/// beyond the list are hidden.
/// </summary>
public class MailReceivedPopup : LobbyPopup
{
	public UIGrid cardGrid;
	public GameObject cardPrefab;

	private List<MailPopupItemController> cards = new List<MailPopupItemController>();

	public void Open(List<KeyValuePair<TypeCOSTTYPE.COST_TYPE, int>> _received)
	{
		gameObject.SetActive(true);

		for (int i = cards.Count; i < _received.Count; ++i)
		{
			GameObject cardObject = ClientGameDefine.CreateDynamicObject(cardPrefab, cardGrid.transform);
			cards.Add(cardObject.GetComponent<MailPopupItemController>());
		}

		for (int i = 0; i < cards.Count; ++i)
		{
			if (cards[i] == null)
				continue;

			if (i < _received.Count)
			{
				cards[i].gameObject.SetActive(true);
				cards[i].SetCard(_received[i].Key, _received[i].Value);
			}
			else
			{
				cards[i].gameObject.SetActive(false);
			}
		}

		cardGrid.Reposition();
	}

	public void OnClickConfirm()
	{
		gameObject.SetActive(false);
	}
}
