/*
 * Calls a stored callback once, on the first frame after Start in which the linked renderer is
 * visible to any camera. _isStart then drops to false, so the callback does not run again.
 */
using UnityEngine;

public class HeroPromotionEffectController : MonoBehaviour
{
	public delegate void ActiveCharacter();

	public Transform _linkCharacterTrans;

	public MeshRenderer _linkActiveCharacterRenderer;

	private HeroPromotionEffectController.ActiveCharacter _activeCharacterCallBack;

	private bool _isStart;

	public void AttachCallBackFunc(HeroPromotionEffectController.ActiveCharacter activeCharacter)
	{
		this._activeCharacterCallBack = activeCharacter;
	}

	private void Start()
	{
		this._isStart = true;
	}

	private void Update()
	{
		if (this._isStart && this._linkActiveCharacterRenderer.isVisible)
		{
			this._isStart = false;
			if (this._activeCharacterCallBack != null)
			{
				this._activeCharacterCallBack();
			}
		}
	}
}
