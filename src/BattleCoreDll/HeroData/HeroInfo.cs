/*
 * Holds the mutable battle state of one unit: its identity, type enums, team, stats, action gauge,
 * tile positions, pending cast and skills keyed by id. The CurrentHp setter is where death gets
 * recorded. The first time HP reaches zero or below, it copies the current tile into the death
 * tile and drops the sub-tiles. isDead reads HP through that property. Init resets only the
 * identity and type fields, while Clear empties the three collections, so a full reset needs both.
 */
using System.Collections.Generic;


namespace BattleCoreDll.HeroData
{
    public class HeroInfo
    {
        public int _uniqueId;
        public int _heroId;

		public TypeMONSTERTYPE.MONSTER_TYPE			_monster_type;

        public byte _team_index;

        public TypeHEROCLASS.HERO_CLASS _hero_class;
        public TypeHEROMOVETYPE.HERO_MOVE_TYPE _move_type;
        public TypeHEROATTACKTYPE.HERO_ATTACK_TYPE _attack_type;
		public TypeMONSTERTILESIZE.MONSTER_TILE_SIZE _tile_size_type;
        public TypeATTRIBUTE.ATTRIBUTE _attribute_type;
		
		public bool 	_isHide;

		public HeroStatus _total_stat;// actual hero stat (by equipment equipped)
        
		/// <summary>
		/// "_actionGaugePoint - this._totalStat.GetValue(UNIT_STATUS.SPEED); 의 수치를
		/// 유닛을 위한 행동 준비 값& 수치가 100 도달 시 행동 가능"
		/// </summary>
        public int _actionGaugePoint;
				
		// 치명타 패킷 체크.
		public bool _attackerMustCritical;
		public bool _targetMustCritical;

		//Position Info
		public int _startTileIndex = -1;
		public int _currentTileIndex = -1;
		public int _preTileIndex	= -1;
		/// <summary>
		/// Stays -1 while the unit is alive; the CurrentHp setter fills it once, so -1 also means
		/// "no death recorded yet".
		/// </summary>
		public int _dieTileIndex	= -1;
		
		public List<int>	_lstSubTileIndex = new List<int>();
		public List<EffectDamageData> _lstEffectDepotCBDamageData = new List<EffectDamageData>();

		public int			_castTileIdx		= -1;
		public int			_swapTarget			= -1;
		
		//스킬 시전을 해야 하는지.
        public bool         _activeCastFire     = false;
        public int          _castSkillId;
		
		public bool			_isMoveStep			= false;

        private int _currentHp;
				
        public Dictionary<int, HeroSkillInfo> _dicSkillFirstId = new Dictionary<int, HeroSkillInfo>();	

		public HeroInfo()
		{

        }

        /// <summary>
        /// Returns the key of whatever entry the dictionary enumerates first, not the smallest id;
        /// an empty dictionary gives 0, which cannot be told apart from a skill whose id is 0.
        /// </summary>
        public int FindFirstSkillID()
        {
            foreach (KeyValuePair<int, HeroSkillInfo> pair in _dicSkillFirstId)
            {
                return pair.Key;
            }

            return 0;
        }

        public int CurrentHp
		{
			get { return _currentHp; }
			set 
			{ 
				 _currentHp = value;
		
				// Example: on tile 12, setting HP to -5 records tile 12 and clears the sub-tiles;
				// a later set to -10 on tile 14 keeps 12, and raising HP again does not reset the
				// death tile.
				if(_currentHp <= 0 && _dieTileIndex == -1)
				{
					_dieTileIndex = _currentTileIndex;
					_lstSubTileIndex.Clear();
				}
			}
		}
		
		/// <summary>
		/// Leaves _uniqueId, HP, stats, positions and all collections untouched.
		/// </summary>
		public void Init()
		{
			_heroId			= 0;
	
			_monster_type 	= TypeMONSTERTYPE.MONSTER_TYPE.NORMAL;
			
			_team_index		= 0;
			
			_hero_class		= TypeHEROCLASS.HERO_CLASS.NONE;
			_move_type 		= TypeHEROMOVETYPE.HERO_MOVE_TYPE.NORMAL;
            _attack_type 	= TypeHEROATTACKTYPE.HERO_ATTACK_TYPE.MELEE_ONE;			
		}
        
        public bool isDead()
        {
            // Exactly 0 HP already counts as dead, matching the setter's threshold.
            if (CurrentHp <= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only empties the collections and keeps the same instances; scalar fields and positions
        /// are kept.
        /// </summary>
        public void Clear()
        {
            _dicSkillFirstId.Clear();
            _lstSubTileIndex.Clear();
            _lstEffectDepotCBDamageData.Clear();
        }
        
    }
}
