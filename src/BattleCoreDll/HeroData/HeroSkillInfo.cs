/*
 * Describes a unit skill: its group and pick type, use range, height limits, configured cast,
 * cooldown and use-count turns, and the matching running counters. It also holds three
 * dictionaries of effect entries for attack, crowd control and buffs. HeroFxSkillInfo is one such
 * entry, pairing skill and effect ids with a tile area shape, its reference point and a distance.
 * FindFirstFx picks one representative effect from the dictionaries in a fixed priority.
 */
using System.Collections.Generic;

namespace BattleCoreDll.HeroData
{
    public class HeroSkillInfo
    {
        public TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE	_skill_Group_Type	= TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ACTIVITY; 
        public TypeSKILLPICKTYPE.SKILL_PICK_TYPE	_pick_type			= TypeSKILLPICKTYPE.SKILL_PICK_TYPE.SINGLE;

        public TypeSKILLUSEAREA.SKILL_USE_AREA 	_skillRangeType;
        public byte 							_skillRange;
		
		public int 								_castTurn			= 0;	//0은 즉시 사용
		public int 								_coolTurn			= 0;	//0은 쿨타임이 없음
		public int								_useCount			= 0;	//0은 무한 사용
		
		public int _height_down, _height_up;		
	
		/// <summary>
		/// Runtime counters matching _coolTurn, _useCount and _castTurn; nothing in this class
		/// changes them.
		/// </summary>
		public int _currentCool;
		public int _currentUseCount;	
		public int _currentCast;
		
		public int	_castTileIdx = -1;
		
		public Dictionary<int, HeroFxSkillInfo> _attackDatas = new Dictionary<int, HeroFxSkillInfo>();
		public Dictionary<int, HeroFxSkillInfo> _ccDatas = new Dictionary<int, HeroFxSkillInfo>();
		public Dictionary<int, HeroFxSkillInfo> _buffDatas = new Dictionary<int, HeroFxSkillInfo>();
		

		/// <summary>
		/// Checks attack, then buff, then crowd-control data, and reads only the first non-empty
		/// dictionary. It returns that dictionary's first enumerated value, or null when all three
		/// are empty.
		/// </summary>
		public HeroFxSkillInfo FindFirstFx()
		{	
			if(_attackDatas.Count > 0)
			{
				foreach (KeyValuePair<int, HeroFxSkillInfo> pair in _attackDatas)
       			{
					return pair.Value;
				}
			}
			else if (_buffDatas.Count > 0)
			{
				foreach (KeyValuePair<int, HeroFxSkillInfo> pair in _buffDatas)
       			{
					return pair.Value;
				}			
			}
			else if (_ccDatas.Count > 0)
			{
				foreach (KeyValuePair<int, HeroFxSkillInfo> pair in _ccDatas)
       			{
					return pair.Value;
				}			
			}
			
			return null;
		}		

    }
    
    public class HeroFxSkillInfo
	{	
		public int skillID;
		public int skillFxId;

		public TypeFXAREA.FX_AREA 				_tile_area_type;
		public TypeFXAREASTANDARD.FX_AREA_STANDARD	_tile_area_standard_type;		
		public int 								_tile_distance;
		
	};
}
