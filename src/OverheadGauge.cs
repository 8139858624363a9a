/*
 * Draws a unit's overhead HP and shield bars, keeps them placed over the unit on screen, and
 * drives the effect-icon group and its counter badges. Each gauge has a foreground image that
 * jumps to the new rate and a background image that trails it. Rises are copied to the trail at
 * once, while drops are eased down in LateUpdate after a short delay. SetOwner must run first,
 * since it parents the gauge and stores the unit whose link node and health are read later. In the
 * expanded view the icons are rebuilt through OverheadFxIcon.SetFxIcon, while the collapsed view
 * shows only the good and bad counts.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class OverheadGauge : MonoBehaviour
{
	/// <summary>
	/// Seconds the trailing bars wait before draining after a change.
	/// </summary>
	const float hpAnimDelay = 0.1f;
	
	private Transform trans;
	private Transform linkTrans;
	
	private UnitBase ownerUnit;
	
	public UnityEngine.UI.Image bg_hpGauge;
	public Image hpGauge;
	
	public Image bg_shieldGauge;
	public Image shieldGauge;

	public Image fullHpGauge;
	public Image physicalHpGauge;
	public Image magiclalHpGauge;

	public bool showAllFxIcon { get; set; }


	/// <summary>
	/// Running fill total for the stacked HP segments: OnHPChange sets the base, and each physical,
	/// magical or full call adds its rate on top.
	/// </summary>
	private float gaugeOffset;

	public Image attributeMark;
	public Image classMark;

	public OverheadFxIcon fxIconGroup;

	public Text goodFxIcon;
	public Text badFxIcon;

	/// <summary>
	/// Targets the trailing background bars drain toward.
	/// </summary>
	private float destHpRate = 1;
	private float destShieldRate = 1;
	
	/// <summary>
	/// Set by OnUpdateGauge and cleared in LateUpdate once the trailing bars reach their targets.
	/// </summary>
	private bool onAnimation;
	/// <summary>
	/// Fill fraction per second the trailing bars drop, so a full bar drains in two seconds.
	/// </summary>
	private float animationSpeed = .5f;
	private float hpAnimDelayTimer = hpAnimDelay;		

	void LateUpdate()	//오브젝트 생성후 실제 캐릭터 위치가 BattleCharacter.UpdateOnScreenState()에서 결정되므로 LateUpdate를 사용해야함
	{
		if (BattleController.Instance == null || BattleController.pause)
			return;

		//Image가 free set 됐으면
		if (bg_hpGauge == null)			
			return;

		// trans is set only in SetOwner, so the gauge is not moved until an owner is assigned.
		if (trans)
		{
			if (ownerUnit == null)
                return;

            linkTrans = ownerUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top);			
			if (linkTrans == null)
				return;
			
			Vector3 point = BattleController.Instance.WorldToScreenPoint(linkTrans.position);
			float canvasScaler = BattleUI.Instance.layerUICanvas.rect.height / Screen.height; 
			// Converts the screen point to canvas space centered on the screen middle: on a
			// 1920x1080 screen with a 720-high canvas the scale is 0.667, so a point at (1440,
			// 540) lands at (320, 0).
			trans.localPosition = new Vector3((point.x - Screen.width * 0.5f) * canvasScaler, (point.y - Screen.height * 0.5f) * canvasScaler, 0f);
		}
		
		if (onAnimation)
		{
			// While the shield bar is shown, only the shield trail drains; the HP trail waits
			// until the shield bar is hidden.
			if(shieldGauge.transform.parent.gameObject.activeSelf)
			{
				// Exact float equality stops the trail; the shield step is clamped so it lands
				// on the target.
				if(bg_shieldGauge.fillAmount == destShieldRate)
				{					
					// Hiding the emptied shield bar here hands the following frames to the HP
					// branch.
					if(shieldGauge.fillAmount <= 0)
					{
						shieldGauge.transform.parent.gameObject.SetActive(false);
					}

					if(bg_hpGauge.fillAmount == destHpRate)
					{
						onAnimation = false;
						hpAnimDelayTimer = hpAnimDelay;
					}
					return;
				}
				
				// The delay timer is shared and reset only when the animation ends, so the HP
				// trail after a shield drain starts without a second delay.
				if (hpAnimDelayTimer > 0.0f)
				{
					hpAnimDelayTimer -= Time.deltaTime;
				}
				else
				{
					bg_shieldGauge.fillAmount -= Time.deltaTime * animationSpeed;
					if(bg_shieldGauge.fillAmount < destShieldRate)
					{
						bg_shieldGauge.fillAmount = destShieldRate;
					}
				}
			}
			else
			{
				if(bg_hpGauge.fillAmount == destHpRate)
				{					
					onAnimation = false;
					hpAnimDelayTimer = hpAnimDelay;
					return;
				}

				if (hpAnimDelayTimer > 0.0f)
				{
					hpAnimDelayTimer -= Time.deltaTime;
				}
				else
				{				
					bg_hpGauge.fillAmount -= Time.deltaTime * animationSpeed;
				}

				// Clamp so the drain lands exactly on the target and the equality check above can
				// end the animation.
				if(bg_hpGauge.fillAmount < destHpRate)
				{
					bg_hpGauge.fillAmount = destHpRate;
				}					
			}		
		}
	}

	//Call when BattleUnit Spawn.
	public void SetOwner(UnitBase _ownerUnit)
	{	
		trans = this.transform;
		trans.SetParent(BattleUI.Instance.hpGaugeGroup);
		trans.localScale = Vector3.one;
		trans.localEulerAngles = Vector3.zero;

		ownerUnit = _ownerUnit;
		showAllFxIcon = false;
		ChangeViewFxIcon(true);
		if (shieldGauge)
		{
			shieldGauge.transform.parent.gameObject.SetActive(false);
		}
	}
	
	public void OnUpdateGauge(uint _shieldHP, uint _shieldMaxHP)
	{		
		if (ownerUnit == null)
		{
            return;
		}

		onAnimation = true;
		// Both rates are float divisions, so a zero maximum gives NaN or infinity rather than an
		// exception.
		OnHPChange((float)ownerUnit.Health.HP / (float)ownerUnit.Health.MaxHP);

		OnShieldChange((float)(_shieldHP) / (float)(_shieldMaxHP));
	}

	public void OnHPChange(float _hpRate)
	{
		destHpRate = 0;
		gaugeOffset = 0.0f;
		if (hpGauge != null)
		{
			// Setting the foreground also resets the stacked-segment base, so call this before the
			// physical, magical or full updates.
			hpGauge.fillAmount = destHpRate = _hpRate;
			gaugeOffset = _hpRate;

			// Only rises are copied to the trail at once; drops are left for LateUpdate to ease
			// down.
			if(destHpRate > bg_hpGauge.fillAmount)
		{
			bg_hpGauge.fillAmount = destHpRate;
		}
		}
	}
	
	public void OnShieldChange(float _shieldRate)
	{
		destShieldRate = 0;
		if (shieldGauge != null)
		{
            // This only shows the shield bar; LateUpdate hides it once its trail has drained and
            // the fill is 0 or less.
            if(_shieldRate > 0.0f)
			  shieldGauge.transform.parent.gameObject.SetActive(true);				

			shieldGauge.fillAmount = destShieldRate = _shieldRate;

			if(bg_shieldGauge && destShieldRate > bg_shieldGauge.fillAmount)
			{
				bg_shieldGauge.fillAmount = destShieldRate;
			}
		}
	}

	public void OnPhysicalHPChange(float _hpRate)
	{
		if (physicalHpGauge != null)
		{
			gaugeOffset =  gaugeOffset + _hpRate;
			// Fills to the cumulative total: with HP at 0.5 and a physical rate of 0.2 this bar
			// fills to 0.7, and that total becomes the trail target.
			physicalHpGauge.fillAmount = destHpRate = gaugeOffset;

			if(destHpRate > bg_hpGauge.fillAmount)
			{
				bg_hpGauge.fillAmount = destHpRate;
			}
		}
	}

		public void OnMagicalHPChange(float _hpRate)
	{
		if (magiclalHpGauge != null)
		{
			gaugeOffset =  gaugeOffset + _hpRate;
			magiclalHpGauge.fillAmount = destHpRate = gaugeOffset;

			if(destHpRate > bg_hpGauge.fillAmount)
			{
				bg_hpGauge.fillAmount = destHpRate;
			}
		}
	}

	public void OnFullHPChange(float _hpRate)
	{
		if (fullHpGauge != null)
		{
			gaugeOffset = gaugeOffset + _hpRate;
			fullHpGauge.fillAmount = destHpRate = gaugeOffset;

			if(destHpRate > bg_hpGauge.fillAmount)
			{
				bg_hpGauge.fillAmount = destHpRate;
			}
		}
	}

	public void ChangeGaugeColor(Color _color)
	{
		hpGauge.color = _color;
	}
	
	//call when HeroUnit Spawn
	public void SetClassMark(int _heroClass)
	{
		if (classMark)
		{
            // Classes counted from 1 map to index class minus 1, clamped to the sprite array: with
            // 5 marks, class 0 uses index 0 and class 9 uses index 4.
            int markLength = _heroClass - 1;
            markLength = Mathf.Clamp(markLength, 0, BattleUI.Instance.resourceContainer.unitClassMark.Length - 1);
            classMark.sprite = BattleUI.Instance.resourceContainer.unitClassMark[markLength];
		}
	}
		
	public void SetAttributeMark(int _attributeType)
	{
		if (attributeMark)
		{
            attributeMark.sprite = BattleUI.Instance.resourceContainer.GetAttributeMark(_attributeType);
		}
	}
	
	public void UpdateFXIconCount()
	{
		if (goodFxIcon == null || badFxIcon == null)			
			return;
		
		// One builder is reused for both badges and cleared between them.
		StringBuilder stringBuilder = new StringBuilder(4);

		stringBuilder.AppendFormat("+{0}", fxIconGroup.goodFxCount);
		goodFxIcon.text = stringBuilder.ToString();
		stringBuilder.Remove(0, stringBuilder.Length);
		stringBuilder.AppendFormat("+{0}", fxIconGroup.badFxCount);
		badFxIcon.text = stringBuilder.ToString();
		// In the collapsed view, the badges are re-shown or hidden to match the new counts.
		if (showAllFxIcon == false)
			ChangeViewFxIcon();

	}

	public void ChangeViewFxIcon(bool _showAllFxICon = false)
	{
		if (goodFxIcon == null || badFxIcon == null)			
			return;

		// SetOwner passes true, so after spawn the expanded view is on whenever both badge texts
		// are assigned.
		showAllFxIcon = _showAllFxICon;
		if (_showAllFxICon)
		{
			// Rebuilds the icons from the owner's current lists, which also recomputes the good
			// and bad counts used below.
			fxIconGroup.SetFxIcon(ref ownerUnit.Health.applyBuffLists, ref ownerUnit.Health.applyCCLists);
		}
		else
		{
			fxIconGroup.ShowFxIconGroup(_showAllFxICon);
		}

		if (_showAllFxICon == false)
		{
			// The collapsed view uses counts from the last SetFxIcon pass; a badge is shown only
			// when its count is above 0.
			if (fxIconGroup.goodFxCount > 0)
			{
				goodFxIcon.transform.parent.gameObject.SetActive(!_showAllFxICon);
			}
			else
			{
				goodFxIcon.transform.parent.gameObject.SetActive(_showAllFxICon);
			}

			if (fxIconGroup.badFxCount > 0)
			{
				badFxIcon.transform.parent.gameObject.SetActive(!_showAllFxICon);
			}
			else
			{
				badFxIcon.transform.parent.gameObject.SetActive(_showAllFxICon);
			}
		}
		else
		{		
			goodFxIcon.transform.parent.gameObject.SetActive(!_showAllFxICon);
			badFxIcon.transform.parent.gameObject.SetActive(!_showAllFxICon);
		}
	}
}
