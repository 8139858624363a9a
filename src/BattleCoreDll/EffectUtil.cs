/*
 * Computes final damage values for battle effects and rolls the random critical and block checks.
 * Physical and magical damage take the same path. First come the critical roll and the defense
 * reduction, unless the hit is true damage. Then either a critical bonus or a block roll and
 * reduction, a floor of 1, a height term from the two heroes' tiles and an attribute term from
 * their attribute types. The float result comes back while the damage flag, passed by ref, is
 * rewritten to name what happened; EffectBaseDamage reaches this through the context's _util,
 * which EffectDepotMgr gives its error log.
 */
using System;

namespace BattleCoreDll
{
    internal class EffectUtil
    {
        /// <summary>
        /// Set from outside the class (EffectDepotMgr sets it on the context's instance). The
        /// null-input checks and the attribute lookup log through it.
        /// </summary>
        public ErrorLog _errorLog;

        /// <summary>
        /// Static, so every EffectUtil instance draws its critical and block rolls from one shared
        /// sequence.
        /// </summary>
        private static Random _random = new Random();

        public EffectUtil()
        {

        }

        //-------------------------------------------Calc Process Damage-------------------------------------
        public float ProcessPhysicalDamage(float damage, bool trueDamage, ref PublicCore_DamageFlag damageType, ref HeroData.HeroInfo attackerInfo, ref HeroData.HeroInfo targetInfo, ref MapCore mapCore)
        {
            // Only PHYDAMAGE input is processed. Any other flag, or a zero value at the next
            // check, comes back unchanged with the flag untouched. Below, the flag can be
            // rewritten to TRUEDAMAGE and then to CRITICAL or BLOCK, and the last write wins.
            if (damageType != PublicCore_DamageFlag.PHYDAMAGE)
            {
                return damage;
            }

            if (damage == 0)
            {
                return damage;
            }

            // The critical roll happens before defense. A forced-critical flag on the attacker is
            // consumed by this roll whatever happens to the value afterwards.
            bool result = this.ProcessCritical(ref attackerInfo, ref targetInfo);

            if (trueDamage == false)
            {
                // Defense applies only when trueDamage is false. With trueDamage the value goes on
                // unreduced and the flag becomes TRUEDAMAGE.
                damage = this.ProcessPhyDefenseDamage(ref targetInfo, ref attackerInfo, damage);
            }
            else
            {
                damageType = PublicCore_DamageFlag.TRUEDAMAGE;
            }

            // A critical replaces the block roll, so one hit is never both, and a true-damage
            // critical ends up flagged CRITICAL.
            if (result)
            {
                damageType = PublicCore_DamageFlag.CRITICAL;
                damage = this.ProcessCriticalDamage(ref attackerInfo, damage);
            }
            else
            {
                // The block roll happens only for non-critical hits. A successful block overwrites
                // the flag with BLOCK, even a TRUEDAMAGE flag.
                bool bBlock = this.ProcessBlock(ref targetInfo);
                if (bBlock)
                {
                    damageType = PublicCore_DamageFlag.BLOCK;
                    damage = this.ProcessBlockDamage(ref targetInfo, damage);
                }
            }

            // Floors the value at 1 before the height and attribute terms, and both of those terms
            // are scaled by this floored value.
            damage = Math.Max(damage, 1f);

            // The height difference is the attacker's tile minus the target's tile.
            // Convert.ToInt32 rounds it to a whole number of kBaseHeightValue steps, with halves
            // rounding to even.
            float fHeight = mapCore.GetTileHeight(attackerInfo._currentTileIndex) - mapCore.GetTileHeight(targetInfo._currentTileIndex);
            if (fHeight != 0)
            {
                float fHeightV = Convert.ToInt32(fHeight / PublicCore.kBaseHeightValue);
                fHeight = damage * (fHeightV * PublicCore.kHeightDamageRate);
                // A positive height term is dropped, so height can only lower the result or leave
                // it unchanged.
                if (fHeight > 0)
                {
                    fHeight = 0;
                }
            }

            // The attribute factor is a fraction of the floored value added on top, and a factor
            // of 0 leaves the value unchanged. The sum is not floored again, so a negative height
            // or attribute term can bring the result below 1.
            float fAttributeRateValue = this.ProcessAttributeDamageRateValue(attackerInfo._attribute_type, targetInfo._attribute_type);
            fAttributeRateValue = damage * fAttributeRateValue;

            return (damage + fHeight + fAttributeRateValue);
        }

