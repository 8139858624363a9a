using UnityEngine;

/// <summary>
/// The lobby's result backdrop: the result popups of hero reinforce, transcend, skill and finality
/// enchant and equipment enchant switch it on with their kind (and, for reinforce, a message) while
/// they show, and off again when they close.
/// </summary>
public class LDRController : MonoBehaviour
{
	public enum LDRType
	{
		NONE = 0,
		Reinforce,
		EquipmentEnchant,
		Transcend,
		SkillEnchant,
		FinalityEnchant,
	}

	/// <summary>
	/// One backdrop object per LDRType, indexed by its value; NONE has none.
	/// </summary>
	public GameObject[] ldrObjects = new GameObject[0];
	public UILabel messageLabel;

	public LDRType currentType { get; private set; }

	/// <summary>
	/// Shows the backdrop of _type, or hides every one. The message is shown under it when given.
	/// </summary>
	public void SetVisible(bool _visible, LDRType _type = LDRType.NONE, string _message = null)
	{
		currentType = _visible ? _type : LDRType.NONE;

		for (int i = 0; i < ldrObjects.Length; ++i)
		{
			if (ldrObjects[i] != null)
			{
				ldrObjects[i].SetActive(_visible && i == (int)_type);
			}
		}

		if (messageLabel != null)
		{
			bool showMessage = _visible && string.IsNullOrEmpty(_message) == false;
			messageLabel.text = showMessage ? _message : string.Empty;
			messageLabel.gameObject.SetActive(showMessage);
		}
	}
}
