/*
 * A damage effect that queues one physical hit on each update turn, aimed at the hero whose
 * context it runs in, with the attacker's PHY_ATK as the raw value. It sets ProcessDamage as the
 * entry's callback. EffectDepotMgr.ApplyUpdateDamage calls that callback to turn the raw value
 * into final damage before subtracting it from HP.
 */
namespace BattleCoreDll
{
    internal class EffectBaseDamage : EffectDepotBase
    {

        public EffectBaseDamage(HeroData.HeroFxSkillInfo skillInfo, HeroData.HeroInfo attackerInfo)
            : base(ref skillInfo, ref attackerInfo)
        {

        }

        /// <summary>
        /// Always accepted, so AddEffect always initialises this effect and adds it to the list.
        /// </summary>
        public override bool IsAdd(ref EffectContext effectContext)
        {
            return true;
        }

        public override bool UpdateTurn(ref EffectContext effectContext)
        {
            DamageRapData damageRapData = new DamageRapData();
            damageRapData._damageData._targetId = effectContext._heroInfo._uniqueId;
            damageRapData._damageData._targetInfo = effectContext._heroInfo;
            damageRapData._damageData._attackerId = this._attackerInfo._uniqueId;
            damageRapData._damageData._attackerInfo = this._attackerInfo;
            // Both flags start as PHYDAMAGE because ProcessPhysicalDamage returns the value
            // unchanged for any other flag. That call may then rewrite _damageType to CRITICAL or
            // BLOCK, and ApplyUpdateDamage still subtracts those because only HEAL is treated as a
            // heal.
            damageRapData._damageData._baseDamageType = PublicCore_DamageFlag.PHYDAMAGE;
            damageRapData._damageData._damageType = PublicCore_DamageFlag.PHYDAMAGE;
            damageRapData._damageData._value = this._attackerInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.PHY_ATK);
            damageRapData._damageProcessCallback = new DamageRapData.DamageProcessCallBack(ProcessDamage);
            effectContext._lstDamageData.Add(damageRapData);
            return base.UpdateTurn(ref effectContext);
        }

        /// <summary>
        /// trueDamage is passed as false, so the target's defense reduction always applies to this
        /// hit.
        /// </summary>
        void ProcessDamage(ref EffectContext effectContext, ref EffectDamageData data)
        {
            data._value = effectContext._util.ProcessPhysicalDamage(data._value, false, ref data._damageType, ref data._attackerInfo, ref data._targetInfo, ref effectContext._mapCore);
        }

        public override void ClientInit(ref EffectContext effectContext)
        {
        }

        public override void ClientRelease(ref EffectContext effectContext)
        {
        }
    }
}