        /// <summary>
        /// Same steps as ProcessPhysicalDamage, but it acts only on MAGDAMAGE input and uses
        /// REDUCE_MAG_DAMAGE as the final defense factor. Defense itself still comes from
        /// ProcessDefense, the same ARMOR-based figure the physical path uses.
        /// </summary>
        public float ProcessMagicalDamage(float damage, bool trueDamage, ref PublicCore_DamageFlag damageType, ref HeroData.HeroInfo attackerInfo, ref HeroData.HeroInfo targetInfo, ref MapCore mapCore)
        {
            if (damageType != PublicCore_DamageFlag.MAGDAMAGE)
            {
                return damage;
            }

            if (damage == 0)
            {
                return damage;
            }

            bool result = this.ProcessCritical(ref attackerInfo, ref targetInfo);

            if (trueDamage == false)
            {
                damage = this.ProcessMagDefenseDamage(ref targetInfo, ref attackerInfo, damage);
            }
            else
            {
                damageType = PublicCore_DamageFlag.TRUEDAMAGE;
            }

            if (result)
            {
                damageType = PublicCore_DamageFlag.CRITICAL;
                damage = this.ProcessCriticalDamage(ref attackerInfo, damage);
            }
            else
            {
                bool bBlock = this.ProcessBlock(ref targetInfo);
                if (bBlock)
                {
                    damageType = PublicCore_DamageFlag.BLOCK;
                    damage = this.ProcessBlockDamage(ref targetInfo, damage);
                }
            }

            damage = Math.Max(damage, 1f);

            float fHeight = mapCore.GetTileHeight(attackerInfo._currentTileIndex) - mapCore.GetTileHeight(targetInfo._currentTileIndex);
            if (fHeight != 0)
            {
                float fHeightV = Convert.ToInt32(fHeight / PublicCore.kBaseHeightValue);
                fHeight = damage * (fHeightV * PublicCore.kHeightDamageRate);
                if (fHeight > 0)
                {
                    fHeight = 0;
                }
            }

            float fAttributeRateValue = this.ProcessAttributeDamageRateValue(attackerInfo._attribute_type, targetInfo._attribute_type);
            fAttributeRateValue = damage * fAttributeRateValue;

            return (damage + fHeight + fAttributeRateValue);
        }

