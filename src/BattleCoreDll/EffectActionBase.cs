/*
 * Effect with no extra behaviour of its own. EffectDepotMgr.NewEffect builds it when isDamage is
 * false, and its client init and release hooks do nothing.
 */
namespace BattleCoreDll
{
    internal class EffectActionBase : EffectDepotBase
    {
        public EffectActionBase(HeroData.HeroFxSkillInfo skillInfo, HeroData.HeroInfo attackerInfo)
            : base(ref skillInfo, ref attackerInfo)
        {

        }

        public override void ClientInit(ref EffectContext effectContext)
        {
        }

        public override void ClientRelease(ref EffectContext effectContext)
        {
        }
    }
}
