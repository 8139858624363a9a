/*
 * Bundles the state that effect processing passes by ref: the affected unit, the core systems, and
 * the queues of damage callbacks and per-turn HP changes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleCoreDll
{
	public class EffectDamageData
	{
		public int _attackerId;
		public HeroData.HeroInfo _attackerInfo = null;
		public int _targetId;
		public HeroData.HeroInfo _targetInfo = null;
		public float _value = 0;
		public PublicCore_DamageFlag _baseDamageType;
		public PublicCore_DamageFlag _damageType;

		public float GetValue()
		{
			return _value;
		}

	}

    /// <summary>
    /// Pairs a damage record with the callback that processes it; the callback receives the context
    /// and the record by ref.
    /// </summary>
    class DamageRapData
    {
		public delegate void DamageProcessCallBack(ref EffectContext effectContext, ref EffectDamageData data);

		public DamageProcessCallBack _damageProcessCallback = null;
		public EffectDamageData _damageData = new EffectDamageData();
    }

    class EffectContext
	{
		/// <summary>
		/// Empties only the three queues; the unit and core references stay set for reuse.
		/// </summary>
		public void Clear()
		{
			_lstDamageData.Clear();
			_lstDotHpDownData.Clear();
			_lstDotHpUpData.Clear();
		}

		public class EffectStartTurnData
		{
			public PublicCore_DamageFlag _dotType;
			public int _attackerId;
			public HeroData.HeroInfo _attackerInfo = null;

			public EffectDepotBase _linkEffect = null;

			// desc : 체력 변동
			public float _hpChangeValue = 0;	
		}
		
		public EffectDepotMgr _effectDepotMgr =null;
		public HeroData.HeroInfo _heroInfo = null;
		public HeroCore _heroCore = null;
		public MapCore _mapCore = null;
		public ErrorLog _errorLog = null;
		public EffectUtil _util = new EffectUtil();
		
		public List<DamageRapData> _lstDamageData = new List<DamageRapData>();
		public List<EffectStartTurnData> _lstDotHpDownData = new List<EffectStartTurnData>();
		public List<EffectStartTurnData> _lstDotHpUpData = new List<EffectStartTurnData>();
	}
}