        /// <summary>
        /// Gives the fraction of damage added for an attacker and target attribute pair; the caller
        /// multiplies it by damage. Same or neutral pairs give 0. GOLD, WOOD and WATER each have
        /// one target listed for kAttributeWeakness, and their default branch gives
        /// kAttributeStrength. EARTH and THUNDER give kAttributeStrength against each other and
        /// kAttributeWeakness in their default branch.
        /// </summary>
        public float ProcessAttributeDamageRateValue(TypeATTRIBUTE.ATTRIBUTE attackerAttribute, TypeATTRIBUTE.ATTRIBUTE targetAttribute)
        {
            switch (attackerAttribute)
            {
                // none and fault state
                case TypeATTRIBUTE.ATTRIBUTE.NONE:
                case TypeATTRIBUTE.ATTRIBUTE.FAULT:
                    {
                        // NONE and FAULT attackers get 0 against NONE or FAULT targets and
                        // kAttributeWeakness against every other target value.
                        switch (targetAttribute)
                        {
                            case TypeATTRIBUTE.ATTRIBUTE.NONE:
                            case TypeATTRIBUTE.ATTRIBUTE.FAULT:
                                {
                                    return 0;
                                }
                            default:
                                {
                                    return PublicCore.kAttributeWeakness;
                                }
                        }
                    }
                // gold state
                case TypeATTRIBUTE.ATTRIBUTE.GOLD:
                    {
                        switch (targetAttribute)
                        {
                            case TypeATTRIBUTE.ATTRIBUTE.NONE:      // gold to none
                            case TypeATTRIBUTE.ATTRIBUTE.GOLD:      // gold to gold
                            case TypeATTRIBUTE.ATTRIBUTE.EARTH:     // gold to earth
                            case TypeATTRIBUTE.ATTRIBUTE.THUNDER:   // gold to thunder
                            case TypeATTRIBUTE.ATTRIBUTE.FAULT:     // gold to fault
                                {
                                    return 0;
                                }
                            case TypeATTRIBUTE.ATTRIBUTE.WOOD:      // gold to wood
                                {
                                    return PublicCore.kAttributeWeakness;
                                }
                            // The default branch answers WATER and any target value not listed
                            // above.
                            default:                                                // gold to water
                                {
                                    return PublicCore.kAttributeStrength;
                                }
                        }
                    }
                // wood state
                case TypeATTRIBUTE.ATTRIBUTE.WOOD:
                    {
                        switch (targetAttribute)
                        {
                            case TypeATTRIBUTE.ATTRIBUTE.NONE:      // wood to none
                            case TypeATTRIBUTE.ATTRIBUTE.WOOD:      // wood to wood
                            case TypeATTRIBUTE.ATTRIBUTE.EARTH:     // wood to earth
                            case TypeATTRIBUTE.ATTRIBUTE.THUNDER:   // wood to thunder
                            case TypeATTRIBUTE.ATTRIBUTE.FAULT:     // wood to fault
                                {
                                    return 0;
                                }
                            case TypeATTRIBUTE.ATTRIBUTE.WATER:     // wood to water
                                {
                                    return PublicCore.kAttributeWeakness;
                                }
                            default:                                                // wood to gold
                                {
                                    return PublicCore.kAttributeStrength;
                                }
                        }
                    }
                // water state
                case TypeATTRIBUTE.ATTRIBUTE.WATER:
                    {
                        switch (targetAttribute)
                        {
                            case TypeATTRIBUTE.ATTRIBUTE.NONE:      // water to none
                            case TypeATTRIBUTE.ATTRIBUTE.WATER:     // water to water
                            case TypeATTRIBUTE.ATTRIBUTE.EARTH:     // water to earth
                            case TypeATTRIBUTE.ATTRIBUTE.THUNDER:   // water to thunder
                            case TypeATTRIBUTE.ATTRIBUTE.FAULT:     // water to fault
                                {
                                    return 0;
                                }
                            case TypeATTRIBUTE.ATTRIBUTE.GOLD:      // water to gold
                                {
                                    return PublicCore.kAttributeWeakness;
                                }
                            default:                                                // water to wood
                                {
                                    return PublicCore.kAttributeStrength;
                                }
                        }
                    }
                // earth state
                case TypeATTRIBUTE.ATTRIBUTE.EARTH:
                    {
                        switch (targetAttribute)
                        {
                            case TypeATTRIBUTE.ATTRIBUTE.NONE:      // earth to none
                            case TypeATTRIBUTE.ATTRIBUTE.GOLD:      // earth to gold
                            case TypeATTRIBUTE.ATTRIBUTE.WOOD:      // earth to wood
                            case TypeATTRIBUTE.ATTRIBUTE.WATER:     // earth to water
                            case TypeATTRIBUTE.ATTRIBUTE.EARTH:     // earth to earth
                            case TypeATTRIBUTE.ATTRIBUTE.FAULT:     // earth to fault
                                {
                                    return 0;
                                }
                            case TypeATTRIBUTE.ATTRIBUTE.THUNDER:   // earth to thunder
                                {
                                    return PublicCore.kAttributeStrength;
                                }
                            default:
                                {
                                    return PublicCore.kAttributeWeakness;
                                }
                        }
                    }
                // thunder state
                case TypeATTRIBUTE.ATTRIBUTE.THUNDER:
                    {
                        switch (targetAttribute)
                        {
                            case TypeATTRIBUTE.ATTRIBUTE.NONE:      // thunder to none
                            case TypeATTRIBUTE.ATTRIBUTE.GOLD:      // thunder to gold
                            case TypeATTRIBUTE.ATTRIBUTE.WOOD:      // thunder to wood
                            case TypeATTRIBUTE.ATTRIBUTE.WATER:     // thunder to water
                            case TypeATTRIBUTE.ATTRIBUTE.THUNDER:   // thunder to thunder
                            case TypeATTRIBUTE.ATTRIBUTE.FAULT:     // thunder to fault
                                {
                                    return 0;
                                }
                            case TypeATTRIBUTE.ATTRIBUTE.EARTH:     // thunder to earth
                                {
                                    return PublicCore.kAttributeStrength;
                                }
                            default:
                                {
                                    return PublicCore.kAttributeWeakness;
                                }
                        }
                    }
                // An attacker value outside the listed cases logs an assert and returns 100. The
                // caller multiplies this by the floored value and adds it, so that value is added
                // 100 times over.
                default:
                    break;
            }
            this._errorLog.AssertLog("Cur Attacker Attribute Type Error");
            return 100;
        }

