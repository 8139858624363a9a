/*
 * Runs the effects attached to one hero through each turn and applies the HP changes they queue.
 * Every effect and hook gets the same EffectContext by ref, which holds the hero, its HeroCore and
 * MapCore, the error log, the queued damage list and the start-of-turn gain and loss lists.
 * StartTurn empties the gain and loss lists, lets live effects fill them and applies them.
 * UpdateTurn lets live effects queue DamageRapData entries and resolves them. PostUpdateTurn
 * prunes destroyed effects and empties the damage queue, so it must follow UpdateTurn, and the
 * four hook lists run extra code at fixed points of each resolution.
 */
using System;
using System.Collections.Generic;

namespace BattleCoreDll
{
    internal class EffectDepotMgr
    {
        /// <summary>
        /// Each hook type takes the shared context by ref, so a hook can read and change the queued
        /// damage and the hero's HP before the manager moves to its next step.
        /// </summary>
        public delegate void DamagePostProcess(ref EffectContext effectContext);
        public delegate void DamagePreProcess(ref EffectContext effectContext);
        public delegate void HpPostActionProcess(ref EffectContext effectConttext);
        public delegate void HpPostProcess(ref EffectContext effectContext);

        /// <summary>
        /// Public and handed by ref to every effect and hook; the constructor links it back to this
        /// manager.
        /// </summary>
        public EffectContext _effectContext;
        ErrorLog _errorLog;
        List<EffectDepotBase> _lstEffectData;
        /// <summary>
        /// The hook lists are public so other code can register into them. Nothing here removes a
        /// single entry and only Clear empties them, so a registered hook runs in every later turn
        /// until then.
        /// </summary>
        public List<DamagePreProcess> _lstDamagePreProcessFunctor;
        public List<DamagePostProcess> _lstDamagePostProcessFunctor;
        public List<HpPostProcess> _lstHpPostProcessFunctor;
        public List<HpPostActionProcess> _lstHpPostActionProcessFunctor;

        public EffectDepotMgr(ref HeroData.HeroInfo heroInfo, HeroCore heroCore, MapCore mapCore, ErrorLog errorLog)
            : base()
        {
            this._lstDamagePreProcessFunctor = new List<DamagePreProcess>();
            this._lstDamagePostProcessFunctor = new List<DamagePostProcess>();
            this._lstHpPostProcessFunctor = new List<HpPostProcess>();
            this._lstHpPostActionProcessFunctor = new List<HpPostActionProcess>();
            this._effectContext = new EffectContext();
            this._lstEffectData = new List<EffectDepotBase>();
            // The context points back to this manager and to the hero it serves. ApplyStartDamage
            // and ApplyUpdateDamage read and change that hero's CurrentHp through it.
            this._effectContext._effectDepotMgr = this;
            this._effectContext._heroInfo = heroInfo;
            this._effectContext._heroCore = heroCore;
            this._effectContext._mapCore = mapCore;
            this._errorLog = errorLog;
            this._effectContext._errorLog = errorLog;
            // The context's EffectUtil gets the same log, which it uses for its null-input and
            // attribute assert messages.
            this._effectContext._util._errorLog = errorLog;
        }

        /// <summary>
        /// Returns the list's struct enumerator. If the effect list changes while the enumerator is
        /// in use, its next MoveNext throws.
        /// </summary>
        public List<EffectDepotBase>.Enumerator GetEffectDataListIter()
        {
            return this._lstEffectData.GetEnumerator();
        }

        /// <summary>
        /// Full teardown: calls Release on every effect, destroyed or not, then empties the effect
        /// list, all four hook lists and the context. ClientClear, by contrast, keeps the hooks and
        /// the context.
        /// </summary>
        public void Clear()
        {
            // Empties the gain and loss lists first, so nothing left over from an earlier turn
            // survives the teardown.
            this.StartTurnBegin();
            List<EffectDepotBase>.Enumerator dealEffectData = this._lstEffectData.GetEnumerator();
            while (dealEffectData.MoveNext())
            {
                dealEffectData.Current.Release(ref this._effectContext);
            }
            this._lstEffectData.Clear();
            this.DamageClear();
            this._effectContext.Clear();
        }

