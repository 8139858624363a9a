/*
 * Keeps a pooled grid of status-effect icons above a unit and fills it from buff, crowd-control or
 * generic effect lists. Each SetFxIcon pass first hides every pooled icon through ShowFxIconGroup.
 * It then walks the input, skips entries with zero turns or a hidden icon, and calls CreateFxIcon
 * with a running index that either reactivates an existing icon or appends a new one. That running
 * index, fxApplyCount, ends as the number of icons shown, and GetApplyFxIconHeight turns it into a
 * height. Meanwhile goodFxCount and badFxCount tally buff and debuff entries for the counter
 * badges.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BattleCoreDll;

public class OverheadFxIcon : MonoBehaviour
{
	/// <summary>
	/// Pair of UI parts cached from one instantiated icon: the Image's gameObject is what gets
	/// shown or hidden, and the Text shows the remaining turns.
	/// </summary>
	public struct FxIconInfo
	{
		public Image icon;
		public Text duration;
	}

	public GameObject fxIconPrefab;

	/// <summary>
	/// Icons per row; CreateFxIcon wraps to a new row after this many, and GetApplyFxIconHeight
	/// divides by it, so it must not be zero or the integer division throws.
	/// </summary>
	public int FxIconHorizontalCount = 3;

	/// <summary>
	/// Used as the row step and, through Mathf.Abs, as the column step: a value of -23 places rows
	/// downward while columns still run rightward.
	/// </summary>
	public float FxIconHeightValue = 23.0f;

	/// <summary>
	/// Number of icons shown by the last SetFxIcon pass; it also serves as the next index handed to
	/// CreateFxIcon.
	/// </summary>
	protected int fxApplyCount;

	/// <summary>
	/// Number of icons instantiated so far, equal to fxIconLists.Count; icons are reused and not
	/// destroyed by this class, so it only grows.
	/// </summary>
	protected int fxIconCreateCount;

	public List<FxIconInfo> fxIconLists = new List<FxIconInfo>();

	/// <summary>
	/// Buff tally from the last SetFxIcon pass, read by OverheadGauge for its plus-count badge.
	/// </summary>
	public int goodFxCount { get; set; }
	
	public int badFxCount { get; set; }

	void Start()
	{
		goodFxCount = 0;
		badFxCount = 0;
		fxApplyCount = 0;
	}

	//=====================================================================
	public void ShowFxIconGroup(bool _show)
	{
		// Touches every pooled icon, including ones beyond fxApplyCount, so leftovers from a
		// longer earlier list stay hidden.
		for (int i = 0; i < fxIconLists.Count; ++i)
		{
			fxIconLists[i].icon.gameObject.SetActive(_show);
		}
	}
			
	public float GetApplyFxIconHeight()
	{
		if (fxApplyCount == 0)
			return 0.0f;

		// Integer ceiling division gives the row count: with 4 shown icons and 3 per row, (4 + 2)
		// / 3 = 2 rows, times 23 gives 46.
		return ((fxApplyCount + FxIconHorizontalCount - 1) / FxIconHorizontalCount) * FxIconHeightValue;
	}
	//=====================================================================
	
	protected void CreateFxIcon(int iconIndex = 0)
	{
		// Callers pass indices in order starting at 0, so a new icon is needed only when the index
		// reaches the pool size, and the appended entry lands at that same index.
		if (iconIndex >= fxIconCreateCount)
		{
            GameObject clone = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(fxIconPrefab, Vector3.zero, Quaternion.identity, SafeInstantiater.InstantiateType.None) as GameObject;
			clone.transform.SetParent(transform);
			clone.transform.localScale = Vector3.one;
			clone.transform.localEulerAngles = Vector3.zero;

			Vector3 pos = Vector3.zero;
			// Grid cell from creation order: the fourth icon (count 3, 3 per row) gets column 0
			// and row 1, so x = 0 and y = 23.
			pos.x = (fxIconCreateCount % FxIconHorizontalCount) * Mathf.Abs(FxIconHeightValue);
			pos.y = (fxIconCreateCount / FxIconHorizontalCount) * FxIconHeightValue;
			clone.transform.localPosition = pos;

			FxIconInfo info = new FxIconInfo();			
			info.icon = clone.GetComponent<Image>();
			info.duration = clone.GetComponentInChildren<Text>();
			fxIconLists.Add(info);
			fxIconCreateCount++;
		}
		else
		{
			// Reused icons were hidden by ShowFxIconGroup at the start of the pass; this brings
			// back only the ones needed.
			fxIconLists[iconIndex].icon.gameObject.SetActive(true);
		}
	}
	
	public TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE GetFxBuffDebuffType(ushort wFxIndex, byte byFxAttr)
	{
		// Attributes other than the two buff kinds fall through with the value cast from 0.
		TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE type = (TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE)0;

		switch ((EN_SERVER_COMMON.__FX_ATTR__)byFxAttr)
		{
		case EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_BUFF:
			type = (TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE)ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(wFxIndex, FieldBuff.FIELD.BUFF_DEBUFF_TYPE);
			break;			
		case EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_MONSTER_BUFF:
			type = (TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE)ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(wFxIndex, FieldBuffMonster.FIELD.BUFF_DEBUFF_TYPE);
			break;	
		}

		return type;
	}
	
	public TypeFXCCEFFECTTYPE.FX_CC_EFFECT_TYPE GetFxCCEffectType(ushort wFxIndex, byte byFxAttr)
	{
		// Starts as the value cast from 1, which is kept for attributes other than the two
		// crowd-control kinds.
		TypeFXCCEFFECTTYPE.FX_CC_EFFECT_TYPE type = (TypeFXCCEFFECTTYPE.FX_CC_EFFECT_TYPE)1;
		
		switch ((EN_SERVER_COMMON.__FX_ATTR__)byFxAttr)
		{
		case EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_CC:
			type = (TypeFXCCEFFECTTYPE.FX_CC_EFFECT_TYPE)ClientTableDataBaseDefine.Skill_CC.GetIntColumn(wFxIndex, FieldCC.FIELD.CC_EFFECT_TYPE);
			break;			
		case EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_MONSTER_CC:
			type = (TypeFXCCEFFECTTYPE.FX_CC_EFFECT_TYPE)ClientTableDataBaseDefine.Skill_CC_Monster.GetIntColumn(wFxIndex, FieldCCMonster.FIELD.CC_EFFECT_TYPE);
			break;	
		}
		
		return type;
	}
	
	public bool GetFxDisplayIcon(ushort wFxIndex, byte byFxAttr)
	{
		// Unlisted attributes keep false, so SetFxIcon gives their entries no icon.
		bool bDisplay = false;

		switch ((EN_SERVER_COMMON.__FX_ATTR__)byFxAttr)
		{
		case EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_BUFF:
			// A NOT_DISPLAY_ICON value above 0 hides the icon; 0 or below shows it.
			bDisplay = (ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(wFxIndex, FieldBuff.FIELD.NOT_DISPLAY_ICON) > 0) ? false : true;
			break;			
		case EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_MONSTER_BUFF:
			bDisplay = (ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(wFxIndex, FieldBuffMonster.FIELD.NOT_DISPLAY_ICON) > 0) ? false : true;
			break;	
		case EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_CC:
			bDisplay = (ClientTableDataBaseDefine.Skill_CC.GetIntColumn(wFxIndex, FieldCC.FIELD.NOT_DISPLAY_ICON) > 0) ? false : true;
			break;			
		case EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_MONSTER_CC:
			bDisplay = (ClientTableDataBaseDefine.Skill_CC_Monster.GetIntColumn(wFxIndex, FieldCCMonster.FIELD.NOT_DISPLAY_ICON) > 0) ? false : true;
			break;	
		}

		return bDisplay;
	}

	public string GetFxIconBundleName(ushort wFxIndex, byte byFxAttr)
	{
		// Stays empty for attributes the switch does not list; callers use the name only as a
		// dictionary key.
		string fxIconName = string.Empty;

		switch ((EN_SERVER_COMMON.__FX_ATTR__)byFxAttr)
		{
		case EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_BUFF:
			fxIconName = ClientTableDataBaseDefine.Skill_Buff.GetStringColumn(wFxIndex, FieldBuff.FIELD.ICON_BUNDLENAME, false);
			break;			
		case EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_CC:
			fxIconName = ClientTableDataBaseDefine.Skill_CC.GetStringColumn(wFxIndex, FieldCC.FIELD.ICON_BUNDLENAME, false);
			break;	
		case EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_MONSTER_BUFF:
			fxIconName = ClientTableDataBaseDefine.Skill_Buff_Monster.GetStringColumn(wFxIndex, FieldBuffMonster.FIELD.ICON_BUNDLENAME, false);
			break;			
		case EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_MONSTER_CC:
			fxIconName = ClientTableDataBaseDefine.Skill_CC_Monster.GetStringColumn(wFxIndex, FieldCCMonster.FIELD.ICON_BUNDLENAME, false);
			break;	
		}

		return fxIconName;
	}

	public void SetFxIcon(ref List<NetworkBattleBuff> _applyBuffLists, ref List<NetworkBattleCC> _applyCCLists)
	{		
		// Hide the whole pool first; CreateFxIcon re-shows only the slots this pass fills.
		ShowFxIconGroup(false);
		int buffCount = _applyBuffLists.Count;
		fxApplyCount = 0;
		goodFxCount = 0;
		badFxCount = 0;
		string fxIconName = string.Empty;
		for (int i = 0; i < buffCount; ++ i)
		{			
			// Entries with zero turns left or a hidden icon take no slot and are not counted.
			if ((_applyBuffLists[i].byContinueTurn) == 0)
				continue;

			if (GetFxDisplayIcon(_applyBuffLists[i].wFxIndex, _applyBuffLists[i].byFxAttr) == false)
				continue;				

			CreateFxIcon(fxApplyCount);

			// A turn value of 99 shows no number.
			if (_applyBuffLists[i].byContinueTurn == 99)
			{
				fxIconLists[fxApplyCount].duration.text = string.Empty;
			}
			else
			{
				fxIconLists[fxApplyCount].duration.text = (_applyBuffLists[i].byContinueTurn).ToString();
			}

			TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE fxBuffDebuffType = GetFxBuffDebuffType(_applyBuffLists[i].wFxIndex, _applyBuffLists[i].byFxAttr);
			// Types other than BUFF and DEBUFF still get an icon but are counted in neither tally.
			if (fxBuffDebuffType == TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE.BUFF)
				goodFxCount++;
			else if (fxBuffDebuffType  == TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE.DEBUFF)
				badFxCount++;
           
			fxIconName = GetFxIconBundleName(_applyBuffLists[i].wFxIndex, _applyBuffLists[i].byFxAttr);
			// When the name has no sprite in ccIcon, the slot keeps whatever sprite it last held.
			if(CrowdControlFXManager.ccIcon.ContainsKey(fxIconName))
			{
				fxIconLists[fxApplyCount].icon.sprite = CrowdControlFXManager.ccIcon[fxIconName];
			}
			fxApplyCount++;
		}

		// Crowd-control entries fill slots after the buffs, since fxApplyCount is not reset
		// between the two loops.
		int ccCount = _applyCCLists.Count;
		for (int i = 0; i < ccCount; ++ i)
		{						
			if ((_applyCCLists[i].byContinueTurn) == 0)
				continue;			

			if (GetFxDisplayIcon(_applyCCLists[i].wFxIndex, _applyCCLists[i].byFxAttr) == false)
				continue;			

			CreateFxIcon(fxApplyCount);

			if (_applyCCLists[i].byContinueTurn == 99)
			{
				fxIconLists[fxApplyCount].duration.text = string.Empty;
			}
			else
			{
				fxIconLists[fxApplyCount].duration.text = (_applyCCLists[i].byContinueTurn).ToString();
			}

			TypeFXCCEFFECTTYPE.FX_CC_EFFECT_TYPE fxCCEffectType = GetFxCCEffectType(_applyCCLists[i].wFxIndex, _applyCCLists[i].byFxAttr);
			// Same tallying as the buff loop, but read from the CC effect-type column.
			if (fxCCEffectType == TypeFXCCEFFECTTYPE.FX_CC_EFFECT_TYPE.BUFF)
				goodFxCount++;
			else if (fxCCEffectType  == TypeFXCCEFFECTTYPE.FX_CC_EFFECT_TYPE.DEBUFF)
				badFxCount++;

			fxIconName = GetFxIconBundleName(_applyCCLists[i].wFxIndex, _applyCCLists[i].byFxAttr);
			if(CrowdControlFXManager.ccIcon.ContainsKey(fxIconName))
			{
				fxIconLists[fxApplyCount].icon.sprite = CrowdControlFXManager.ccIcon[fxIconName];
			}
             
			fxApplyCount++;
		}
	}

	/// <summary>
	/// Fills slots from generic effect entries with durations only: no sprite is assigned here, and
	/// the good and bad tallies are zeroed and stay at zero.
	/// </summary>
	public void SetFxIcon(List<NetApplyFxInfo> _fxInfo)
	{		
		ShowFxIconGroup(false);
		int fxCount = _fxInfo.Count;
		string fxIconName = string.Empty;
		fxApplyCount = 0;
		goodFxCount = 0;
		badFxCount = 0;
		for (int i = 0; i < fxCount; ++i)
		{			
			if ((_fxInfo[i].skillfxRemainTurn) == 0)
				continue;

			CreateFxIcon(fxApplyCount);
			// A remaining turn equal to PublicCore.kLimitlessTurn shows no number.
			if (_fxInfo[i].skillfxRemainTurn == PublicCore.kLimitlessTurn)
			{
				fxIconLists[fxApplyCount].duration.text = string.Empty;
			}
			else
			{
				fxIconLists[fxApplyCount].duration.text = (_fxInfo[i].skillfxRemainTurn).ToString();				
			}

			fxIconName = ClientTableDataBaseDefine.FxResult.GetStringColumn(_fxInfo[i].skillfxId, FieldFxResult.FIELD.ICON_JR_BUNDLENAME, false);
			if(CrowdControlFXManager.ccLists.ContainsKey(fxIconName))
			{
			}

			fxApplyCount++;
		}
	}

	public void SetDurationEffectIcon(Sprite _effectIcon, int duration)
	{		
		ShowFxIconGroup(false);		
		// Loops over the pool size rather than fxApplyCount, so every icon created so far shows
		// this sprite and duration, no new icon is made, and an empty pool shows nothing.
		for (int i = 0; i < fxIconCreateCount; ++i)
		{
			CreateFxIcon(i);
			fxIconLists[i].duration.text = duration.ToString();
			fxIconLists[i].icon.sprite = _effectIcon;
		}			
	}
}
