/*
 * Shows a battle panel for the unit a skill is aimed at: its portrait, HP and shield gauges, a
 * predicted damage number and a hit rate for the source unit's current skill. Show drives the
 * panel. It slides the panel in or out with a TweenPosition, fills the portrait and gauges, then
 * calls GetSkillExpectDamage and GetSkillHitRate. GetSkillExpectDamage combines skill table values
 * with defense and with the height, attribute and buff modifiers from the three helper rate
 * methods. It also stores the shown skill in currentShowSkillId, which Show reads on later calls
 * and clears on hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UIBattleTargetWindow : MonoBehaviour 
{
    public BattleUnitPortrait		unitPortrait;

	public Text						hpValueText;
	public Text						shieldValueText;
	public Image					hpGauge;
	public Image					shieldGauge;

	public Text						expectDmgText;
    public Text                     hitRate;

    public Image                    synastryIcon;
    public Image                    heightIcon;

	/// <summary>
	/// Taken from this same GameObject in Awake, so tp.gameObject is the panel itself. Show
	/// activates it and plays it forward to open or in reverse to close.
	/// </summary>
	private TweenPosition			tp;
	/// <summary>
	/// Unit currently shown. Show returns early when asked to show the same target again, and
	/// hiding resets it to null.
	/// </summary>
	private UnitBase				displayUnit;

	/// <summary>
	/// Skill id written by GetSkillExpectDamage and reset to 0 on hide; 0 means no skill recorded
	/// yet. While it differs from the source's current skill, Show refreshes the contents without
	/// replaying the slide-in tween.
	/// </summary>
	private uint					currentShowSkillId;
	
	void Awake()
	{
		tp = gameObject.GetComponent<TweenPosition>();
		// Starts hidden; Show reactivates it when needed.
		gameObject.SetActive(false);
	    
	}

	public void Show(bool _show, UnitBase _source, UnitBase _target = null)
	{
		// Targeting a unit of the source's own team never opens the panel. If the panel is already
		// visible the call turns into a hide, otherwise nothing happens.
		if(_source && _target && _source.teamIndex == _target.teamIndex && _show)
		{
			if(tp.gameObject.activeSelf)
			{
				_show = false;
			}
			else
			{
				return;
			}
		}

		if(_show)
		{
            if( _source.Attack == null)
            {
                return;
            }
            if( _source.Attack.CurrentSkill == null)
            {
                return;
            }
            // The same-target check and the tween run only when no skill is recorded or the source
            // still uses the recorded skill. After a skill change the panel stays where it is and
            // only its contents are refreshed below.
            if( currentShowSkillId == 0 || _source.Attack.CurrentSkill.uSkillID == currentShowSkillId)
            {
                // Repeating the call for the unit already shown leaves the panel untouched.
                if (_target == displayUnit)
				{
					return;
				}
	
				// A null target or a totem never opens the panel.
				if(_target == null || _target.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.kTotem)
				{
					return;
				}
				
				if(tp)
				{
					tp.gameObject.SetActive(true);
					// A positive amountPerDelta means the tween last ran forward, so it is rewound
					// first to replay the slide-in from its start.
					if (tp.amountPerDelta > 0f)
					{
						tp.ResetToBeginning();
					}
					
					tp.PlayForward();
				}
			}

            // The skill-changed path reaches here without the null check above, so the target is
            // checked again before use.
            if (_target == null)
            {
                return;
            }
            this.displayUnit = _target;
				
			unitPortrait.SetUnitFace(_target.faceIcon);
			
			SetUnitHP(displayUnit.Health.HP, displayUnit.Health.MaxHP);
			SetUnitShield(displayUnit.Health.Shield, displayUnit.Health.MaxShield);
            // The attribute enum is passed as its integer value.
            int attr_index = (int)displayUnit.AttributeType;
            unitPortrait.SetUnitAttribute(attr_index);
			unitPortrait.SetStarRank(_target.starRank);
            unitPortrait.SetUnitLV(_target.level);

            // This call also stores the current skill id in currentShowSkillId, which steers the
            // next Show call.
            int expectDmg = GetSkillExpectDamage(_source, _target);
            
			expectDmgText.text = expectDmg.ToString();

            int skillHitrate = GetSkillHitRate(_source);
            hitRate.text = skillHitrate.ToString();
			
		}
		else
		{

			if(tp)
			{
				// The object has to be active for the reverse tween to play, even if the panel was
				// already hidden.
				tp.gameObject.SetActive(true);
				tp.PlayReverse();
			}
			displayUnit = null;
            // Clearing the id lets the next Show play the slide-in again for any skill.
            currentShowSkillId = 0;
		}
	}

   
    /// <summary>
    /// Sums predicted damage over each nonzero entry of the current skill's AttackFxIDs, but only
    /// for hero sources; other unit types, a null source, a missing Attack or no current skill give
    /// 0. Real-damage entries add their table ATTACK_VALUE unchanged, and other entries are scaled
    /// by defense, then by rates. Example: attack 500 against defense 250 gives 500*1000/1250 =
    /// 400. Height +1 and attribute +25 then give 400 + 400*26/100 = 504, and a buff of 10 gives
    /// 504 + 50 = 554. Every step uses integer division, which truncates.
    /// </summary>
    public int GetSkillExpectDamage(UnitBase _src, UnitBase _tar)
    {
        int retValue = 0;

        if (_src == null)
       {
            return retValue;
       }
        if (_src.Attack == null)
        {
            return retValue;
        }
        if (_src.Attack.CurrentSkill)
        {
            // Set before the hero check, so non-hero sources also record their skill for Show.
            currentShowSkillId = _src.Attack.CurrentSkill.uSkillID;


            int attackFxIDLen = _src.Attack.CurrentSkill.AttackFxIDs.Length;

            uint skillFxIndex = 0;
            UnitBase damageTarget = null;


            //  몬스터 토템은 제외
            if( _src.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.kHero)
            {
                for (int i = 0; i < attackFxIDLen; ++i)
                {

                    if (_src.Attack.CurrentSkill.AttackFxIDs[i] > 0)
                    {
                        skillFxIndex = _src.Attack.CurrentSkill.AttackFxIDs[i];

                        TypeFXDAMAGETYPE.FX_DAMAGE_TYPE damage_type = (TypeFXDAMAGETYPE.FX_DAMAGE_TYPE)ClientTableDataBaseDefine.Skill_Attack.GetIntColumn(skillFxIndex, FieldAttack.FIELD.ATTACK_DAMAGE_TYPE);

                        if (damage_type == TypeFXDAMAGETYPE.FX_DAMAGE_TYPE.kRealDamage)
                        {
                            retValue += ClientTableDataBaseDefine.Skill_Attack.GetIntColumn(skillFxIndex, FieldAttack.FIELD.ATTACK_VALUE);
                        }
                        else
                        {
                            int attackValue = ClientTableDataBaseDefine.Skill_Attack.GetIntColumn(skillFxIndex, FieldAttack.FIELD.ATTACK_VALUE);

                            // A zero or negative table value means the damage is derived from a
                            // stat instead: the consult value times ATTACK_VALUE_RATE percent. For
                            // example, an attack stat of 800 at rate 150 gives 1200.
                            if (attackValue <= 0)
                            {
                                TypeFXCONSULTTARGET.FX_CONSULT_TARGET consultType = (TypeFXCONSULTTARGET.FX_CONSULT_TARGET)ClientTableDataBaseDefine.Skill_Attack.GetIntColumn(skillFxIndex, FieldAttack.FIELD.ATTACK_TARGET);
                                // kEnemy reads stats from the target, kAlly from the source
                                // itself.
                                if ( consultType == TypeFXCONSULTTARGET.FX_CONSULT_TARGET.kEnemy )
                                {
                                    damageTarget =_tar;
                                }
                                else if (consultType == TypeFXCONSULTTARGET.FX_CONSULT_TARGET.kAlly )
                                {
                                    damageTarget =_src;
                                }


                                int consultValue = 0;

                                TypeFXATTACKVALUETYPE.FX_ATTACK_VALUE_TYPE valueType = (TypeFXATTACKVALUETYPE.FX_ATTACK_VALUE_TYPE)ClientTableDataBaseDefine.Skill_Attack.GetIntColumn(skillFxIndex, FieldAttack.FIELD.ATTACK_CONSULT_VALUE);
                                if (valueType == TypeFXATTACKVALUETYPE.FX_ATTACK_VALUE_TYPE.kAttack)
                                {
                                    consultValue = damageTarget.GetStatusValue (TypeUNITSTATUS.UNIT_STATUS.ATTACK);
                                }
                                else if (valueType == TypeFXATTACKVALUETYPE.FX_ATTACK_VALUE_TYPE.kPower)
                                {
                                    consultValue = damageTarget.GetStatusValue (TypeUNITSTATUS.UNIT_STATUS.POWER);

                                }
                                else if (valueType == TypeFXATTACKVALUETYPE.FX_ATTACK_VALUE_TYPE.kDefense)
                                {
                                    consultValue = damageTarget.GetStatusValue (TypeUNITSTATUS.UNIT_STATUS.DEFENSE);
                                }
                                else if (valueType == TypeFXATTACKVALUETYPE.FX_ATTACK_VALUE_TYPE.kHP)
                                {
                                    consultValue = damageTarget.GetStatusValue (TypeUNITSTATUS.UNIT_STATUS.HP);
                                }
                                else if (valueType == TypeFXATTACKVALUETYPE.FX_ATTACK_VALUE_TYPE.kAbHP)
                                {
                                    consultValue = damageTarget.Health.HP;
                                }
                                else if (valueType == TypeFXATTACKVALUETYPE.FX_ATTACK_VALUE_TYPE.kAbHPToMaxHP)
                                {
                                    // HP status minus current HP, i.e. the HP already lost.
                                    consultValue = (damageTarget.GetStatusValue (TypeUNITSTATUS.UNIT_STATUS.HP) - damageTarget.Health.HP);
                                }

                                int consultRate = ClientTableDataBaseDefine.Skill_Attack.GetIntColumn(skillFxIndex, FieldAttack.FIELD.ATTACK_VALUE_RATE);

                                attackValue = (consultValue * consultRate) / 100;
                            }

                            int defenseValue = _tar.GetStatusValue(TypeUNITSTATUS.UNIT_STATUS.DEFENSE);


                            // Defense scales damage by 1000/(1000+defense): defense 1000 halves
                            // it, and defense 0 leaves it whole.
                            int attackResultValue =  (attackValue * 1000 / (1000 + defenseValue));

                            int heightRandValue = 0;
                            int attibuteRate = 0;
                            int buffRate = 0;
                            int buffRate2 = 0;

                            // Height, attribute and buff modifiers apply only when both units
                            // stand on a tile; otherwise they stay 0 and only defense counts.
                            if( _src.currentTile && _tar.currentTile)
                            {
                                heightRandValue =  GetHeightCorrectionRate(_src.currentTile.h, _tar.currentTile.h);

                                attibuteRate = GetAttributeCorrectionRate(_src.AttributeType, _tar.AttributeType);

                                buffRate = GetBuffRate(_src, true);
                                buffRate2 = GetBuffRate(_tar, false);
                            }
                            // Height and attribute percentages are added and applied in one step.
                            // The buff step then applies to that result, so the two steps
                            // compound.
                            attackResultValue = attackResultValue + ((attackResultValue * (heightRandValue + attibuteRate)) / 100);
                            // The attacker's kDamage total raises damage and the target's
                            // kDefenseBorken total from GetBuffRate is subtracted, so a negative
                            // total on the target raises damage.
                            attackResultValue = attackResultValue + ((attackResultValue * (buffRate - buffRate2)) / 100);
                            retValue += attackResultValue;
                        }
                    }
                }
            }     
        }
        return retValue;
    }
    /// <summary>
    /// One percent per 20 height units above the target, truncated toward zero. A difference of 30
    /// gives 1.5, cast to 1; 10 gives 0; -30 gives -1.
    /// </summary>
    public int GetHeightCorrectionRate(int _srcHeight, int _tarHeight)
    {
        return (int)((_srcHeight - _tarHeight) * (0.01f) * (5f));
    }

    /// <summary>
    /// Percent damage change for an attribute pair. Red gains 25 against Blue, Blue against Green
    /// and Green against Red, and each loses 25 the other way round. Light and Dark each lose 25
    /// against the other. Equal attributes and all other pairs give 0.
    /// </summary>
    public int GetAttributeCorrectionRate(TypeATTRIBUTE.ATTRIBUTE _srcAttribute, TypeATTRIBUTE.ATTRIBUTE _tarAttribute)
    {
        if(_srcAttribute == _tarAttribute)
        {
            return 0;
        }

        if(_srcAttribute == TypeATTRIBUTE.ATTRIBUTE.kRed)
        {
            if(_tarAttribute == TypeATTRIBUTE.ATTRIBUTE.kGreen)
            {
                return -25;
            }
            else if(_tarAttribute == TypeATTRIBUTE.ATTRIBUTE.kBlue)
            {
                return 25;
            }

            return 0;
        }
        else if (_srcAttribute == TypeATTRIBUTE.ATTRIBUTE.kGreen)
        {
            if(_tarAttribute == TypeATTRIBUTE.ATTRIBUTE.kRed)
            {
                return 25 ;
            }
            else if(_tarAttribute == TypeATTRIBUTE.ATTRIBUTE.kBlue)
            {
                return -25;
            }
            return 0;
        }
        else if (_srcAttribute == TypeATTRIBUTE.ATTRIBUTE.kBlue)
        {
            if(_tarAttribute == TypeATTRIBUTE.ATTRIBUTE.kRed)
            {
                return -25;
            }
            else if (_tarAttribute == TypeATTRIBUTE.ATTRIBUTE.kGreen)
            {
                return 25;
            }
            return 0;
        }
        else if (_srcAttribute == TypeATTRIBUTE.ATTRIBUTE.kLight)
        {
            if(_tarAttribute == TypeATTRIBUTE.ATTRIBUTE.kDark)
            {
                return -25;
            }
            return 0;
        }
        else if (_srcAttribute == TypeATTRIBUTE.ATTRIBUTE.kDark)
        {
            if (_tarAttribute == TypeATTRIBUTE.ATTRIBUTE.kLight)
            {
                return -25;
            }
            return 0;
        }

        return 0 ;
    }


    /// <summary>
    /// Nets the unit's applied buff entries as a percent. With _attacker true only kDamage entries
    /// count, otherwise only kDefenseBorken entries. Buff-kind entries add BUFF_VALUE and others
    /// subtract it, so a 20 buff and a 5 debuff give 15. Entries with byFxAttr 2 are read from
    /// Skill_Buff and those with 5 from Skill_Buff_Monster. Entries with any other byFxAttr or a
    /// zero wFxIndex are skipped, and a null unit or Health gives 0.
    /// </summary>
    public int GetBuffRate(UnitBase _unit, bool _attacker = false)
    {
        int retValue = 0 ;

        if( _unit == null || _unit.Health == null)
        {
            return retValue;
        }

        {
            TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE buff_debuff = TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE.kBuff;

            int buffLen = _unit.Health.applyBuffLists.Count;
            
            for (int i = 0; i < buffLen; ++i)
            {
                if (_unit.Health.applyBuffLists[i].wFxIndex > 0)
                {
                    if (_unit.Health.applyBuffLists[i].byFxAttr == 2)
                    {
                        TypeFXVALUETYPE.FX_VALUE_TYPE buff_type = (TypeFXVALUETYPE.FX_VALUE_TYPE)ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuff.FIELD.BUFF_TYPE);
                        
                        if (_attacker)
                        {
                            if (buff_type == TypeFXVALUETYPE.FX_VALUE_TYPE.kDamage)
                            {
                                buff_debuff = (TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE)ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuff.FIELD.IS_BUFF_DEBUFF);
                                if (buff_debuff == TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE.kBuff)
                                {
                                    retValue += ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuff.FIELD.BUFF_VALUE);
                                }
                                else
                                {

                                    retValue -= ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuff.FIELD.BUFF_VALUE);
                                }
                            }
                        }
                        else
                        {
                            if (buff_type == TypeFXVALUETYPE.FX_VALUE_TYPE.kDefenseBorken)
                            {
                                buff_debuff = (TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE)ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuff.FIELD.IS_BUFF_DEBUFF);
                                if (buff_debuff == TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE.kBuff)
                                {
                                    retValue += ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuff.FIELD.BUFF_VALUE);
                                }
                                else
                                {

                                    retValue -= ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuff.FIELD.BUFF_VALUE);

                                }
                            }
                        }
                    }
                    else if (_unit.Health.applyBuffLists[i].byFxAttr == 5)
                    {
                        TypeFXVALUETYPE.FX_VALUE_TYPE buff_type = (TypeFXVALUETYPE.FX_VALUE_TYPE)ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuffMonster.FIELD.BUFF_TYPE);
                        if (_attacker)
                        {
                            if (buff_type == TypeFXVALUETYPE.FX_VALUE_TYPE.kDamage)
                            {
                                buff_debuff = (TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE)ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuffMonster.FIELD.IS_BUFF_DEBUFF);
                                if (buff_debuff == TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE.kBuff)
                                {
                                    retValue += ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuffMonster.FIELD.BUFF_VALUE);
                                }
                                else
                                {

                                    retValue -= ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuffMonster.FIELD.BUFF_VALUE);
                                }
                            }
                        }
                        else
                        {
                            if (buff_type == TypeFXVALUETYPE.FX_VALUE_TYPE.kDefenseBorken)
                            {
                                buff_debuff = (TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE)ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuffMonster.FIELD.IS_BUFF_DEBUFF);
                                if (buff_debuff == TypeFXBUFFDEBUFFTYPE.FX_BUFF_DEBUFF_TYPE.kBuff)
                                {
                                    retValue += ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuffMonster.FIELD.BUFF_VALUE);
                                }
                                else
                                {

                                    retValue -= ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(_unit.Health.applyBuffLists[i].wFxIndex, FieldBuffMonster.FIELD.BUFF_VALUE);

                                }
                            }
                        }
                     }
                }
            }
        }

        return retValue;
    }

    /// <summary>
    /// Starts at 100 and keeps it unless the source exists and has Attack and a current skill. Only
    /// the first BuffFxIDs entry is consulted, and the first CCFxIDs entry only when that one is
    /// zero. Heroes read Skill_Buff and Skill_CC, every other unit type reads the monster tables.
    /// Both arrays need at least one element.
    /// </summary>
    public int GetSkillHitRate(UnitBase _src)
    {
        int retValue = 100;

        if (_src == null)
        {
            return retValue;
        }
        if (_src.Attack == null)
        {
            return retValue;
        }
        if (_src.Attack.CurrentSkill)
        {
            if (_src.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.kHero)
            {
                
                if (_src.Attack.CurrentSkill.BuffFxIDs[0] > 0)
                {
                    retValue = ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(_src.Attack.CurrentSkill.BuffFxIDs[0], FieldBuff.FIELD.TARGET_BEHAVIOUR_RATE);
                }
                else if (_src.Attack.CurrentSkill.CCFxIDs[0] > 0)
                {
                        retValue = ClientTableDataBaseDefine.Skill_CC.GetIntColumn(_src.Attack.CurrentSkill.CCFxIDs[0], FieldCC.FIELD.TARGET_BEHAVIOUR_RATE);
                }
                    
             }
            else
            {
                if (_src.Attack.CurrentSkill.BuffFxIDs[0] > 0)
                {
                    retValue = ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(_src.Attack.CurrentSkill.BuffFxIDs[0], FieldBuffMonster.FIELD.TARGET_BEHAVIOUR_RATE);
                }
                else if (_src.Attack.CurrentSkill.CCFxIDs[0] > 0)
                {
                    retValue = ClientTableDataBaseDefine.Skill_CC_Monster.GetIntColumn(_src.Attack.CurrentSkill.CCFxIDs[0], FieldCCMonster.FIELD.TARGET_BEHAVIOUR_RATE);
                }

             }
        }

        return retValue;
    }

	


	/// <summary>
	/// Writes "hp/max" and fills the gauge with the ratio, so 350 of 1000 gives 0.35. A max of 0
	/// empties the gauge instead of dividing by zero.
	/// </summary>
	public void SetUnitHP(int _hp, int _maxHP)
	{
		StringBuilder sb = new StringBuilder();

		sb.AppendFormat ("{0}/{1}", _hp, _maxHP);
		
		hpValueText.text = sb.ToString();

		if (_maxHP > 0)
        {
			hpGauge.fillAmount = (float)((float)_hp / (float)_maxHP);
        }
		else
		{
			hpGauge.fillAmount = 0.0f;
		}
	}

    /// <summary>
    /// Same layout as SetUnitHP, for the shield's unsigned values.
    /// </summary>
    public void SetUnitShield(uint _shiled, uint _maxShield)
	{
		StringBuilder sb = new StringBuilder();
        sb.AppendFormat("{0}/{1}", _shiled, _maxShield);

		shieldValueText.text = sb.ToString();
        if (_maxShield > 0)
        {
            shieldGauge.fillAmount = (float)((float)_shiled / (float)_maxShield);
        }
        else
        {
			shieldGauge.fillAmount = 0.0f;
        }
	}
}