        /// <summary>
        /// Effects can add entries to the gain and loss lists during their StartTurn.
        /// ApplyStartDamage then turns those entries into HP changes, and ClearCheckEffect drops
        /// any effect that is now destroyed.
        /// </summary>
        public void StartTurn()
        {
            this.StartTurnBegin();
            // Effects are visited through a List enumerator, so an effect must not add or remove
            // effects here or the next MoveNext throws. Removal waits for ClearCheckEffect.
            List<EffectDepotBase>.Enumerator dealEffectData = this._lstEffectData.GetEnumerator();
            while (dealEffectData.MoveNext())
            {
                if (dealEffectData.Current.IsDestroy() == false)
                {
                    dealEffectData.Current.StartTurn(ref this._effectContext);
                }
            }
            // Runs only after every live effect's StartTurn, so all of this turn's gains and
            // losses are already in the lists.
            this.ApplyStartDamage();
            this.ClearCheckEffect();
        }

        public void EndTurn()
        {
            List<EffectDepotBase>.Enumerator dealEffectData = this._lstEffectData.GetEnumerator();
            while (dealEffectData.MoveNext())
            {
                if (dealEffectData.Current.IsDestroy() == false)
                {
                    dealEffectData.Current.EndTurn(ref this._effectContext);
                }
            }
            this.ClearCheckEffect();
        }

        /// <summary>
        /// Walks from the end, so RemoveAt(i) only shifts entries already visited, and calls
        /// Release on each destroyed effect before removing it. For [A, B, C] with A and C
        /// destroyed: i=2 removes C, i=1 keeps B, i=0 removes A, leaving [B].
        /// </summary>
        public void ClearCheckEffect()
        {
            int i = this._lstEffectData.Count - 1;
            while (i >= 0)
            {
                EffectDepotBase effectData = this._lstEffectData[i];
                if (effectData.IsDestroy())
                {
                    effectData.Release(ref this._effectContext);
                    this._lstEffectData.RemoveAt(i);
                }
                i--;
            }
        }

        /// <summary>
        /// Skips destroyed effects but removes none; they stay in the list until the next
        /// ClearCheckEffect or PostUpdateTurn.
        /// </summary>
        public void PostStartTurn()
        {
            List<EffectDepotBase>.Enumerator dealEffectData = this._lstEffectData.GetEnumerator();
            while (dealEffectData.MoveNext())
            {
                if (dealEffectData.Current.IsDestroy() == false)
                {
                    dealEffectData.Current.PostStartTurn(ref this._effectContext);
                }
            }
        }

        /// <summary>
        /// Unlike the other turn phases, this also calls PreUpdateTurn on destroyed effects.
        /// </summary>
        public void PreUpdateTurn()
        {
            List<EffectDepotBase>.Enumerator dealEffectData = this._lstEffectData.GetEnumerator();
            while (dealEffectData.MoveNext())
            {
                dealEffectData.Current.PreUpdateTurn(ref this._effectContext);
            }
        }

        /// <summary>
        /// Live effects queue DamageRapData into the context's damage list here, and
        /// EffectBaseDamage adds one entry per call. ApplyUpdateDamage resolves the whole queue
        /// only once every effect has run.
        /// </summary>
        public void UpdateTurn()
        {
            List<EffectDepotBase>.Enumerator dealEffectData = this._lstEffectData.GetEnumerator();
            while (dealEffectData.MoveNext())
            {
                if (dealEffectData.Current.IsDestroy() == false)
                {
                    dealEffectData.Current.UpdateTurn(ref this._effectContext);
                }
            }
            this.ApplyUpdateDamage();
        }

        /// <summary>
        /// Calls PostUpdateTurn on every effect, destroyed or not, then releases and removes those
        /// that are destroyed. It walks from the end for the same index reason as ClearCheckEffect.
        /// </summary>
        public void PostUpdateTurn()
        {
            for (int i = this._lstEffectData.Count - 1; i >= 0; i--)
            {
                EffectDepotBase effectData = this._lstEffectData[i];
                effectData.PostUpdateTurn(ref this._effectContext);

                if (effectData.IsDestroy())
                {
                    effectData.Release(ref this._effectContext);
                    this._lstEffectData.RemoveAt(i);
                }
            }
            // Empties the damage queue so the next UpdateTurn starts from nothing. Entries already
            // recorded on targets stay there.
            this._effectContext._lstDamageData.Clear();
        }

