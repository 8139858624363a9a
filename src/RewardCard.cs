/*
 * Spins a reward card from back to front once, then reveals the item's name and count and plays an
 * opening effect. StartRotate, run as a coroutine, sets the rotate flag after a delay. Update then
 * turns the front image and keeps the back image offset by half a turn, swapping which face is
 * drawn on top as the angle crosses 90 and 270 degrees. Reset puts the card back on its back face
 * and stops the spin.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardCard : MonoBehaviour 
{
	public enum CardFace
	{
		Front = 0,
		Back,
	}

	public CardFace cardFace;
	public Image frontImage;
	public Image backImage;

	public AnimationCurve rotateInterpolate;


	public BattleRewardItemUI rewardItemIcon;

	public GameObject Fx_UI_ItemOpen;

	private bool rotate;

	public float rotateAngle { get; set; }

	void Update()
	{
	    UpdateRotateCard();
	}

	public void Reset()
	{
		ChangeCardFace(CardFace.Back);
		rotate = false;
	}
	
	public System.Collections.IEnumerator StartRotate(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		rotate = true;
	}
		
	public void ChangeCardFace(CardFace _face)
	{
		if (_face == CardFace.Front)
		{
			// Last sibling draws on top, so the facing image covers the other.
			frontImage.transform.SetAsLastSibling();
			frontImage.transform.rotation = Quaternion.identity;
			frontImage.transform.localScale = Vector3.one;
			
			backImage.transform.rotation = Quaternion.Euler(0, 180f, 0);
			backImage.transform.localScale = Vector3.one;
        }
		else
		{
			backImage.transform.SetAsLastSibling();            
			backImage.transform.rotation = Quaternion.identity;
			backImage.transform.localScale = Vector3.one;

			frontImage.transform.rotation = Quaternion.Euler(0, 180f, 0);
			frontImage.transform.localScale = Vector3.one;
		}
			
		cardFace = _face;
	} 	
	
	public void UpdateRotateCard()
	{
		if (rotate)
		{
			// Dividing by timeScale keeps the spin near 500 degrees per second of real time even
			// when the game is slowed.
			float rotateValue = (Time.deltaTime / Time.timeScale) * 500.0f;

	        Vector3 angle = frontImage.transform.localEulerAngles;
			
			// The curve is sampled at (y - 180) / 180, so 90 degrees samples -0.5 and 270 degrees
			// samples 0.5.
			rotateValue *= rotateInterpolate.Evaluate((angle.y - 180f) / 180f);

			angle.y += rotateValue;
            // Past a full turn the spin ends with the front facing, at angle 0.
            if (angle.y > 360f)
	        {                
				angle.y = 0;
				rotate = false;
				rewardItemIcon.itemName.gameObject.SetActive(true);
				rewardItemIcon.count.gameObject.SetActive(true);

				rewardItemIcon.CheckBonusImage();

				if (Fx_UI_ItemOpen)
				{
					GameObject ItemOpen = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(Fx_UI_ItemOpen, SafeInstantiater.InstantiateType.UI) as GameObject;
                    ClientGameDefine.Setlayer(ItemOpen, LayerMask.NameToLayer("UI_Effect"));
					ItemOpen.transform.SetParent(transform, true);
					ItemOpen.transform.localScale = Vector3.one;
					ItemOpen.transform.localPosition = Fx_UI_ItemOpen.transform.localPosition;
				}
	        }

			if (cardFace == CardFace.Front)
			{
				if (angle.y > 90f && angle.y <= 270f)
				{
					ChangeCardFace(CardFace.Back);
				}
			}
			else
			{
				if (angle.y > 270f || angle.y <= 90f)
				{
					ChangeCardFace(CardFace.Front);
				}
			}
           
			frontImage.transform.localEulerAngles = angle;			
			
			// The back image is kept half a turn from the front, so it faces the camera when the
			// front faces away.
			angle.y += 180f;
			backImage.transform.localEulerAngles = angle;
		}
	}
}