        /// <summary>
        /// Rolls whether an attack is critical. A forced flag on the attacker wins first and is
        /// reset, so it forces only one critical. A forced flag on the target wins next and is left
        /// set here, so it keeps forcing criticals. A null attacker logs an assert and is never
        /// critical.
        /// </summary>
        public bool ProcessCritical(ref HeroData.HeroInfo attackerHeroInfo, ref HeroData.HeroInfo targetHeroInfo)
        {
            bool bCritical = false;
            if (attackerHeroInfo == null)
            {
                this._errorLog.AssertLog("attackerHeroInfo Null");
                return bCritical;
            }

            if (attackerHeroInfo._attackerMustCritical)
            {
                attackerHeroInfo._attackerMustCritical = false;
                return true;
            }

            if (targetHeroInfo._targetMustCritical)
            {
                return true;
            }

            // The attribute factor scales the attacker's own rate and is added to it, so the
            // threshold is rate × (1 + factor). A factor of 0 leaves the rate as it is.
            float fCriticalRate = attackerHeroInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.CRITIACL_RATE);
            float fAttributeCriticalRate = this.ProcessAttributeCriticalRateValue(attackerHeroInfo._attribute_type, targetHeroInfo._attribute_type);
            fAttributeCriticalRate = fCriticalRate * fAttributeCriticalRate;

            // _random.Next(0, 100) gives 0 to 99, so any rate of 100 or more always crits and any
            // rate of 0 or less never does.
            if (fCriticalRate + fAttributeCriticalRate > _random.Next(0, 100))
            {
                bCritical = true;
            }

            return bCritical;
        }

