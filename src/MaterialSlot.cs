/*
 * Adds a count label, main and empty containers, and an x image to the inventory material slot.
 * Each Display overload first resets through Initialize and then delegates to the base. On failure
 * it shows the empty container and returns false; on success it shows the main container and fills
 * in the count label.
 */
using UnityEngine;

public class MaterialSlot : InventoryMaterialSlot
{
	public UILabel itemCnt_;

	public GameObject _main;
	public GameObject _empty;
	
	public UISprite xImage;

	public override void Initialize()
	{
		base.Initialize();

		if (itemCnt_ != null)
			itemCnt_.gameObject.SetActive(false);

		if (_main != null)
			_main.SetActive(false);

		if (_empty != null)
			_empty.SetActive(true);
	}


	public override bool Display(ItemDataMaterialManager.ItemMaterialInfo info, bool grayCheck = false)
	{
		Initialize();

		if (!base.Display(info, grayCheck))
		{
			if(_main != null)
				_main.SetActive(false);

			if(_empty != null)
				_empty.SetActive(true);

			return false;
		}
		
		if (itemCnt_)
		{
			// A count of 0 hides the label. The UID overloads, by contrast, show the label even
			// for 0.
			if (info_.count == 0)
			{
				itemCnt_.gameObject.SetActive(false);
			}
			else
			{
				itemCnt_.gameObject.SetActive(true);
				itemCnt_.text = info_.count.ToString();
			}
		}


		if (_main != null)
			_main.SetActive(true);
		
		if (_empty != null)
			_empty.SetActive(false);

		return true;
	}

	
	public override bool Display(int UID, bool grayCheck = false)
	{
		Initialize();
		
		if (!base.Display(UID, grayCheck))
		{
			if(_main != null)
				_main.SetActive(false);
			
			if(_empty != null)
				_empty.SetActive(true);

			return false;
		}
		
		if (itemCnt_)
		{
			itemCnt_.gameObject.SetActive(true);
			itemCnt_.text = info_.count.ToString();
		}

		if (_main != null)
			_main.SetActive(true);
		
		if (_empty != null)
			_empty.SetActive(false);
		
		return true;
	}

	public bool Display(int UID, int _count, bool grayCheck = false)
	{
		Initialize();
		
		if (!base.Display(UID, grayCheck))
		{
			if(_main != null)
				_main.SetActive(false);
			
			if(_empty != null)
				_empty.SetActive(true);
			
			return false;
		}

		if (itemCnt_)
		{
			itemCnt_.gameObject.SetActive(true);
			// Shows the caller's _count rather than info_.count, which this overload does not
			// change.
			itemCnt_.text = _count.ToString();
		}
		
		if (_main != null)
			_main.SetActive(true);
		
		if (_empty != null)
			_empty.SetActive(false);
		
		return true;
	}
	
	public override bool Display(bool grayCheck = false)
	{
		ItemDataMaterialManager.ItemMaterialInfo info = new ItemDataMaterialManager.ItemMaterialInfo();

		// Runs the info overload again on a new ItemMaterialInfo filled from info_ via Copy, which
		// redraws the slot from its current data.
		info.Copy(info_);

		return Display(info, grayCheck);
	}

	
	public void ShowCountLabel(bool _show)
	{
		if (itemCnt_ != null)
		{
			itemCnt_.gameObject.SetActive(_show);
		}

		if (xImage)
			xImage.gameObject.SetActive(_show);
	}

	
	public void SetCount(int count, bool enable = false, bool forceApply = false)
	{
		if (itemCnt_ == null)
			return;

		// Without forceApply only the label changes. For example, SetCount(5, true) shows 5 while
		// info_.count stays at 3.
		if (forceApply)
			info_.count = count;

		itemCnt_.text = count.ToString();
		itemCnt_.gameObject.SetActive(enable);

		// The x image follows the same visibility as the count label.
		if (xImage)
			xImage.gameObject.SetActive(enable);
	}
}
