/*
 * Drives one row of a scrolling list. Clicks and presses go to listPopulator with itemDataIndex.
 * While the scroll view still has momentum, each frame tests backgroundWidget against panel and
 * tells the populator, by itemNumber, when the row leaves view. With useTooltip set, a press held
 * for tooltipPressingTime opens a detail popup. The popup is chosen by which slot component sits
 * on the same GameObject.
 */
using UnityEngine;
using System.Collections;

public class InfiniteItemBehavior : MonoBehaviour
{
    public  UIWidget    backgroundWidget;

    [HideInInspector]
    public  UIPanel                         panel;
    [HideInInspector]
    public  InfiniteListPopulator           listPopulator;
    [HideInInspector]
    public  int				itemNumber;
    [HideInInspector]
    public  int				itemDataIndex;

	// tooltip function
	[HideInInspector]
	public  bool                            useTooltip;

	private bool							canTooltip;
	private float							tooltipPressTime;

    /// <summary>
    /// Starts true, so the first change CheckVisibilty can report is the row going out of view.
    /// </summary>
    private	 bool				isVisible   = true;
	private	 float				tooltipPressingTime	= 0.5f;

    void Start()
    {
    }

    void Update()
    {
        if (listPopulator == null || listPopulator.draggablePanel == null)
			return;

		// Visibility is only rechecked while momentum is nonzero on either axis, so a row keeps
		// its last state while the panel is at rest.
		if (Mathf.Abs(listPopulator.draggablePanel.currentMomentum.y) > 0 || Mathf.Abs(listPopulator.draggablePanel.currentMomentum.x) > 0)
		{
			CheckVisibilty();			
		}
    }
    public bool verifyVisibility()
    {
        return panel.IsVisible(backgroundWidget);
    }

    void OnClick()
    {
        if (listPopulator == null)
			return;

		if (useTooltip)
		{
			canTooltip = false;
			// Clearing canTooltip is what makes a pending OnPressing wait end without a popup.
			StopCoroutine(OnPressing());
		}

		listPopulator.itemClicked (itemDataIndex);
    }

	void OnDrag(Vector2 delta)
	{
		if (useTooltip)
		{
			canTooltip = false;
			StopCoroutine(OnPressing());
		}
	}

    void OnPress(bool isDown)
    {
        if (listPopulator == null)
            return;

		if (useTooltip)
		{
			if (isDown)
			{
				canTooltip = false;
				StopCoroutine(OnPressing());
				StartCoroutine(OnPressing());
			}
		}

        listPopulator.itemIsPressed(itemDataIndex, isDown);
    }

	IEnumerator OnPressing()
	{
		canTooltip = true;
		yield return new WaitForSeconds(tooltipPressingTime);
		// A click or drag during the wait clears the flag, so the tooltip is skipped.
		if (!canTooltip)
			yield break ;
		OnTooltip();
	}

	public void OnTooltip() 
	{
		if (useTooltip)
		{
			// Releases the press on the linked scroll view before any popup opens.
			if (GetComponent<UIDragScrollView>())
			{
				UIScrollView scrollView = GetComponent<UIDragScrollView>().scrollView;
				if (scrollView != null)
				{
					scrollView.Press(false);
				}
			}
			canTooltip = false;

			// Slot types are tried in the order hero, main equipment, equipment, material, and the
			// first one present decides the popup and returns.
			HeroSlot slot = GetComponent<HeroSlot>();
			if (slot != null)
			{
				LobbyPage.Instance.ShowHeroDetailPopup (slot.uniqueKey);
				return;
			}

			MainEquipmentSlot mainEquipmentSlot = GetComponent<MainEquipmentSlot>();
			if (mainEquipmentSlot != null)
			{
				ItemDataManager.ItemInfo	itemInfo		= new ItemDataManager.ItemInfo();
				ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(mainEquipmentSlot.uniqueKey, ref itemInfo);
				LobbyPage.Instance.ShowEquipDesPopup (itemInfo);
				return;
			}

			EquipmentSlot equipmentSlot = GetComponent<EquipmentSlot>();
			if (equipmentSlot != null)
			{
				ItemDataManager.ItemInfo	itemInfo		= new ItemDataManager.ItemInfo();
				ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(equipmentSlot.uniqueKey, ref itemInfo);
				LobbyPage.Instance.ShowEquipDesPopup (itemInfo);
				return;
			}

			MaterialSlot materialSlot = GetComponent<MaterialSlot>();
			if (materialSlot != null)
			{
				ItemDataMaterialManager.ItemMaterialInfo	itemInfo		= new ItemDataMaterialManager.ItemMaterialInfo();
				ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemInfo(materialSlot.uniqueID, ref itemInfo);

				LobbyPage.Instance.ShowMaterialDesPopup (itemInfo, materialSlot.uniqueID);
				return;
			}
		}

	}

	void CheckVisibilty()
	{
		bool isvisiblefrompanel = panel.IsVisible(backgroundWidget);

		if( isvisiblefrompanel != isVisible )
		{
			isVisible = isvisiblefrompanel;

			// Only the change to invisible is reported; coming back into view just updates the
			// flag.
			if( !isVisible )
			{
				StartCoroutine(listPopulator.ItemIsInvisible(itemNumber));
			}
		}
	}
}
