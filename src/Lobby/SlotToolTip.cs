using UnityEngine;

/// <summary>
/// On a material slot: when useTooltip is set, clicking the slot shows the material's
/// description popup in the lobby. Slots that only count materials leave it off.
/// </summary>
public class SlotToolTip : MonoBehaviour
{
	public bool useTooltip = false;

	void OnClick()
	{
		if (!useTooltip || LobbyPage.Instance == null)
			return;

		BaseMaterialSlot slot = GetComponent<BaseMaterialSlot>();
		if (slot == null || slot.uniqueID == 0)
			return;

		LobbyPage.Instance.ShowMaterialDesPopup(slot.info_, slot.uniqueID);
	}
}
