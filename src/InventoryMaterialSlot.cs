/*
 * Extends a material slot with a check mark, a check type icon, a NEW mark and a check frame.
 * Initialize hides every one of these overlays. DisplayInventorySlot looks up an item by inventory
 * slot index and either blanks the slot or displays it. SetChecked and SetSelected switch the
 * frame on and off, and SetSelected also restarts or stops the frame's alpha tween.
 */
using UnityEngine;

public class InventoryMaterialSlot : BaseMaterialSlot
{
	public UISprite checkedType_;
	public GameObject check_;
	public GameObject newMark_;		// NEW 표시.

	public UISprite checkFrame_;
	
	/// <summary>
	/// Reads the active state of check_, so check_ must be assigned before this property is read.
	/// </summary>
	public bool IsChecked
	{
		get { return check_.activeSelf; }
	}

	public override void Initialize()
	{
		base.Initialize();

		if (checkedType_ != null)
			checkedType_.gameObject.SetActive(false);

		if (check_ != null)
		{
			check_.gameObject.SetActive(false);
		}

		if (newMark_ != null)
		{
			newMark_.gameObject.SetActive(false);
		}

		if (checkFrame_ != null)
		{
			checkFrame_.gameObject.SetActive(false);
		}
	}

	// Note : 재료 - 창고에서 정보를 얻어와 Display해준다.
	public void DisplayInventorySlot(int invenSlotIndex, bool grayCheck = false)
	{
		ItemDataMaterialManager.ItemMaterialInfo info = new ItemDataMaterialManager.ItemMaterialInfo();

		ItemDataMaterialManager.Instance.GetItemInfo(invenSlotIndex, ref info);

		// A uniqueID that is not in the material table blanks the slot through Initialize instead
		// of drawing it.
		if (ClientTableDataBaseDefine.Material.Check(info.uniqueID) == false)
		{
			Initialize();
			return;
		}

		Display(info, grayCheck);
	}

	public void SetChecked(bool enable, int _number = 0)
	{
		if (check_ == null)
		{
			return;
		}

		check_.SetActive(enable);
		
		checkedType_.gameObject.SetActive(enable);
		checkFrame_.gameObject.SetActive(enable);

		// Unchecking only hides the overlays and leaves their sprite names as they were.
		if (!enable)
			return;

		checkedType_.spriteName = "Lobby_icon_check";
		checkFrame_.spriteName = "Common_frame_metal_r4_effect";
	}

	public void SetSelected(bool enable)
	{
		if (checkFrame_ == null)
			return;

		if (enable)
		{
			checkFrame_.gameObject.SetActive(true);

			TweenAlpha t = checkFrame_.GetComponent<TweenAlpha>();

			t.enabled = true;

			t.ResetToBeginning();
			t.PlayForward();
		}
		else
		{
			checkFrame_.gameObject.SetActive(false);

			TweenAlpha t = checkFrame_.GetComponent<TweenAlpha>();

			t.enabled = false;

			UISprite sprite = checkFrame_.GetComponent<UISprite>();

			sprite.color = Color.white;
		}
	}
}
