/*
 * Holds one hero's equipment slot references. SetInfo stores the hero's unique key, reads its
 * server stats to get the table ID, then calls RefreshItemContents.
 */
using UnityEngine;


public class HeroEquipmentLayer : MonoBehaviour
{
	
	public Transform weaponPos;
	public UIGrid equipItemGrids_;
	public GameObject mainEquipPrefab_;
	public GameObject equipPrefab_;
	private MainEquipmentSlot mainEquipSlot_;
	private EquipmentSlot[] equipSlots_;

	private int _heroUID = 0;
	private int _heroUniqueKey = 0;
	private ServerStat stat;

	public void SetInfo(int uniqueKey)
	{
		_heroUniqueKey = uniqueKey;
		// The key must be stored before this lookup, because the stats are fetched by it and the
		// hero ID is read from the result.
		stat = AcquiredUnitList.Instance.GetHeroServerStat(_heroUniqueKey);
		_heroUID = stat.uniqueID;
		RefreshItemContents();	
	}

	public void RefreshItemContents()
	{
		int i = 0;
		int j = 0;
		GameObject obj;
		ItemDataManager.ItemInfo itemInfo = new ItemDataManager.ItemInfo();
	}
	
	public void OnClickEquipedMainItem(GameObject obj)
	{
	}
	
	public void OnClickEquipedItem(GameObject obj)
	{
	}
}