        /// <summary>
        /// Adds the effect as it is, with no IsAdd check and no Init, unlike AddEffect.
        /// </summary>
        public void CustomAddEffect(ref EffectDepotBase effectBase)
        {
            this._lstEffectData.Add(effectBase);
        }

        /// <summary>
        /// Runs the effect's Init and first-turn steps at once but neither adds it to the list nor
        /// resolves damage. Anything its UpdateTurn queues waits in the damage list until the
        /// manager's next ApplyUpdateDamage resolves it or PostUpdateTurn empties it.
        /// </summary>
        public void CustomAddEffectInit(ref EffectDepotBase effectBase)
        {
            effectBase.Init(ref this._effectContext);
            effectBase.StartTurn(ref this._effectContext);
            effectBase.PostStartTurn(ref this._effectContext);
            effectBase.UpdateTurn(ref this._effectContext);
        }

        // functions for when live action happen
        public void AddEffect(ref HeroData.HeroFxSkillInfo skillInfo, ref HeroData.HeroInfo attackerInfo, bool isDamage)
        {
            EffectDepotBase effectBase = this.NewEffect(ref skillInfo, ref attackerInfo, isDamage);
            if (effectBase != null)
            {
                // The effect joins the list only if its IsAdd accepts the current context, and
                // Init runs before it is added. Calling this while a turn phase is enumerating the
                // list makes that enumeration throw.
                if (effectBase.IsAdd(ref this._effectContext))
                {
                    effectBase.Init(ref this._effectContext);
                    this._lstEffectData.Add(effectBase);
                }
            }
        }

        /// <summary>
        /// Appends each effect's sequence ID that the list does not already hold, so IDs already in
        /// lstSkillId are kept and not repeated. Destroyed effects that have not yet been removed
        /// are counted too.
        /// </summary>
        public void GetActiveEffectSkillID(ref List<int> lstSkillId)
        {
            List<EffectDepotBase>.Enumerator dealEffectData = this._lstEffectData.GetEnumerator();
            while (dealEffectData.MoveNext())
            {
                if (lstSkillId.Contains(dealEffectData.Current.GetSkillSequenceID()) == false)
                {
                    lstSkillId.Add(dealEffectData.Current.GetSkillSequenceID());
                }
            }
        }

        public int GetActiveEffectCount()
        {
            return this._lstEffectData.Count;
        }

        /// <summary>
        /// A negative index returns null silently, while an index past the end logs an assert
        /// before returning null.
        /// </summary>
        public EffectDepotBase GetActiveEffect(int index)
        {
            if (index < 0)
            {
                return null;
            }
            if (index >= this._lstEffectData.Count)
            {
                this._errorLog.AssertLog("index count over");
                return null;
            }
            return this._lstEffectData[index];
        }

        public EffectContext GetEffectContext()
        {
            return this._effectContext;
        }

