/*
 * Flips a checked flag on each click and shows normalState_ or checkedState_ to match. This
 * happens before base.OnClick, so the base click handling already sees the new IsChecked.
 */
using UnityEngine;

public class UICheckButton : UIButton
{
	public GameObject normalState_ = null;
	public GameObject checkedState_ = null;
	public bool startCheck_ = false;
	
	private bool checked_ = false;
	
	public bool IsChecked {
		get {
			return checked_;
		}
	}
	
	public void Start()
	{
		
	}
	
	public void SetCheck( bool enable )
	{
		checked_ = enable;
		if( null != normalState_ )
			normalState_.SetActive(!enable);
		if( null != checkedState_ )
			checkedState_.SetActive(enable);
	}

	// override OnClick
	protected override void OnClick()
	{
		SetCheck(!checked_);
		
		base.OnClick();
	}
}
