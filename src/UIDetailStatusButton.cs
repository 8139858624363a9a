/*
 * After the base toggle handling, switches the battle unit info panel to detailed stats when the
 * toggle is on and calls ReturnDispaly when it is off; it skips both if the panel or toggle is
 * missing.
 */
using UnityEngine;

public class UIDetailStatusButton : ToggleGameObject 
{

	public override void OnClick()
	{
		base.OnClick();

        if(BattleUI.Instance.unitInfoPanel&& this.uiToggle)
        {
            if (this.uiToggle.isOn)
            {
                BattleUI.Instance.unitInfoPanel.SetDisplay(UIUnitInfoWindow.DisplayState.UnitStatDetailInfo);
            }
            else
            {
                BattleUI.Instance.unitInfoPanel.ReturnDispaly();
            }
        }	
	}
}