        /// <summary>
        /// Returns the first effect that matches both the FX ID and the sequence ID, or null when
        /// none does.
        /// </summary>
        public EffectDepotBase GetActiveEffectSkillFxIdClient(int skillId, int skillFxId)
        {
            List<EffectDepotBase>.Enumerator dealEffectData = this._lstEffectData.GetEnumerator();
            while (dealEffectData.MoveNext())
            {
                if (dealEffectData.Current.GetSkillFxId() == skillFxId && dealEffectData.Current.GetSkillSequenceID() == skillId)
                {
                    return dealEffectData.Current;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls ClientRelease, not Release, on every effect and then empties the effect list. The
        /// hook lists and the context are left as they are.
        /// </summary>
        public void ClientClear()
        {
            List<EffectDepotBase>.Enumerator dealEffectData = this._lstEffectData.GetEnumerator();
            while (dealEffectData.MoveNext())
            {
                dealEffectData.Current.ClientRelease(ref this._effectContext);
            }
            this._lstEffectData.Clear();
        }

        /// <summary>
        /// isDamage true builds an EffectBaseDamage, which queues physical damage on each update
        /// turn; false builds an EffectActionBase.
        /// </summary>
        public EffectDepotBase NewEffect(ref HeroData.HeroFxSkillInfo skillInfo, ref HeroData.HeroInfo attackerInfo, bool isDamage)
        {
            EffectDepotBase effectBase = null;
            if (isDamage)
            {
                effectBase = new EffectBaseDamage(skillInfo, attackerInfo);
            }
            else
            {
                effectBase = new EffectActionBase(skillInfo, attackerInfo);
            }
            return effectBase;
        }

        /// <summary>
        /// Resets the start-of-turn gain and loss lists, which effects fill during StartTurn and
        /// ApplyGain and ApplyLoss consume.
        /// </summary>
        void StartTurnBegin()
        {
            this._effectContext._lstDotHpUpData.Clear();
            this._effectContext._lstDotHpDownData.Clear();
        }

        void DamageClear()
        {
            this._lstDamagePreProcessFunctor.Clear();
            this._lstDamagePostProcessFunctor.Clear();
            this._lstHpPostProcessFunctor.Clear();
            this._lstHpPostActionProcessFunctor.Clear();
        }

        /// <summary>
        /// The order matters: pre-damage hooks, then all losses, then HP hooks, and gains only if
        /// the hero still has HP, so a gain in the same step cannot save a hero the losses brought
        /// to 0. The damage post-process and HP post-action hooks do not run here.
        /// </summary>
        void ApplyStartDamage()
        {
            List<DamagePreProcess>.Enumerator preIter = this._lstDamagePreProcessFunctor.GetEnumerator();
            while (preIter.MoveNext())
            {
                preIter.Current(ref this._effectContext);
            }
            
            this.ApplyLoss();

            List<HpPostProcess>.Enumerator postHp = this._lstHpPostProcessFunctor.GetEnumerator();
            while (postHp.MoveNext())
            {
                postHp.Current(ref this._effectContext);
            }
            if (this._effectContext._heroInfo.CurrentHp > 0)
            {
                this.ApplyGain();
            }
        }

        /// <summary>
        /// Adds each gain truncated to int and compares with HP_MAX, also truncated, after every
        /// step. Once capped it stops and skips any later entries: with HP 90, HP_MAX 100 and gains
        /// 5, 8, 3, HP becomes 95, then 103 is cut to 100 and the 3 is never applied.
        /// </summary>
        void ApplyGain()
        {
            List<EffectContext.EffectStartTurnData>.Enumerator gainIter = this._effectContext._lstDotHpUpData.GetEnumerator();
            while (gainIter.MoveNext())
            {
                this._effectContext._heroInfo.CurrentHp += (int)gainIter.Current._hpChangeValue;
                int maxHp = (int)this._effectContext._heroInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.HP_MAX);
                if (this._effectContext._heroInfo.CurrentHp > maxHp)
                {
                    this._effectContext._heroInfo.CurrentHp = maxHp;
                    break;
                }
            }
        }

        /// <summary>
        /// Subtracts each loss truncated to int. When HP reaches 0 or below it is set to 0 and the
        /// remaining losses are skipped: with HP 10 and losses 4, 7, 5, HP becomes 6, then -1 turns
        /// into 0 and the 5 is not applied.
        /// </summary>
        void ApplyLoss()
        {
            List<EffectContext.EffectStartTurnData>.Enumerator lossIter = this._effectContext._lstDotHpDownData.GetEnumerator();
            while (lossIter.MoveNext())
            {
                this._effectContext._heroInfo.CurrentHp -= (int)lossIter.Current._hpChangeValue;
                if (this._effectContext._heroInfo.CurrentHp <= 0)
                {
                    this._effectContext._heroInfo.CurrentHp = 0;
                    break;
                }
            }
        }

        /// <summary>
        /// Resolves the damage queue in fixed phases. First pre-damage hooks, then each entry's
        /// callback to work out its final value, then post-damage hooks. Next all non-heal entries,
        /// HP hooks and HP post-action hooks, and last the heals, applied only if this manager's
        /// hero is still alive.
        /// </summary>
        void ApplyUpdateDamage()
        {
            List<DamagePreProcess>.Enumerator preIter = this._lstDamagePreProcessFunctor.GetEnumerator();
            while (preIter.MoveNext())
            {
                preIter.Current(ref this._effectContext);
            }

            List<DamageRapData>.Enumerator processDamage = this._effectContext._lstDamageData.GetEnumerator();
            while (processDamage.MoveNext())
            {
                // Entries without a callback keep the value they were queued with. The callback
                // gets the stored data by ref, so the value and damage type it writes stay in the
                // queue for the later phases.
                if (processDamage.Current._damageProcessCallback != null)
                {
                    processDamage.Current._damageProcessCallback(ref this._effectContext, ref processDamage.Current._damageData);
                }
            }

            List<DamagePostProcess>.Enumerator postIter = this._lstDamagePostProcessFunctor.GetEnumerator();
            while (postIter.MoveNext())
            {
                postIter.Current(ref this._effectContext);
            }

            processDamage = this._effectContext._lstDamageData.GetEnumerator();
            while (processDamage.MoveNext())
            {
                // Every type except HEAL lowers HP, so entries flagged CRITICAL, BLOCK or
                // TRUEDAMAGE by the callback are subtracted here as well. Each entry's own target
                // is used, and that target may differ from this manager's hero.
                if (processDamage.Current._damageData._damageType != PublicCore_DamageFlag.HEAL)
                {
                    // The value from GetValue is truncated to int before subtracting, and HP is
                    // then floored at 0.
                    processDamage.Current._damageData._targetInfo.CurrentHp -= (int)processDamage.Current._damageData.GetValue();
                    if (processDamage.Current._damageData._targetInfo.CurrentHp < 0)
                    {
                        processDamage.Current._damageData._targetInfo.CurrentHp = 0;
                    }
                    // The resolved entry is recorded on its target; this code never empties that
                    // list.
                    processDamage.Current._damageData._targetInfo._lstEffectDepotCBDamageData.Add(processDamage.Current._damageData);
                }
            }

            List<HpPostProcess>.Enumerator postHp = this._lstHpPostProcessFunctor.GetEnumerator();
            while (postHp.MoveNext())
            {
                postHp.Current(ref this._effectContext);
            }

            List<HpPostActionProcess>.Enumerator postActionHp = this._lstHpPostActionProcessFunctor.GetEnumerator();
            while (postActionHp.MoveNext())
            {
                postActionHp.Current(ref this._effectContext);
            }

            // The alive check is on this manager's hero, while each heal goes to its entry's
            // target. All damage lands before any heal, so a heal queued in the same turn cannot
            // undo a killing blow.
            if (this._effectContext._heroInfo.CurrentHp > 0)
            {
                processDamage = this._effectContext._lstDamageData.GetEnumerator();
                while (processDamage.MoveNext())
                {
                    if (processDamage.Current._damageData._damageType == PublicCore_DamageFlag.HEAL)
                    {
                        float fMax = processDamage.Current._damageData._targetInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.HP_MAX);
                        // When the heal would reach HP_MAX, _value is rewritten to the amount
                        // actually restored. With HP 80, HP_MAX 100 and a heal of 30, _value
                        // becomes 20 and HP becomes 100.
                        if (processDamage.Current._damageData._targetInfo.CurrentHp + (int)processDamage.Current._damageData.GetValue() >= fMax)
                        {
                            processDamage.Current._damageData._value = (int)fMax - processDamage.Current._damageData._targetInfo.CurrentHp;
                            processDamage.Current._damageData._targetInfo.CurrentHp = (int)fMax;
                        }
                        else
                        {
                            processDamage.Current._damageData._targetInfo.CurrentHp += (int)processDamage.Current._damageData.GetValue();
                        }
                        processDamage.Current._damageData._targetInfo._lstEffectDepotCBDamageData.Add(processDamage.Current._damageData);
                    }
                }
            }
        }
    }
}
