using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sort menu of an item list: which order (grade or rarity) and which direction. The page that
/// owns the list reads ItemOrderType and IsHighToLow when it sorts; onChange tells it to sort and
/// redraw after the player picks another order or flips the direction.
/// </summary>
public class SortPopupList : MonoBehaviour
{
	public UILabel orderLabel;
	public GameObject highToLowMark;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private ClientGameDefine.ItemOrederType itemOrderType = ClientGameDefine.ItemOrederType.Grade;
	private bool isHighToLow = true;

	public ClientGameDefine.ItemOrederType ItemOrderType
	{
		get { return itemOrderType; }
	}

	public bool IsHighToLow
	{
		get { return isHighToLow; }
	}

	void OnEnable()
	{
		Display();
	}

	public void OnSelectGrade()
	{
		SetOrder(ClientGameDefine.ItemOrederType.Grade);
	}

	public void OnSelectRare()
	{
		SetOrder(ClientGameDefine.ItemOrederType.Rare);
	}

	public void OnClickDirection()
	{
		isHighToLow = !isHighToLow;
		Changed();
	}

	void SetOrder(ClientGameDefine.ItemOrederType _order)
	{
		if (itemOrderType == _order)
			return;

		itemOrderType = _order;
		Changed();
	}

	void Changed()
	{
		Display();
		EventDelegate.Execute(onChange);
	}

	void Display()
	{
		if (orderLabel != null)
		{
			orderLabel.text = Localization.Get(itemOrderType.ToString());
		}

		if (highToLowMark != null)
		{
			highToLowMark.SetActive(isHighToLow);
		}
	}
}
