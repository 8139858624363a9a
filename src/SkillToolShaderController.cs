/*
 * Applies a shader effect chosen in a popup list to the skill test unit when this object is
 * clicked, forwarding the choice to the matching ShaderManager call. Normal restores the unit's
 * usual shader state, and names with no case do nothing.
 */
using UnityEngine;

public class SkillToolShaderController : MonoBehaviour
{
    public UIPopupList mezPopupList;

	void OnClick()
	{
        UnitBase unit = SkillToolManager.Instance.testUnit;
	    // Nothing happens until the test manager has created its first test unit.
	    if (unit == null)
	        return ;

        // Cases match the popup's exact item text, so renaming an item in the list stops its
        // effect unless the case is renamed too.
        switch(mezPopupList.value)
        {
            case "Normal":
                ShaderManager.Instance.RestoreState(unit, false);
                break;
            case "Dissolve":
                ShaderManager.Instance.Dissolve(unit);
                break;
            case "Dissolve Up":
                ShaderManager.Instance.DissolveDir(unit);
                break;
            case "Burn":
                ShaderManager.Instance.Burn(unit);
                break;
            case "Frozen":
                ShaderManager.Instance.Frozen(unit);
                break;
            case "Poison":
                ShaderManager.Instance.Poison(unit);
                break;
            case "Damage":
                ShaderManager.Instance.Damage(unit);
                break;
            case "AlphaBlendRaise":
                ShaderManager.Instance.AlphaBlendRaise(unit);
                break;
            case "AlphaBlend":
                ShaderManager.Instance.AlphaBlend(unit);
                break;
            case "Mez":
                ShaderManager.Instance.Mez(unit);
                break;
            case "Dissolve StoneUp":
                ShaderManager.Instance.DissolveStoneDir(unit);
                break;


            case "DeadType Elf":
                ShaderManager.Instance.DeadTypeElf(unit);
                break;
            case "DeadType DarkElf":
                ShaderManager.Instance.DeadTypeDarkElf(unit);
                break;
            case "DeadType Demon":
                ShaderManager.Instance.DeadTypeDemon(unit);
                break;
            case "DeadType Golem":
                ShaderManager.Instance.DeadTypeGolem(unit);
                break;
        }
    }
}