        /// <summary>
        /// Critical-rate counterpart of the attribute damage table, with two differences. A NONE
        /// target is not listed, so it falls into each attacker's default branch. Attacker values
        /// not listed, NONE among them, reach the outer default and return 0 with no assert.
        /// </summary>
        public float ProcessAttributeCriticalRateValue(TypeATTRIBUTE.ATTRIBUTE attackerAttribute, TypeATTRIBUTE.ATTRIBUTE targetAttribute)
        {
            switch (attackerAttribute)
            {
                // A FAULT attacker gets 0 only against FAULT and kAttributeWeaknessCritical
                // against every other target value, NONE included.
                case TypeATTRIBUTE.ATTRIBUTE.FAULT:     //fault to fault
                    {
                        switch (targetAttribute)
                        {
                            case TypeATTRIBUTE.ATTRIBUTE.FAULT:
                                {
                                    return 0;
                                }
                            default:
                                {
                                    return PublicCore.kAttributeWeaknessCritical;
                                }
                        }
                    }
                // gold state
                case TypeATTRIBUTE.ATTRIBUTE.GOLD:
                    {
                        switch (targetAttribute)
                        {
                            case TypeATTRIBUTE.ATTRIBUTE.GOLD:      // gold to gold
                            case TypeATTRIBUTE.ATTRIBUTE.EARTH:     // gold to earth
                            case TypeATTRIBUTE.ATTRIBUTE.THUNDER:   // gold to thunder
                            case TypeATTRIBUTE.ATTRIBUTE.FAULT:     // gold to fault
                                {
                                    return 0;
                                }
                            case TypeATTRIBUTE.ATTRIBUTE.WOOD:      // gold to wood
                                {
                                    return PublicCore.kAttributeWeaknessCritical;
                                }
                            default:                                                // gold to none, water
                                {
                                    return PublicCore.kAttributeStrengthCritical;
                                }
                        }
                    }
                // wood state
                case TypeATTRIBUTE.ATTRIBUTE.WOOD:
                    {
                        switch (targetAttribute)
                        {
                            case TypeATTRIBUTE.ATTRIBUTE.WOOD:      // wood to wood
                            case TypeATTRIBUTE.ATTRIBUTE.EARTH:     // wood to earth
                            case TypeATTRIBUTE.ATTRIBUTE.THUNDER:   // wood to thunder
                            case TypeATTRIBUTE.ATTRIBUTE.FAULT:     // wood to fault
                                {
                                    return 0;
                                }
                            case TypeATTRIBUTE.ATTRIBUTE.WATER:     // wood to water
                                {
                                    return PublicCore.kAttributeWeaknessCritical;
                                }
                            default:                                                // wood to none, gold
                                {
                                    return PublicCore.kAttributeStrengthCritical;
                                }
                        }
                    }
                // water state
                case TypeATTRIBUTE.ATTRIBUTE.WATER:
                    {
                        switch (targetAttribute)
                        {
                            case TypeATTRIBUTE.ATTRIBUTE.WATER:     // water to water
                            case TypeATTRIBUTE.ATTRIBUTE.EARTH:     // water to earth
                            case TypeATTRIBUTE.ATTRIBUTE.THUNDER:   // water to thunder
                            case TypeATTRIBUTE.ATTRIBUTE.FAULT:     // water to fault
                                {
                                    return 0;
                                }
                            case TypeATTRIBUTE.ATTRIBUTE.GOLD:      // water to gold
                                {
                                    return PublicCore.kAttributeWeaknessCritical;
                                }
                            default:                                                // water to none, wood
                                {
                                    return PublicCore.kAttributeStrengthCritical;
                                }
                        }
                    }
                // earth state
                case TypeATTRIBUTE.ATTRIBUTE.EARTH:
                    {
                        switch (targetAttribute)
                        {
                            case TypeATTRIBUTE.ATTRIBUTE.GOLD:      // earth to gold
                            case TypeATTRIBUTE.ATTRIBUTE.WOOD:      // earth to wood
                            case TypeATTRIBUTE.ATTRIBUTE.WATER:     // earth to water
                            case TypeATTRIBUTE.ATTRIBUTE.EARTH:     // earth to earth
                            case TypeATTRIBUTE.ATTRIBUTE.FAULT:     // earth to fault
                                {
                                    return 0;
                                }
                            case TypeATTRIBUTE.ATTRIBUTE.THUNDER:   // earth to thunder
                                {
                                    return PublicCore.kAttributeStrengthCritical;
                                }
                            default:                                                // earth to none
                                {
                                    return PublicCore.kAttributeWeaknessCritical;
                                }
                        }
                    }
                // thunder state
                case TypeATTRIBUTE.ATTRIBUTE.THUNDER:
                    {
                        switch (targetAttribute)
                        {
                            case TypeATTRIBUTE.ATTRIBUTE.GOLD:      // thunder to gold
                            case TypeATTRIBUTE.ATTRIBUTE.WOOD:      // thunder to wood
                            case TypeATTRIBUTE.ATTRIBUTE.WATER:     // thunder to water
                            case TypeATTRIBUTE.ATTRIBUTE.THUNDER:   // thunder to thunder
                            case TypeATTRIBUTE.ATTRIBUTE.FAULT:     // thunder to fault
                                {
                                    return 0;
                                }
                            case TypeATTRIBUTE.ATTRIBUTE.EARTH:     // thunder to earth
                                {
                                    return PublicCore.kAttributeStrengthCritical;
                                }
                            default:                                                // thunder to none
                                {
                                    return PublicCore.kAttributeWeaknessCritical;
                                }
                        }
                    }
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// The BLOCK stat acts as a percent chance against Next(0, 100). A stat of 30 blocks when
        /// the roll is 0 to 29, a 30 in 100 chance. A null hero logs an assert and never blocks.
        /// </summary>
        public bool ProcessBlock(ref HeroData.HeroInfo heroInfo)
        {
            bool bBlock = false;
            if (heroInfo == null)
            {
                this._errorLog.AssertLog("heroInfo Null");
                return bBlock;
            }
            if (heroInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.BLOCK) > _random.Next(0, 100))
            {
                bBlock = true;
            }
            return bBlock;
        }

        /// <summary>
        /// Effective defense = ARMOR × (1 − ARM_RESET_RATE / 100) − ARM_RESET_VALUE, using the
        /// target's ARMOR and the attacker's reset stats. ARMOR 80, rate 25 and value 10 give 80 ×
        /// 0.75 − 10 = 50. The result can be negative, which the defense formulas below turn into
        /// extra damage, and null input logs an assert and returns 0.
        /// </summary>
        public float ProcessDefense(ref HeroData.HeroInfo targetInfo, ref HeroData.HeroInfo attackerInfo)
        {
            if (targetInfo == null)
            {
                this._errorLog.AssertLog("targetInfo Null");
                return 0;
            }
            if (attackerInfo == null)
            {
                this._errorLog.AssertLog("attackerInfo Null");
                return 0;
            }
            return targetInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.ARMOR) * (1 - 0.01f * attackerInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.ARM_RESET_RATE)) - attackerInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.ARM_RESET_VALUE);
        }

        /// <summary>
        /// Null input logs and returns 0, which the caller's later floor lifts to 1.
        /// </summary>
        public float ProcessPhyDefenseDamage(ref HeroData.HeroInfo targetInfo, ref HeroData.HeroInfo attackerInfo, float damage)
        {
            if (targetInfo == null)
            {
                this._errorLog.AssertLog("targetInfo Null");
                return 0;
            }
            if (attackerInfo == null)
            {
                this._errorLog.AssertLog("attackerInfo Null");
                return 0;
            }
            float defense = this.ProcessDefense(ref targetInfo, ref attackerInfo);
            // Non-negative defense divides by (100 + defense): 100 damage at defense 50 gives
            // 66.67. The REDUCE_DAMAGE factor is (200 − stat) / 100, so a stat of 100 leaves the
            // value as it is, 0 doubles it and 150 halves it.
            if (defense >= 0)
            {
                damage = damage * 100 / (100 + defense) * ((200 - targetInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.REDUCE_DAMAGE)) * 0.01f);
            }
            else
            {
                // Negative defense multiplies by 2 − 100 / (100 − defense), which rises from 1
                // toward 2. Defense −50 gives 2 − 100/150 = 1.33, so 100 damage becomes 133.33
                // before the REDUCE_DAMAGE factor.
                damage = damage * (2 - (100 / (100 - defense))) * ((200 - targetInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.REDUCE_DAMAGE)) * 0.01f);
            }
            return damage;
        }

        /// <summary>
        /// Mirrors ProcessPhyDefenseDamage with REDUCE_MAG_DAMAGE as the final factor. The defense
        /// figure and its two branches are the same.
        /// </summary>
        public float ProcessMagDefenseDamage(ref HeroData.HeroInfo targetInfo, ref HeroData.HeroInfo attackerInfo, float damage)
        {
            if (targetInfo == null)
            {
                this._errorLog.AssertLog("targetInfo Null");
                return 0;
            }
            if (attackerInfo == null)
            {
                this._errorLog.AssertLog("attackerInfo Null");
                return 0;
            }
            float defense = this.ProcessDefense(ref targetInfo, ref attackerInfo);
            if (defense >= 0)
            {
                damage = damage * 100 / (100 + defense) * ((200 - targetInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.REDUCE_MAG_DAMAGE)) * 0.01f);
            }
            else
            {
                damage = damage * (2 - (100 / (100 - defense))) * ((200 - targetInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.REDUCE_MAG_DAMAGE)) * 0.01f);
            }
            return damage;
        }

        /// <summary>
        /// Adds a flat 30% plus CRITIACL_DMG percent: 100 damage with CRITIACL_DMG 20 gives 100 +
        /// 100 × 0.5 = 150. A null attacker logs an assert and returns 0.
        /// </summary>
        public float ProcessCriticalDamage(ref HeroData.HeroInfo attackerInfo, float damage)
        {
            if (attackerInfo == null)
            {
                this._errorLog.AssertLog("attackerInfo Null");
                return 0;
            }
            float fIncreaseRate = attackerInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.CRITIACL_DMG);
            damage = damage + damage * (0.3f + fIncreaseRate / 100);
            return damage;
        }

        /// <summary>
        /// Removes 50% plus BLOCK_RED percent, with the removed part truncated to int before
        /// subtracting. For example, 66.67 with BLOCK_RED 10 loses (int)40.0 = 40, leaving 26.67.
        /// At BLOCK_RED 50 only the fractional part is left and above 50 the value goes negative;
        /// either way the caller's floor then lifts it to 1.
        /// </summary>
        public float ProcessBlockDamage(ref HeroData.HeroInfo targetInfo, float damage)
        {
            if (targetInfo == null)
            {
                this._errorLog.AssertLog("targetInfo Null");
                return 0;
            }
            damage = damage - (int)(damage * (0.5f + targetInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.BLOCK_RED) * 0.01f));
            return damage;
        }
    }
}
