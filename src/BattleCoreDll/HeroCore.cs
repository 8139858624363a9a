/*
 * Keeps the battle roster, keyed by unit unique id, and answers the battle layer's questions about
 * it: turn order, targeting areas, movement toward a target, damage application and per-unit AI.
 * Each HeroCoreData pairs a unit's HeroInfo with its EffectDepotMgr and AIController. The map,
 * rule and error log are public fields that must be assigned before AddHero or any turn call. A
 * battle runs StartBattle once, then for each turn StartTurn for the head of the turn table,
 * StartDamageProcess for each skill use, and EndTurn, which rebuilds the order from action gauges.
 * Damage and effect results are read back through select-then-read pairs, such as
 * FixedTargetDamage followed by GetTargetDamageValue.
 */
using System;
using System.Collections.Generic;
using BattleCoreDll.HeroData;

namespace BattleCoreDll
{
	/// <summary>
	/// All lookups go through _dicHeroCoreData. Most public methods log through _errorLog and
	/// return a sentinel such as -1, 0, false or null when an id or skill is unknown, rather than
	/// throwing.
	/// </summary>
	internal class HeroCore
	{
		/// <summary>
		/// Per-unit bundle built by AddHero. The constructor of EffectDepotMgr receives the same
		/// HeroInfo object stored here, and AIController.Init receives this bundle by ref.
		/// </summary>
		public class HeroCoreData
		{
			/// <summary>
			/// Holds the stats, tile positions, skills, gauge and cast state that nearly every
			/// method here reads or writes.
			/// </summary>
			public HeroInfo _heroInfo;
			public EffectDepotMgr _effectDepotMgr;
			/// <summary>
			/// AddHero creates one for every unit; SetAIController and ClearAIController switch it
			/// on and off, and IsAIController reports that switch.
			/// </summary>
			public AIController _aiContoller;
		}

		/// <summary>
		/// Roster keyed by unit unique id. AddHero rejects a repeated key, and nothing here removes
		/// a single entry, so dead units stay in it with isDead() true until Destroy clears
		/// everything.
		/// </summary>
		private Dictionary<int, HeroCoreData> _dicHeroCoreData;
		/// <summary>
		/// The constructor leaves these three null; they must be assigned before AddHero, which
		/// hands the map and log to each unit's effect manager, AI controller and stats, and calls
		/// SetTeam on the rule.
		/// </summary>
		public MapCore _currentMap;
		public RuleCore _currentRule;
		public ErrorLog _errorLog;
		/// <summary>
		/// Ids hit by the current skill use. ProcessSuccessSkill adds each target once,
		/// StartDamageProcess drains it into _ownerHit and _lstDamageHeroUniqueId, and StartTurn
		/// clears it.
		/// </summary>
		public List<int> _attackTargetList;

		private HeroCoreData _clientSearchTargetHeroCore;

		/// <summary>
		/// Ids, other than the attacker, hit during the current turn. It grows over every
		/// StartDamageProcess call in the turn and is cleared only in EndTurn and Destroy, so an id
		/// can appear more than once.
		/// </summary>
		private List<int> _lstDamageHeroUniqueId;
		/// <summary>
		/// Damage entry selected by FixedTargetDamage; null means nothing is selected and the
		/// damage getters return their sentinels.
		/// </summary>
		private EffectDamageData _fixedEffectDamageData;
		/// <summary>
		/// Set when an attacker shows up among its own skill's targets; reset only in EndTurn.
		/// </summary>
		private bool _ownerHit;
		#region TurnTable

		/// <summary>
		/// Turn table: ids of living units sorted by action gauge, highest first, rebuilt by
		/// RefreshActionGauge. Index 0 is the unit whose turn it is; StartTurn checks it, and
		/// EndTurn and FirstTurnHeroRefresh act on it.
		/// </summary>
		private List<int> _lstActionPointHeroUniqueId;

		/// <summary>
		/// Effect selected by FixedTurnTableEffectSkill for the GetTurnTableEffect getters; null
		/// means none is selected.
		/// </summary>
		private EffectDepotBase _fixedTurnTableEffectBase;
		#endregion

		public HeroCore()
		{
			_lstDamageHeroUniqueId = new List<int>();
			_lstActionPointHeroUniqueId = new List<int>();

			_dicHeroCoreData = new Dictionary<int, HeroCoreData>();
			_attackTargetList = new List<int>();
		}

		/// <summary>
		/// Returns the roster dictionary itself, not a copy, so a caller that adds or removes
		/// entries changes what every method here sees.
		/// </summary>
		public Dictionary<int, HeroCoreData> GetHeroCoreIter()
		{
			return _dicHeroCoreData;
		}
        /// <summary>
        /// Registers a unit under uniqueId with a fresh HeroInfo, cleared stats and its own effect
        /// manager and AI controller, then reports its team to the rule. A repeated id is logged
        /// and ignored, leaving the first unit untouched. The byte arguments are cast straight to
        /// their enums, so a byte with no named enum value is stored as it is rather than rejected.
        /// </summary>
        public void AddHero(int uniqueId, int heroId, byte monster_type, byte team_index, byte hero_class, byte move_type, byte attack_type, byte tile_size_type, byte attribute_type)
        {
			if(_dicHeroCoreData.ContainsKey(uniqueId))
			{
				_errorLog.AssertLog("AddHero Use Key");
				return;
			}
			HeroInfo heroInfo = new HeroInfo();
			heroInfo.Init();
			heroInfo._uniqueId = uniqueId;
			heroInfo._heroId = heroId;

			// Zero is mapped explicitly to MONSTER_TYPE_NONE; any other byte is cast as given.
			if (monster_type != 0)
			{
				heroInfo._monster_type = (TypeMONSTERTYPE.MONSTER_TYPE)monster_type;
			}
			else
			{
				heroInfo._monster_type = TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_NONE;
			}
			heroInfo._team_index = team_index;
			heroInfo._hero_class = (TypeHEROCLASS.HERO_CLASS)hero_class;
			heroInfo._move_type = (TypeHEROMOVETYPE.HERO_MOVE_TYPE)move_type;
			heroInfo._attack_type = (TypeHEROATTACKTYPE.HERO_ATTACK_TYPE)attack_type;
			heroInfo._tile_size_type = (TypeMONSTERTILESIZE.MONSTER_TILE_SIZE)tile_size_type;
			heroInfo._attribute_type = (TypeATTRIBUTE.ATTRIBUTE)attribute_type;
			// Stats start cleared and can be filled later through SetHeroTotalState; the stat
			// object logs through the shared _errorLog.
			heroInfo._total_stat = new HeroStatus();
			heroInfo._total_stat.Clear();
			heroInfo._total_stat._errorLog = _errorLog;

			// The effect manager is built before the bundle exists, so it gets the HeroInfo and
			// this core directly rather than the HeroCoreData.
			EffectDepotMgr newEffectDepotMgr = new EffectDepotMgr(ref heroInfo, this, _currentMap, _errorLog);

			HeroCoreData heroCoreData = new HeroCoreData();
            heroCoreData._heroInfo = heroInfo;
			heroCoreData._effectDepotMgr = newEffectDepotMgr;

			// Each branch builds a plain AIController, whatever the monster type.
			switch(heroCoreData._heroInfo._monster_type)
			{
			case TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_NONE:
				heroCoreData._aiContoller = new AIController(); ;
				break;
			case TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_MONSTER:
				heroCoreData._aiContoller = new AIController();
				break;
			default:
				heroCoreData._aiContoller = new AIController();
				break;
			}

			if (heroCoreData._aiContoller == null)
			{
				_errorLog.AssertLog("heroCoreData._aiContoller == null");
			}
			else
			{
                // Init runs before the bundle is added to _dicHeroCoreData, so FindHero does not
                // yet return this unit while Init runs.
                heroCoreData._aiContoller.Init(this, _currentMap, _errorLog, ref heroCoreData);
				
			}

			// SetTeam is called once per added unit, so a team shared by several units is reported
			// several times.
			_currentRule.SetTeam(team_index);
            _dicHeroCoreData.Add(uniqueId, heroCoreData);
        }

		/// <summary>
		/// Start-of-turn work for the unit at the head of the turn table: its effects run StartTurn
		/// and PostStartTurn, and each of its skills counts cooldown and cast down by one. A cast
		/// counter that reaches zero arms the cast by copying the skill id and stored tile into
		/// HeroInfo, and StartTurn then fires it. Example: _currentCast 2 becomes 1 on this turn
		/// and 0 on the unit's next turn, which arms it. An empty turn table makes this do nothing.
		/// </summary>
		private void FirstTurnHeroRefresh()
		{
			if (_lstActionPointHeroUniqueId.Count > 0)
			{
				// Only the head of the table is refreshed; the counters of other units wait for
				// their own turns.
				HeroCoreData herocoredata = FindHero(_lstActionPointHeroUniqueId[0]);
				if(herocoredata == null)
				{
					_errorLog.AssertLog("heroData null");
					return;
				}
                // The effect phases run before the skill counters move, on the same unit.
                herocoredata._effectDepotMgr.StartTurn();
                herocoredata._effectDepotMgr.PostStartTurn();

                Dictionary<int, HeroSkillInfo>.Enumerator iter = herocoredata._heroInfo._dicSkillFirstId.GetEnumerator();
				while(iter.MoveNext())
				{
					if(iter.Current.Value._currentCool > 0)
					{
						iter.Current.Value._currentCool--;
						if(iter.Current.Value._currentCool < 0)
						{
							iter.Current.Value._currentCool = 0;
						}
					}
                    if (iter.Current.Value._currentCast > 0)
                    {
                        iter.Current.Value._currentCast--;
                        if (iter.Current.Value._currentCast < 0)
                        {
                            iter.Current.Value._currentCast = 0;
                        }
                        // Only the step from 1 to 0 arms a cast, since counters at 0 are not
                        // decremented; if two skills reach zero in the same call, the one
                        // enumerated later overwrites _castSkillId and _castTileIdx.
                        if (iter.Current.Value._currentCast == 0)
                        {
                            herocoredata._heroInfo._activeCastFire = true;
                            herocoredata._heroInfo._castSkillId = iter.Current.Key;
                            herocoredata._heroInfo._castTileIdx = iter.Current.Value._castTileIdx;
                        }
                    }
				}
			}
		}

        /// <summary>
        /// RefreshActionGauge must run first, because it builds the turn table whose head
        /// FirstTurnHeroRefresh prepares.
        /// </summary>
        public void StartBattle()
        {
            RefreshActionGauge();
            FirstTurnHeroRefresh();
        }

        /// <summary>
        /// Puts units back on the map for a restart in three passes over the roster. Pass one
        /// re-places living units whose monster type is not MONSTER_TYPE_NONE on their current tile
        /// and clears their effects and added stat state. Passes two and three revive dead
        /// MONSTER_TYPE_NONE units with HP equal to their STATUS_HP stat, first on their die tile
        /// and then on a searched tile nearby. Living MONSTER_TYPE_NONE units and dead units of any
        /// other type are left alone.
        /// </summary>
        public void RestartHeroData()
        {
            Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.Value._heroInfo.isDead() == false)
                {
                    if (iter.Current.Value._heroInfo._monster_type != TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_NONE)
                    {
                        // The unit is written back onto the tile it already holds; -1 in
                        // _preTileIndex and _dieTileIndex is the value this class uses for no
                        // tile.
                        _currentMap.DirectTileOnUnit(iter.Current.Value._heroInfo._currentTileIndex, iter.Current.Key);
                        iter.Current.Value._heroInfo._preTileIndex = -1;
                        iter.Current.Value._heroInfo._dieTileIndex = -1;
                        iter.Current.Value._effectDepotMgr.Clear();
                        iter.Current.Value._heroInfo._total_stat.AddStateClear();
                    }
                }
            }

            Dictionary<int, HeroCoreData>.Enumerator iter2 = _dicHeroCoreData.GetEnumerator();
            while (iter2.MoveNext())
            {
                if (iter2.Current.Value._heroInfo.isDead() == true)
                {
                    if (iter2.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_NONE)
                    {
                        // A die tile that passes IsOnTile takes the unit back directly; a unit
                        // whose die tile fails it keeps its HP and is left to pass three.
                        if (_currentMap.IsOnTile(iter2.Current.Value._heroInfo._dieTileIndex) == true)
                        {
                            _currentMap.DirectTileOnUnit(iter2.Current.Value._heroInfo._dieTileIndex, iter2.Current.Key);
                            iter2.Current.Value._heroInfo._preTileIndex = -1;
                            iter2.Current.Value._heroInfo._dieTileIndex = -1;
                            iter2.Current.Value._effectDepotMgr.Clear();
                            iter2.Current.Value._heroInfo._total_stat.AddStateClear();
                            // HP returns to the STATUS_HP stat truncated to int, e.g. 1250.7
                            // becomes 1250.
                            iter2.Current.Value._heroInfo.CurrentHp = (int)iter2.Current.Value._heroInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.STATUS_HP);
                        }
                    }
                }
            }

            Dictionary<int, HeroCoreData>.Enumerator iter3 = _dicHeroCoreData.GetEnumerator();
            while (iter3.MoveNext())
            {
                // Handles the dead MONSTER_TYPE_NONE units still reported dead after pass two,
                // which includes every one whose die tile failed IsOnTile there.
                if (iter3.Current.Value._heroInfo.isDead() == true)
                {
                    if (iter3.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_NONE)
                    {
                        int currentTileIdx = iter3.Current.Value._heroInfo._dieTileIndex;
                        iter3.Current.Value._heroInfo._currentTileIndex = -1;

                        List<int> lstSearchIndex = new List<int>();
                        // Candidates are the tiles within area distance 5 of the die tile,
                        // gathered by GetAreaTileIdxs; GetSearchOnTile chooses among them with the
                        // die tile as centre.
                        _currentMap.GetAreaTileIdxs(5, currentTileIdx, ref lstSearchIndex);

                        // Whatever GetSearchOnTile returns becomes the unit's tile through
                        // DirectTileOnUnit.
                        currentTileIdx = _currentMap.GetSearchOnTile(currentTileIdx, ref lstSearchIndex);
                        lstSearchIndex.Clear();
                        _currentMap.DirectTileOnUnit(currentTileIdx, iter3.Current.Key);
                        iter3.Current.Value._heroInfo._preTileIndex = -1;
                        iter3.Current.Value._heroInfo._dieTileIndex = -1;
                        iter3.Current.Value._effectDepotMgr.Clear();
                        iter3.Current.Value._heroInfo._total_stat.AddStateClear();
                        iter3.Current.Value._heroInfo.CurrentHp = (int)iter3.Current.Value._heroInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.STATUS_HP);
                    }
                }
            }
        }

		/// <summary>
		/// Writes one total stat of a unit. A statIndex at or beyond the number of UNIT_STATUS
		/// names is dropped without a log, and so is an unknown uniqueId. Setting STATUS_HP also
		/// sets CurrentHp to the value truncated to int, so current HP becomes equal to the new
		/// STATUS_HP; other stats leave CurrentHp alone.
		/// </summary>
		public void SetHeroTotalState(int uniqueId, byte statIndex, float value)
		{
			if(statIndex >= Enum.GetNames(typeof(TypeUNITSTATUS.UNIT_STATUS)).Length)
			{
				return;
			}
			if (_dicHeroCoreData.ContainsKey(uniqueId))
			{
				HeroCoreData herocoredata = _dicHeroCoreData[uniqueId];
				herocoredata._heroInfo._total_stat.SetValue((TypeUNITSTATUS.UNIT_STATUS)statIndex, value);
				// The index is compared as a byte, so only the exact STATUS_HP index touches
				// CurrentHp.
				if(statIndex == (byte)TypeUNITSTATUS.UNIT_STATUS.STATUS_HP)
				{
					herocoredata._heroInfo.CurrentHp = (int)value;
				}
			}
		}

		/// <summary>
		/// Returns the unit's main tile, or -1 for an unknown unit; a dead unit also reports -1
		/// because ProcessDie sets its tile to -1.
		/// </summary>
		public int GetHeroTileIdx(int uniqueId)
		{
			HeroCoreData herocoredata = FindHero(uniqueId);
			if(herocoredata == null)
			{
				_errorLog.AssertLog("heroData null");
				return -1;
			}
			if(herocoredata._heroInfo == null)
			{
				_errorLog.AssertLog("heroInfo null");
				return -1;
			}
			return herocoredata._heroInfo._currentTileIndex;
		}

        /// <summary>
        /// Copies the unit's extra tiles into a new array, which is empty for a one-tile unit.
        /// tileIdxs stays null when the unit is unknown, so callers need a null check, not only a
        /// length check.
        /// </summary>
        public void GetHeroSubTileIdx(int uniqueId, out int[] tileIdxs)
        {
            tileIdxs = null;
            HeroCoreData herocoredata = FindHero(uniqueId);
            if (herocoredata == null)
            {
                _errorLog.AssertLog("heroData null");
                return;
            }
            if (herocoredata._heroInfo == null)
            {
                _errorLog.AssertLog("heroInfo null");
                return;
            }
            // A fresh array each call, so writing into it does not change the unit.
            tileIdxs = new int[herocoredata._heroInfo._lstSubTileIndex.Count];
            for (int i = 0; i < tileIdxs.Length; ++i)
            {
                tileIdxs[i] = herocoredata._heroInfo._lstSubTileIndex[i];
            }
        }

		/// <summary>
		/// An unknown id reports true, the same answer a dead unit gives.
		/// </summary>
		public bool IsDead(int uniqueId)
		{
			HeroCoreData herocoredata = FindHero(uniqueId);
			if(herocoredata == null)
			{
				_errorLog.AssertLog("currentHero herocoredata null");
				return true;
			}
            if (herocoredata._heroInfo == null)
            {
                _errorLog.AssertLog("heroInfo null");
                return true;
            }
            return herocoredata._heroInfo.isDead();
		}

		/// <summary>
		/// Hidden units are skipped as enemy candidates by SearchTarget and
		/// GetDistanceHeroUniqueIds, and a hidden unit on the picked tile stops StartDamageProcess
		/// from hitting anyone.
		/// </summary>
		public void ActiveHide(int uniqueId)
		{
			HeroCoreData herocoredata = FindHero(uniqueId);
			if(herocoredata == null)
			{
				_errorLog.AssertLog("currentHero herocoredata null");
				return;
			}
			if (herocoredata._heroInfo == null)
			{
				_errorLog.AssertLog("heroInfo null");
				return;
			}
			herocoredata._heroInfo._isHide = true;
		}

		public void DeactiveHide(int uniqueId)
		{
			HeroCoreData herocoredata = FindHero(uniqueId);
			if (herocoredata == null)
			{
				_errorLog.AssertLog("currentHero herocoredata null");
				return;
			}
			if (herocoredata._heroInfo == null)
			{
				_errorLog.AssertLog("heroInfo null");
				return;
			}
			herocoredata._heroInfo._isHide = false;
		}

		/// <summary>
		/// An unknown id reports false, that is, visible.
		/// </summary>
		public bool IsHide(int uniqueId)
		{
			HeroCoreData herocoredata = FindHero(uniqueId);
			if (herocoredata == null)
			{
				_errorLog.AssertLog("currentHero herocoredata null");
				return false;
			}
			if(herocoredata._heroInfo == null)
			{
				_errorLog.AssertLog("heroInfo null");
				return false;
			}
			return herocoredata._heroInfo._isHide;
		}

		/// <summary>
		/// Begins the turn of uniqueId, which must be the head of the turn table; any other id, or
		/// an empty table, is logged and refused with false. A dead unit whose AI controller is
		/// inactive returns true without further work. Otherwise a living unit fires an armed cast,
		/// and the unit's action gauge is set to 0.
		/// </summary>
		public bool StartTurn(int uniqueId)
		{
			// Cleared before any validation, so even a refused call leaves the hit list empty.
			_attackTargetList.Clear();

			Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
			while(iter.MoveNext())
			{
				// Every unit's check-effect state is reset at each turn start, not only the acting
				// unit's.
				iter.Current.Value._effectDepotMgr.ClearCheckEffect();
			}
			
			if(_lstActionPointHeroUniqueId.Count == 0)
			{
				_errorLog.AssertLog("_lstActionPointHeroUniqueId.Count == 0");
				return false;
			}
            if (_lstActionPointHeroUniqueId[0] != uniqueId)
            {
                _errorLog.AssertLog("_lstActionPointHeroUniqueId[0] != uniqueId");
                return false;
            }
			HeroCoreData heroData = FindHero(uniqueId);
			if(heroData == null)
			{
				_errorLog.AssertLog("currentHero herocoredata null");
				return false;
			}

            if (heroData._heroInfo == null)
            {
                _errorLog.AssertLog("heroInfo null");
                return false;
            }
            // A dead unit with an active controller does not return here and still goes through
            // the gauge reset below.
            if (heroData._heroInfo.isDead() && !heroData._aiContoller.IsActive())
            {
                return true;
            }

            if (!heroData._heroInfo.isDead())
            {
                
                if (heroData._heroInfo._activeCastFire)
                {
                    // The cast fires at the skill and tile stored by FirstTurnHeroRefresh; passing
                    // ai as true keeps a force-invalid stored tile from being logged, though the
                    // use still fails.
                    StartDamageProcess(uniqueId, heroData._heroInfo._castSkillId, heroData._heroInfo._castTileIdx, true, true);
                }
            }
            // Resetting the gauge is what moves this unit behind the others at the next refill.
            // Example: with ATB 300 and 250 and gauges 1200 and 1000, this unit drops to 0; the
            // next RefreshActionGauge adds one pass, giving 300 and 1250, so the other unit leads.
            heroData._heroInfo._actionGaugePoint = 0;
			return true;
        }

		/// <summary>
		/// Closes the head unit's turn: its effects run EndTurn and an armed cast is disarmed, then
		/// this turn's hit data is dropped, the turn table is rebuilt, the new head gets
		/// FirstTurnHeroRefresh, and the rule is told whose turn is next and evaluates the battle.
		/// The new head is known only after RefreshActionGauge, which fixes this order.
		/// </summary>
		public void EndTurn()
		{
            if(_lstActionPointHeroUniqueId.Count > 0)
            {
                HeroCoreData herocoredata = FindHero(_lstActionPointHeroUniqueId[0]);
				if(herocoredata != null)
				{
					if(herocoredata._effectDepotMgr != null)
					{
						herocoredata._effectDepotMgr.EndTurn();
						// Disarming here makes an armed cast fire once; only a new countdown
						// through FirstTurnHeroRefresh can arm it again.
						if(herocoredata._heroInfo._activeCastFire)
						{
                            herocoredata._heroInfo._castSkillId = 0;
							herocoredata._heroInfo._activeCastFire = false;
						}
					}
				}
            }

            // This turn's hit results are dropped here, so the damage getters must be read before
            // EndTurn.
            _ownerHit = false;
			_lstDamageHeroUniqueId.Clear();

			RefreshActionGauge();

			Dictionary<int, HeroCoreData>.Enumerator iter2 = _dicHeroCoreData.GetEnumerator();
			while(iter2.MoveNext())
			{
				// Every unit, not only the head, loses its move-step flag and its queued damage
				// entries, which GetTargetDamageCount and FixedTargetDamage read.
				iter2.Current.Value._heroInfo._isMoveStep = false;
                iter2.Current.Value._heroInfo._lstEffectDepotCBDamageData.Clear();
			}

			// FirstTurnHeroRefresh reads index 0 of the table just rebuilt, so it must follow
			// RefreshActionGauge.
			FirstTurnHeroRefresh();

            if (_currentRule != null)
            {
                // UpdateTurn receives the new head of the turn table.
                _currentRule.UpdateTurn(_lstActionPointHeroUniqueId[0]);
            }
			_currentRule.ProcessBattleResult();
		}

		/*damage info start*/
		public float GetCurrentHp(int uniqueId)
		{
			// An unknown id reads as 0 HP after a log.
			HeroCoreData herocoredata = FindHero(uniqueId);
			if(herocoredata == null)
			{
				_errorLog.AssertLog("currentHero herocoredata null");
				return 0;
			}
			return herocoredata._heroInfo.CurrentHp;
		}

		/// <summary>
		/// Returns the raw gauge, which StartTurn resets to 0 and RefreshActionGauge raises by
		/// STATUS_ATB per pass.
		/// </summary>
		public float GetActionGuage(int uniqueId)
		{
			HeroCoreData herocoredata = FindHero(uniqueId);
			if(herocoredata == null)
			{
				_errorLog.AssertLog("currentHero herocoredata null");
				return 0;
			}
			return herocoredata._heroInfo._actionGaugePoint;
		}

		/// <summary>
		/// Counts the skills registered with AddHeroSkill for the unit.
		/// </summary>
		public int GetSkillCount(int uniqueId)
		{
			HeroCoreData herocoredata = FindHero(uniqueId);
			if(herocoredata == null)
			{
				_errorLog.AssertLog("currentHero herocoredata null");
				return 0;
			}
			return herocoredata._heroInfo._dicSkillFirstId.Count;
		}

		/// <summary>
		/// index is a position in the skill dictionary's enumeration, the same position
		/// GetSkillCoolTurn, GetSkillActiveCount, GetSkillCastTurn and GetSlotSkillId use, so they
		/// all agree on which skill a slot means. A position past the end returns 0, as an unknown
		/// unit does.
		/// </summary>
		public int GetSkillId(int uniqueId, byte index)
		{
			HeroCoreData herocoredata = FindHero(uniqueId);
			if(herocoredata == null)
			{
				_errorLog.AssertLog("currentHero herocoredata null");
				return 0;
			}

			int i = 0;
			Dictionary<int, HeroSkillInfo>.Enumerator iter = herocoredata._heroInfo._dicSkillFirstId.GetEnumerator();

			while(iter.MoveNext())
			{
				if (i == index)
				{
					return iter.Current.Key;
				}
				i++;
			}
			return 0;
		}

		/// <summary>
		/// Remaining cooldown turns: StartDamageProcess sets it to _coolTurn and
		/// FirstTurnHeroRefresh lowers it by one on each of the unit's turns. Unknown units and
		/// positions past the end both return 0.
		/// </summary>
		public int GetSkillCoolTurn(int uniqueId, byte index)
		{
			HeroCoreData herocoredata = FindHero(uniqueId);
			if(herocoredata == null)
			{
				_errorLog.AssertLog("currentHero herocoredata null");
				return 0;
			}
			
			int i = 0;
			Dictionary<int, HeroSkillInfo>.Enumerator iter = herocoredata._heroInfo._dicSkillFirstId.GetEnumerator();
			
			while(iter.MoveNext())
			{
				if (i == index)
				{
					return iter.Current.Value._currentCool;
				}
				i++;
			}
			return 0;
		}

		/// <summary>
		/// Uses made so far; StartDamageProcess counts them only for skills whose use limit is
		/// above 0.
		/// </summary>
		public int GetSkillActiveCount(int uniqueId, byte index)
		{
			HeroCoreData herocoredata = FindHero(uniqueId);
			if(herocoredata == null)
			{
				_errorLog.AssertLog("currentHero herocoredata null");
				return 0;
			}
			
			int i = 0;
			Dictionary<int, HeroSkillInfo>.Enumerator iter = herocoredata._heroInfo._dicSkillFirstId.GetEnumerator();
			
			while(iter.MoveNext())
			{
				if (i == index)
				{
					return iter.Current.Value._currentUseCount;
				}
				i++;
			}
			return 0;
		}

        /// <summary>
        /// Turns left on a cast countdown; 0 means no countdown is running or the cast has just
        /// been armed.
        /// </summary>
        public int GetSkillCastTurn(int uniqueId, byte index)
        {
            HeroCoreData herocoreData = FindHero(uniqueId);
            if (herocoreData == null)
            {
                _errorLog.AssertLog("currentHero herocoreData null");
                return 0;
            }
            int i = 0;
            Dictionary<int, HeroSkillInfo>.Enumerator iter = herocoreData._heroInfo._dicSkillFirstId.GetEnumerator();
            while (iter.MoveNext())
            {
                if (i == index)
                {
                    return iter.Current.Value._currentCast;
                }
                i++;
            }
            return 0;
        }
		/*damage info end*/

        public void Destroy()
        {
            // Each unit's effects, info and AI are cleared before the roster, turn table and
            // damage list are emptied. The map, rule and log references are kept, so the same
            // instance can take new AddHero calls.
            Dictionary<int, HeroCoreData>.Enumerator hitr = _dicHeroCoreData.GetEnumerator();
            while (hitr.MoveNext())
            {
                hitr.Current.Value._effectDepotMgr.Clear();
                hitr.Current.Value._heroInfo.Clear();
                if (hitr.Current.Value._aiContoller != null)
                {
                    hitr.Current.Value._aiContoller.Clear();
                }
            }

            _dicHeroCoreData.Clear();
            _lstActionPointHeroUniqueId.Clear();
            _lstDamageHeroUniqueId.Clear();
        }

		#region SearchData
		/// <summary>
		/// Single lookup point used by almost every method; returns null rather than throwing for
		/// an unknown id.
		/// </summary>
		public HeroCoreData FindHero(int uniqueId)
		{
			if (_dicHeroCoreData.ContainsKey(uniqueId))
				return _dicHeroCoreData[uniqueId];
			
			return null;
		}

		/// <summary>
		/// Returns the first living unit, in dictionary order, whose main tile or any extra tile is
		/// tileIdx; dead units are skipped, and null means no living unit covers the tile.
		/// </summary>
		public HeroCoreData FindHeroTile(int tileIdx)
		{
			Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
			while (iter.MoveNext())
			{
				if(iter.Current.Value._heroInfo.isDead() == true)				
				{
					continue;
				}				
				if(iter.Current.Value._heroInfo._currentTileIndex == tileIdx)
				{
					return iter.Current.Value;
				}
                if (iter.Current.Value._heroInfo._lstSubTileIndex.Contains(tileIdx))
                {
                    return iter.Current.Value;
                }
			}

			return null;
		}

        /// <summary>
        /// Counts every registered unit, dead ones and chests included.
        /// </summary>
        public int GetHeroCount()
        {
            return _dicHeroCoreData.Count;
        }

        /// <summary>
        /// Dead units other than chests, returned as a byte.
        /// </summary>
        public byte GetDeadHeroCount()
        {
            byte ret = 0;

            Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
                {
                    continue;
                }
                if (iter.Current.Value._heroInfo.isDead() == false)
                    continue;
                ret++;
            }

            return ret;
        }

        /// <summary>
        /// Living units other than chests; this count plus GetDeadHeroCount equals the roster size
        /// minus chests.
        /// </summary>
        public int GetLiveHeroCount()
        {
            int ret = 0;
            Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
                {
                    continue;
                }
                if (iter.Current.Value._heroInfo.isDead() == true)
                    continue;
                ret++;
            }

            return ret;
        }

        /// <summary>
        /// Counts dead units whose monster type is chest, across the whole roster.
        /// </summary>
        public int GetDestroyChestCount(int team)
        {
            int ret = 0;
            Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
            while (iter.MoveNext())
            {
                if(iter.Current.Value._heroInfo.isDead() == false)
                {
                    continue;
                }
                if (iter.Current.Value._heroInfo._monster_type != TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
                {
                    continue;
                }
                ret++;
            }
            return ret;
        }

        /// <summary>
        /// -1 marks an unknown id; unlike most lookups here, nothing is logged.
        /// </summary>
        public int GetHeroID(int uniqueId)
        {
            HeroCoreData herocoreData = FindHero(uniqueId);
            if (herocoreData == null)
            {
                return -1;
            }
            return herocoreData._heroInfo._heroId;
        }

        /// <summary>
        /// -1 both for an unknown id and for a unit on another team, so callers cannot tell these
        /// two cases apart.
        /// </summary>
        public int GetTeamHeroID(int uniqueId, byte team)
        {
            HeroCoreData herocoreData = FindHero(uniqueId);
            if (herocoreData == null)
            {
                return -1;
            }
            if (herocoreData._heroInfo._team_index != team)
            {
                return -1;
            }
            return herocoreData._heroInfo._heroId;
        }

                                   
		/// <summary>
		/// Appends to lstUniqueIds, without clearing it, the living units whose main-tile height
		/// lies between the height at tileIdx minus _height_down and that height plus _height_up.
		/// With team -1 every team qualifies; otherwise teamMatch true takes only that team and
		/// false every other team. Hidden units are left out except in the teamMatch case. Example:
		/// source height 100, _height_up 50 and _height_down 20 keep targets at heights 80 through
		/// 150.
		/// </summary>
		private void GetDistanceHeroUniqueIds(int tileIdx, int range, int team, bool teamMatch, ref HeroSkillInfo skillInfo, ref List<int> lstUniqueIds)
		{
			Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
            int srcTileHeight = _currentMap.GetTileHeight(tileIdx);

			if (team == -1)
			{
				while (iter.MoveNext())
				{
					if(iter.Current.Value._heroInfo.isDead() == true)				
					{
						continue;
					}				
					// _team_index is a byte and never equals -1, so in this mode every hidden unit
					// is skipped.
					if(iter.Current.Value._heroInfo._team_index != team)
					{
                        if (iter.Current.Value._heroInfo._isHide == true)
                            continue;
					}

					// Only the target's main tile decides its height; extra tiles of large units
					// are not tried.
					int targetTileHeight = _currentMap.GetTileHeight(iter.Current.Value._heroInfo._currentTileIndex);
                    if (targetTileHeight > srcTileHeight + skillInfo._height_up)
                    {
                        continue;
                    }
                    if (targetTileHeight < srcTileHeight - skillInfo._height_down)
                    {
                        continue;
                    }

                    lstUniqueIds.Add(iter.Current.Key);
				}

				return;
			}

			if(teamMatch == true)
			{
				while (iter.MoveNext())
				{
					if(iter.Current.Value._heroInfo.isDead() == true)				
					{
						continue;
					}				
					if(iter.Current.Value._heroInfo._team_index != team)
						continue;

					int targetTileHeight = _currentMap.GetTileHeight(iter.Current.Value._heroInfo._currentTileIndex);
                    if (targetTileHeight > srcTileHeight + skillInfo._height_up)
                    {
                        continue;
                    }
                    if (targetTileHeight < srcTileHeight - skillInfo._height_down)
                    {
                        continue;
                    }
                    lstUniqueIds.Add(iter.Current.Key);
				}
			}
			else
			{
				while (iter.MoveNext())
				{
					if(iter.Current.Value._heroInfo.isDead() == true)				
					{
						continue;
					}				
					if(iter.Current.Value._heroInfo._team_index == team)
						continue;
                    if (iter.Current.Value._heroInfo._isHide)
                    {
                        continue;
                    }
                    int targetTileHeight = _currentMap.GetTileHeight(iter.Current.Value._heroInfo._currentTileIndex);
                    if (targetTileHeight > srcTileHeight + skillInfo._height_up)
                    {
                        continue;
                    }
                    if (targetTileHeight < srcTileHeight - skillInfo._height_down)
                    {
                        continue;
                    }
                    lstUniqueIds.Add(iter.Current.Key);
				}
			}
		}
		#endregion


        /// <summary>
        /// Switches the unit's controller on; IsAIController then reports true, and StartTurn lets
        /// a dead unit with an active controller continue to the gauge reset.
        /// </summary>
        public void SetAIController(int uniqueId)
        {
            HeroCoreData heroCoreData = FindHero(uniqueId);
            if (heroCoreData == null)
            {
                _errorLog.AssertLog("heroCoreData == null");
                return;
            }
            heroCoreData._aiContoller.SetActive(true);
        }

		public void ClearAIController(int uniqueId)
		{
			HeroCoreData heroCoreData = FindHero(uniqueId);
			if (heroCoreData == null)
			{
				_errorLog.AssertLog("heroCoreData == null");
				return;
			}
			heroCoreData._aiContoller.SetActive(false);
		}

        /// <summary>
        /// False both for an unknown id, which is logged, and for a unit without a controller,
        /// which is not.
        /// </summary>
        public bool IsAIController(int uniqueId)
        {
            HeroCoreData heroCoreData = FindHero(uniqueId);
            if (heroCoreData == null)
            {
                _errorLog.AssertLog("heroCoreData == null");
                return false;
            }
            if (heroCoreData._aiContoller == null)
            {
                return false;
            }
            return heroCoreData._aiContoller.IsActive();
        }

		/// <summary>
		/// Forwards one AI step to the unit's controller; unknown units and missing controllers are
		/// logged and skipped.
		/// </summary>
		public void UpdateAI(int uniqueId)
		{
			HeroCoreData heroCoreData = FindHero(uniqueId);
			if (heroCoreData == null)
			{
				_errorLog.AssertLog("heroCoreData == null");
				return;
			}
			if (heroCoreData._aiContoller == null)
			{
				_errorLog.AssertLog("heroCoreData._aiContoller == null");
				return;
			}
			heroCoreData._aiContoller.UpdateAI();
		}

		/// <summary>
		/// Hands the same target to every unit's controller, including the target's own and those
		/// of its team; the target must exist and be alive, otherwise nothing changes.
		/// </summary>
		public void SetAllAITarget(int targetId)
		{
			HeroCoreData heroCoreData = FindHero(targetId);
			if(heroCoreData == null)
			{
				_errorLog.AssertLog("heroCoreData == null");
				return;
			}
			if(heroCoreData._heroInfo.isDead() == true)
			{
				_errorLog.AssertLog("targetCoreData._heroInfo.isDead() == true");
				return;
			}

            Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.Value._aiContoller != null)
                {
                    iter.Current.Value._aiContoller.SetClientTarget(ref heroCoreData);
                }
            }
		}

		public bool GetUpdateAIMove(int uniqueId)
		{
			HeroCoreData heroCoreData = FindHero(uniqueId);
			if (heroCoreData == null)
			{
				_errorLog.AssertLog("heroCoreData == null");
				return false;
			}
			if (heroCoreData._aiContoller == null)
			{
				_errorLog.AssertLog("heroCoreData._aiController == null");
				return false;
			}

			return heroCoreData._aiContoller.GetUpdateMove();
		}

		/// <summary>
		/// -1 when the unit or its controller is missing.
		/// </summary>
		public int GetUpdateAIAttackSkillId(int uniqueId)
		{
			HeroCoreData heroCoreData = FindHero(uniqueId);
			if (heroCoreData == null)
			{
				_errorLog.AssertLog("heroCoreData == null");
				return -1;
			}
			if (heroCoreData._aiContoller == null)
			{
				_errorLog.AssertLog("heroCoreData._aiController == null");
				return -1;
			}

			return heroCoreData._aiContoller.GetUpdateAIAttackSkillId();
		}

		/// <summary>
		/// 0 when the unit or its controller is missing, so a loop over GetAIMovePathIndex runs no
		/// steps.
		/// </summary>
		public int GetAIMovePathCount(int uniqueId)
		{
			HeroCoreData heroCoreData = FindHero(uniqueId);
			if (heroCoreData == null)
			{
				_errorLog.AssertLog("heroCoreData == null");
				return 0;
			}
			if (heroCoreData._aiContoller == null)
			{
				_errorLog.AssertLog("heroCoreData == null");
				return 0;
			}

			return heroCoreData._aiContoller.GetAIMovePathCount();
		}

		/// <summary>
		/// index goes straight to the controller; only a missing unit or controller is caught here.
		/// </summary>
		public int GetAIMovePathIndex(int uniqueId, int index)
		{
			HeroCoreData heroCoreData = FindHero(uniqueId);
			if(heroCoreData == null)
			{
				_errorLog.AssertLog("heroCoreData == null");
				return -1;
			}
			if (heroCoreData._aiContoller == null)
			{
				_errorLog.AssertLog("_aiContoller == null");
				return -1;
			}
			return heroCoreData._aiContoller.GetAIMovePathIndex(index);
		}


		#region AttackInfo
        /// <summary>
        /// Attaches an attack fx to a skill already registered with AddHeroSkill. Entries are keyed
        /// by skillFxId, and Dictionary.Add throws ArgumentException if that id is already linked
        /// to the same list. The three link methods differ only in which list they fill:
        /// _attackDatas, _buffDatas or _ccDatas.
        /// </summary>
        public void AddHeroSkillLinkAttack(int uniqueId, int skillId, int skillFxId, byte tile_area_type, byte tile_area_standard_type, int tile_distance)
        {
            HeroCoreData heroData = FindHero(uniqueId);
            if (heroData == null)
            {
                _errorLog.AssertLog("heroData null");
                return;
            }
            if (heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
            {
                _errorLog.AssertLog("skilldata null");
                return;
            }

            // skillID lets ProcessSuccessSkill find the owning skill, and with it the buff and CC
            // lists, from the fx alone.
            HeroFxSkillInfo heroFxSkillInfo = new HeroFxSkillInfo();
            heroFxSkillInfo.skillID = skillId;
            SettingSkillData(ref heroFxSkillInfo, skillFxId, tile_area_type, tile_area_standard_type, tile_distance);
            heroData._heroInfo._dicSkillFirstId[skillId]._attackDatas.Add(skillFxId, heroFxSkillInfo);
        }

		public void AddHeroSkillLinkBuff(int uniqueId, int skillId, int skillFxId, byte tile_area_type, byte tile_area_standard_type, int tile_distance)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if (heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return;
			}
			if (heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
			{
				_errorLog.AssertLog("skilldata null");
				return;
			}

			HeroFxSkillInfo heroFxSkillInfo = new HeroFxSkillInfo();
			heroFxSkillInfo.skillID = skillId;
			SettingSkillData(ref heroFxSkillInfo, skillFxId, tile_area_type, tile_area_standard_type, tile_distance);
			// Buff entries are applied by ProcessSuccessSkill to every unit the skill hits, right
			// after the CC entries.
			heroData._heroInfo._dicSkillFirstId[skillId]._buffDatas.Add(skillFxId, heroFxSkillInfo);
		}

		public void AddHeroSkillLinkCC(int uniqueId, int skillId, int skillFxId, byte tile_area_type, byte tile_area_standard_type, int tile_distance)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if (heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return;
			}
			if (heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
			{
				_errorLog.AssertLog("skilldata null");
				return;
			}

			HeroFxSkillInfo heroFxSkillInfo = new HeroFxSkillInfo();
			heroFxSkillInfo.skillID = skillId;
			SettingSkillData(ref heroFxSkillInfo, skillFxId, tile_area_type, tile_area_standard_type, tile_distance);
			// CC entries are applied to each hit unit before its buff entries.
			heroData._heroInfo._dicSkillFirstId[skillId]._ccDatas.Add(skillFxId, heroFxSkillInfo);
		}

		/// <summary>
		/// Reads a total stat truncated toward zero; GetStatFloatValue returns the same stat
		/// without truncation.
		/// </summary>
		public int GetStatValue(int uniqueId, byte statId)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if (heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return 0;
			}
			return (int)heroData._heroInfo._total_stat.GetValue((TypeUNITSTATUS.UNIT_STATUS)statId);
		}

		/// <summary>
		/// Fills entries 0 through 19 of statusData with stats 0 through 19 cast to UNIT_STATUS, so
		/// the caller's array needs at least 20 slots; a shorter one throws
		/// IndexOutOfRangeException partway through.
		/// </summary>
		public bool GetAllStatus(int uniqueId, ref int[] statusData)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if (heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return false;
			}

			for(int i = 0 ; i < 20; ++i)
			{
				statusData[i] = (int)heroData._heroInfo._total_stat.GetValue((TypeUNITSTATUS.UNIT_STATUS)i);
            }

			return true;
		}

		public float GetStatFloatValue(int uniqueId, byte statId)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if(heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return 0;
			}
			return heroData._heroInfo._total_stat.GetValue((TypeUNITSTATUS.UNIT_STATUS)statId);
       	}

		/// <summary>
		/// Returns the configured cooldown, not the remaining one that GetSkillCoolTurn reports; -1
		/// for an unknown unit or skill.
		/// </summary>
		public int GetSkillMaxCoolTurn(int uniqueId, int skillsequenceId)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if (heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return -1;
			}
			if (heroData._heroInfo._dicSkillFirstId.ContainsKey(skillsequenceId) == false)
			{
				_errorLog.AssertLog("heroData._heroInfo._dicSkillFirstId.ContainsKey(skillsequenceId) == false");
				return -1;
			}

			return heroData._heroInfo._dicSkillFirstId[skillsequenceId]._coolTurn;
		}
        #endregion
		#region AttackAreaInfo

        /// <summary>
        /// Fills three caller lists for a skill aimed at a chosen unit: lstAttackTiles with tiles
        /// in reach from the caster's tile, lstSkillAreaTiles with tiles the first fx covers, and
        /// lstTargetUniqueIds with candidate units, the chosen one first. The lists are appended
        /// to, not cleared. A skill with range type ALL skips the map work and lists every living
        /// unit of its group, leaving lstAttackTiles as given and the chosen target unused.
        /// </summary>
        public void GetTargetAttackAreaTileIdxs(int uniqueId, int skillId, int targetUniqueId, ref List<int> lstAttackTiles,
            ref List<int> lstSkillAreaTiles, ref List<int> lstTargetUniqueIds)
        {
			HeroCoreData heroData = FindHero(uniqueId);
            if (heroData == null)
            {
                _errorLog.AssertLog("heroData null");
                return;
            }
            if (heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
            {
                _errorLog.AssertLog("heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false");
                return;
            }

            HeroSkillInfo heroSkillInfo = heroData._heroInfo._dicSkillFirstId[skillId];
            HeroFxSkillInfo fxSkillInfo = heroSkillInfo.FindFirstFx();
            // invalidHeroCount is true for every skill except the unit's first one; the ALL
            // branches below skip chests when it is true, and the map area functions receive it as
            // well.
            bool invalidHeroCount = false;
            if (heroData._heroInfo.FindFirstSkillID() == skillId)
            {
                invalidHeroCount = false;
            }
            else
            {
                invalidHeroCount = true;
            }

			int attackRange = heroSkillInfo._skillRange;
            if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.ALL)
            {
                switch (heroSkillInfo._skill_Group_Type)
                {
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALL:
                        Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
                        while (iter.MoveNext())
                        {
                            if (invalidHeroCount)
                            {
                                if (iter.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
                                    continue;
                            }
                            if (iter.Current.Value._heroInfo.isDead() == true)
                                continue;
                            // Only main tiles go into the area list; extra tiles of large units
                            // are not added.
                            lstSkillAreaTiles.Add(iter.Current.Value._heroInfo._currentTileIndex);
                            lstTargetUniqueIds.Add(iter.Current.Key);
                        }
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SELF_TEAM_ONLY:
                        Dictionary<int, HeroCoreData>.Enumerator iter2 = _dicHeroCoreData.GetEnumerator();
                        while (iter2.MoveNext())
                        {
                            if (invalidHeroCount)
                            {
                                if (iter2.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
                                    continue;
                            }
                            if (iter2.Current.Value._heroInfo.isDead() == true)
                                continue;
                            if (iter2.Current.Value._heroInfo._team_index != heroData._heroInfo._team_index)
                                continue;
                            lstSkillAreaTiles.Add(iter2.Current.Value._heroInfo._currentTileIndex);
                            lstTargetUniqueIds.Add(iter2.Current.Key);
                        }
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM_ONLY:
                        Dictionary<int, HeroCoreData>.Enumerator iter3 = _dicHeroCoreData.GetEnumerator();
                        while (iter3.MoveNext())
                        {
                            if (invalidHeroCount)
                            {
                                if (iter3.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
                                    continue;
                            }
                            if (iter3.Current.Value._heroInfo.isDead() == true)
                                continue;
                            if (iter3.Current.Value._heroInfo._team_index == heroData._heroInfo._team_index)
                                continue;
                            lstSkillAreaTiles.Add(iter3.Current.Value._heroInfo._currentTileIndex);
                            lstTargetUniqueIds.Add(iter3.Current.Key);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.TILE)
                {
                    // The shape comes from _skillRangeType: TILE and SQUARE have their own
                    // functions, and any other value is drawn as a cross.
                    _currentMap.ProcessAttackAreaTile(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstAttackTiles, invalidHeroCount);
                }
                else if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SQUARE)
                {
                    _currentMap.ProcessAttackAreaSquare(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstAttackTiles, invalidHeroCount);
                }
                else
                {
                    _currentMap.ProcessAttackAreaCross(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstAttackTiles, invalidHeroCount);
                }

                switch (heroSkillInfo._skill_Group_Type)
                {
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM_ONLY:
                        // Candidates come from the height-window search around the caster; unlike
                        // GetAttackAreaTileIdxs, they are not narrowed here to units standing on
                        // an attack tile.
                        GetDistanceHeroUniqueIds(heroData._heroInfo._currentTileIndex, attackRange, heroData._heroInfo._team_index, false, ref heroSkillInfo, ref lstTargetUniqueIds);
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SELF_TEAM_ONLY:
                        GetDistanceHeroUniqueIds(heroData._heroInfo._currentTileIndex, attackRange, heroData._heroInfo._team_index, true, ref heroSkillInfo, ref lstTargetUniqueIds);
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALL:
                        GetDistanceHeroUniqueIds(heroData._heroInfo._currentTileIndex, attackRange, -1, true, ref heroSkillInfo, ref lstTargetUniqueIds);
                        break;
                }


                HeroCoreData heroDataB = FindHero(targetUniqueId);
                if (heroDataB == null)
                {
                    _errorLog.AssertLog("findTargetHeroData null");
                    return;
                }

                // Moving the chosen id to index 0 keeps it first whether or not the search found
                // it, so a target outside the group or height window is still inserted.
                if (lstTargetUniqueIds.Contains(targetUniqueId) == true)
                {
                    lstTargetUniqueIds.Remove(targetUniqueId);
                }
                lstTargetUniqueIds.Insert(0, targetUniqueId);

                // The area comes from the skill's first fx and is centred, by its standard, on
                // either the caster's tile or the chosen target's main tile.
                ProcessTileAreaTarget(fxSkillInfo._tile_area_type, fxSkillInfo._tile_area_standard_type, fxSkillInfo._tile_distance,
                    heroData._heroInfo._currentTileIndex, heroDataB._heroInfo._currentTileIndex, ref lstSkillAreaTiles);


                // Force-invalid tiles are removed last, walking backwards so RemoveAt does not
                // shift entries not yet visited.
                for (int i = lstAttackTiles.Count - 1; i >= 0; --i)
                {
                    if (_currentMap.IsForceInvalid(lstAttackTiles[i]))
                    {
                        lstAttackTiles.RemoveAt(i);
                    }
                }

                for (int i = lstSkillAreaTiles.Count - 1; i >= 0; --i)
                {
                    if (_currentMap.IsForceInvalid(lstSkillAreaTiles[i]))
                    {
                        lstSkillAreaTiles.RemoveAt(i);
                    }
                }
            }
        }

		/// <summary>
		/// Picks the nearest unit for a skill by tile distance from the caster, with no range,
		/// height or area check. Candidates are living units of the skill's group, hidden units
		/// being dropped only for ENEMY_TEAM_ONLY; the caster itself is a candidate for
		/// SELF_TEAM_ONLY and ALL. Only a strictly smaller distance replaces the current pick, so
		/// ties keep the earlier unit. Example: distances 4, 2, 2 pick the second unit.
		/// </summary>
		public int SearchTarget(int uniqueId, int skillId)
		{
			List<int> lstHeroCoreData = new List<int>();

			HeroCoreData heroData = FindHero(uniqueId);
			if(heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return -1;
			}
			if(heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
			{
				_errorLog.AssertLog("heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false");
				return -1;
			}
			HeroSkillInfo heroSkillInfo = heroData._heroInfo._dicSkillFirstId[skillId];
            HeroFxSkillInfo fxSkillInfo = heroSkillInfo.FindFirstFx();
 
			Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
			while(iter.MoveNext())
			{
				if(iter.Current.Value._heroInfo.isDead() == true)				
				{
					continue;
				}				
				switch(heroSkillInfo._skill_Group_Type)
				{
				case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM_ONLY:
                        if (iter.Current.Value._heroInfo._isHide == true)
                            continue;
					if(iter.Current.Value._heroInfo._team_index != heroData._heroInfo._team_index)
					{
						lstHeroCoreData.Add(iter.Current.Value._heroInfo._uniqueId);
					}
					break;
				case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SELF_TEAM_ONLY:
					if(iter.Current.Value._heroInfo._team_index == heroData._heroInfo._team_index)
					{
						lstHeroCoreData.Add(iter.Current.Value._heroInfo._uniqueId);
					}
					break;
				case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALL:
					lstHeroCoreData.Add(iter.Current.Value._heroInfo._uniqueId);
					break;
				default:
					break;
				}
			}

			// -1 when no living unit fits the skill's group.
			if(lstHeroCoreData.Count == 0)
			{
				return -1;
			}

			int heroCoreUniqueId = -1;
 
			int distance = 0;

			List<int>.Enumerator lstIter = lstHeroCoreData.GetEnumerator();
			while(lstIter.MoveNext())
			{
				// Every id in the list came from a roster entry just above, so FindHero finds it.
				HeroCoreData targetHeroData = FindHero(lstIter.Current);

				if(heroCoreUniqueId == -1)
				{
					heroCoreUniqueId = lstIter.Current;
					// Distance is always taken from the caster's main tile, even for a large
					// caster.
					distance = _currentMap.GetTileDistance(heroData._heroInfo._currentTileIndex, targetHeroData._heroInfo._currentTileIndex);
				}
				else
				{
					int smallDistance = _currentMap.GetTileDistance(heroData._heroInfo._currentTileIndex, targetHeroData._heroInfo._currentTileIndex);
					if(smallDistance < distance)
					{
                        heroCoreUniqueId = lstIter.Current;
                        distance = smallDistance;
                    }
				}
			}
			lstHeroCoreData.Clear();

			return heroCoreUniqueId;
		}

		/// <summary>
		/// Like the two-argument SearchTarget, but a candidate must also pass the height window
		/// around the caster and stand, by main tile or any extra tile, on a tile of the skill's
		/// attack area drawn from the caster's position. The nearest survivor is then measured from
		/// tileIdx instead of from the caster; -1 means none survived.
		/// </summary>
		public int SearchTarget(int uniqueId, int tileIdx, int skillId)
		{
			List<int> lstHeroCoreData = new List<int>();
			
			HeroCoreData heroData = FindHero(uniqueId);
			if(heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return -1;
			}
			if(heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
			{
				_errorLog.AssertLog("heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false");
				return -1;
			}
			HeroSkillInfo heroSkillInfo = heroData._heroInfo._dicSkillFirstId[skillId];
            HeroFxSkillInfo fxSkillInfo = heroSkillInfo.FindFirstFx();

			int attackRange = heroSkillInfo._skillRange;
			bool invalidHeroCount = false;
			if (heroData._heroInfo.FindFirstSkillID() == skillId)
			{
                invalidHeroCount = false;
            }
            else
            {
                invalidHeroCount = true;
            }
			List<int> lstTargetTiles = new List<int>();
			// The attack area is drawn from the caster's tile, not from tileIdx.
			if(heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.TILE)
            {
				_currentMap.ProcessAttackAreaTile(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstTargetTiles, invalidHeroCount);
            }
            else if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SQUARE)
            {
				_currentMap.ProcessAttackAreaSquare(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstTargetTiles, invalidHeroCount);
            }
            else
            {
                _currentMap.ProcessAttackAreaCross(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstTargetTiles, invalidHeroCount);
            }

            switch (heroSkillInfo._skill_Group_Type)
			{
			case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM_ONLY:
                GetDistanceHeroUniqueIds(heroData._heroInfo._currentTileIndex, attackRange, heroData._heroInfo._team_index, false, ref heroSkillInfo, ref lstHeroCoreData);
				break;
			case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SELF_TEAM_ONLY:
                GetDistanceHeroUniqueIds(heroData._heroInfo._currentTileIndex, attackRange, heroData._heroInfo._team_index, true, ref heroSkillInfo, ref lstHeroCoreData);
				break;
			case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALL:
                GetDistanceHeroUniqueIds(heroData._heroInfo._currentTileIndex, attackRange, -1, true, ref heroSkillInfo, ref lstHeroCoreData);
				break;
			}


			//휴효 타일을 찾고 유닛을 찾는방식
			//유닛이 있는타일만 추가한다
			for(int i = lstHeroCoreData.Count - 1; i >= 0; --i)
			{
				HeroCoreData targetHeroData = FindHero(lstHeroCoreData[i]);
				if (targetHeroData == null)
				{
					lstHeroCoreData.RemoveAt(i);
					continue;
				}
				// A large unit counts as in reach when any of its extra tiles lies in the attack
				// area, even if its main tile does not.
				if (lstTargetTiles.Contains(targetHeroData._heroInfo._currentTileIndex) == false)
				{
					bool findSubMatch = false;
					if (targetHeroData._heroInfo._lstSubTileIndex.Count > 0)
					{
						List<int>.Enumerator iterSubTile = targetHeroData._heroInfo._lstSubTileIndex.GetEnumerator();
						while (iterSubTile.MoveNext())
						{
							if (lstTargetTiles.Contains(iterSubTile.Current) == true)
							{
								findSubMatch = true;
								break;
							}
						}
					}
					if (findSubMatch == false)
					{
						lstHeroCoreData.RemoveAt(i);
					}
				}
			}
			lstTargetTiles.Clear();
			if(lstHeroCoreData.Count == 0)
			{
				return -1;
			}

			int heroCoreUniqueId = -1;
			
			int distance = 0;
			
			List<int>.Enumerator lstIter = lstHeroCoreData.GetEnumerator();
			while(lstIter.MoveNext())
			{
				HeroCoreData targetHeroData = FindHero(lstIter.Current);
				
				if(heroCoreUniqueId == -1)
				{
					heroCoreUniqueId = lstIter.Current;
					// Distance here is from tileIdx, so the pick can differ from the caster-based
					// overload.
					distance = _currentMap.GetTileDistance(tileIdx, targetHeroData._heroInfo._currentTileIndex);
				}
				else
				{
					int smallDistance = _currentMap.GetTileDistance(tileIdx, targetHeroData._heroInfo._currentTileIndex);
					if(smallDistance < distance)
					{
                        heroCoreUniqueId = lstIter.Current;
                        distance = smallDistance;
                    }
				}
			}
			lstHeroCoreData.Clear();
			
			return heroCoreUniqueId;
		}

        /// <summary>
        /// Fills the same three lists as GetTargetAttackAreaTileIdxs when no target is chosen:
        /// candidates must stand, by main or extra tile, on a reachable attack tile, and the effect
        /// area is centred on the first surviving candidate. The lists are appended to, not
        /// cleared.
        /// </summary>
        public void GetAttackAreaTileIdxs(int uniqueId, int skillId, byte direction, ref List<int> lstAttackTiles,
            ref List<int> lstSkillAreaTiles, ref List<int> lstTargetUniqueIds)
        {
            HeroCoreData heroData = FindHero(uniqueId);
            if (heroData == null)
            {
                _errorLog.AssertLog("heroData null");
                return;
            }
            if (heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
            {
                _errorLog.AssertLog("heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false");
                return;
            }
            HeroSkillInfo heroSkillInfo = heroData._heroInfo._dicSkillFirstId[skillId];
            bool invalidHeroCount = false;
            if (heroData._heroInfo.FindFirstSkillID() == skillId)
            {
                invalidHeroCount = false;
            }
            else
            {
                invalidHeroCount = true;
            }
            HeroFxSkillInfo fxSkillInfo = heroSkillInfo.FindFirstFx();
            if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.ALL)
            {
                switch (heroSkillInfo._skill_Group_Type)
                {
                case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SELF_TEAM_ONLY:
                        Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
                        while (iter.MoveNext())
                        {
                            if (invalidHeroCount)
                            {
                                if (iter.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
                                    continue;
                            }
                            if (iter.Current.Value._heroInfo.isDead() == true)
                            {
                                continue;
                            }
                            if (iter.Current.Value._heroInfo._team_index != heroData._heroInfo._team_index)
                            {
                                continue;
                            }
                            lstSkillAreaTiles.Add(iter.Current.Value._heroInfo._currentTileIndex);
                            lstTargetUniqueIds.Add(iter.Current.Key);
                        }
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM_ONLY:
                        Dictionary<int, HeroCoreData>.Enumerator iter2 = _dicHeroCoreData.GetEnumerator();
                        while (iter2.MoveNext())
                        {
                            if (invalidHeroCount)
                            {
                                if (iter2.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
                                    continue;
                            }
                            if (iter2.Current.Value._heroInfo.isDead() == true)
                            {
                                continue;
                            }
                            if (iter2.Current.Value._heroInfo._team_index == heroData._heroInfo._team_index)
                            {
                                continue;
                            }
                            lstSkillAreaTiles.Add(iter2.Current.Value._heroInfo._currentTileIndex);
                            lstTargetUniqueIds.Add(iter2.Current.Key);
                        }
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALL:
                        Dictionary<int, HeroCoreData>.Enumerator iter3 = _dicHeroCoreData.GetEnumerator();
                        while (iter3.MoveNext())
                        {
                            if (invalidHeroCount)
                            {
                                if (iter3.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
                                    continue;
                            }
                            if (iter3.Current.Value._heroInfo.isDead() == true)
                            {
                                continue;
                            }
                            lstSkillAreaTiles.Add(iter3.Current.Value._heroInfo._currentTileIndex);
                            lstTargetUniqueIds.Add(iter3.Current.Key);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                int attackRange = heroSkillInfo._skillRange;
                if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.TILE)
                {
                    _currentMap.ProcessAttackAreaTile(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstAttackTiles, invalidHeroCount);
                }
                else if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SQUARE)
                {
                    _currentMap.ProcessAttackAreaSquare(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstAttackTiles, invalidHeroCount);
                }
                else
                {
                    _currentMap.ProcessAttackAreaCross(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstAttackTiles, invalidHeroCount);
                }

                switch (heroSkillInfo._skill_Group_Type)
                {
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SELF_TEAM_ONLY:
                        GetDistanceHeroUniqueIds(heroData._heroInfo._currentTileIndex, attackRange, heroData._heroInfo._team_index, true, ref heroSkillInfo, ref lstTargetUniqueIds);
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM_ONLY:
                        GetDistanceHeroUniqueIds(heroData._heroInfo._currentTileIndex, attackRange, heroData._heroInfo._team_index, false, ref heroSkillInfo, ref lstTargetUniqueIds);
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALL:
                        GetDistanceHeroUniqueIds(heroData._heroInfo._currentTileIndex, attackRange, -1, true, ref heroSkillInfo, ref lstTargetUniqueIds);
                        break;
                }

                // Filtering and the area step run only when the search found someone; otherwise
                // lstSkillAreaTiles stays as given.
                if (lstTargetUniqueIds.Count > 0)
                {
                    for (int i = lstTargetUniqueIds.Count - 1; i >= 0; --i)
                    {
                        HeroCoreData targetHeroData = FindHero(lstTargetUniqueIds[i]);
                        if (targetHeroData == null)
                        {
                            lstTargetUniqueIds.RemoveAt(i);
                            continue;
                        }
                        if (lstAttackTiles.Contains(targetHeroData._heroInfo._currentTileIndex) == false)
                        {
                            // findMatch starts true and here means drop the unit; it turns false
                            // as soon as one extra tile lies in the attack area, which keeps the
                            // unit.
                            bool findMatch = true;
                            if (targetHeroData._heroInfo._lstSubTileIndex.Count > 0)
                            {
                                List<int>.Enumerator iterSubTile = targetHeroData._heroInfo._lstSubTileIndex.GetEnumerator();
                                while (iterSubTile.MoveNext())
                                {
                                    if (lstAttackTiles.Contains(iterSubTile.Current) == true)
                                    {
                                        findMatch = false;
                                        break;
                                    }
                                }
                            }
                            if (findMatch)
                            {
                                lstTargetUniqueIds.RemoveAt(i);
                            }
                        }
                    }
                    // Removal walked backwards, so the remaining ids keep their order; with an
                    // empty list passed in, index 0 is the first surviving candidate in dictionary
                    // order.
                    if (lstTargetUniqueIds.Count > 0)
                    {
                        int targetHeroDataUniqueId = lstTargetUniqueIds[0];

                        HeroCoreData findTargetHeroData = FindHero(targetHeroDataUniqueId);

                        ProcessTileAreaTarget(fxSkillInfo._tile_area_type, fxSkillInfo._tile_area_standard_type, fxSkillInfo._tile_distance,
                            heroData._heroInfo._currentTileIndex, findTargetHeroData._heroInfo._currentTileIndex, ref lstSkillAreaTiles);
                    }
                }
                for (int i = lstAttackTiles.Count - 1; i >= 0; --i)
                {
                    if (_currentMap.IsForceInvalid(lstAttackTiles[i]))
                    {
                        lstAttackTiles.RemoveAt(i);
                    }
                }
                for (int i = lstSkillAreaTiles.Count - 1; i >= 0; --i)
                {
                    if (_currentMap.IsForceInvalid(lstSkillAreaTiles[i]))
                    {
                        lstSkillAreaTiles.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Ground-targeted variant of GetAttackAreaTileIdxs: attack tiles still come from the
        /// caster's tile, but the height window for candidates and the target centre of the effect
        /// area are taken from touchTileIdx. The area is built whenever the search found any
        /// candidate, even if none survives the attack-tile filter.
        /// </summary>
        public void GetGroundAttackAreaTileIdxs(int uniqueId, int touchTileIdx, int skillId, byte direction, ref List<int> lstAttackTiles,
            ref List<int> lstSkillAreaTiles, ref List<int> lstTargetUniqueIds)
        {
            HeroCoreData heroData = FindHero(uniqueId);
            if (heroData == null)
            {
                _errorLog.AssertLog("heroData null");
                return;
            }
            if (heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
            {
                _errorLog.AssertLog("heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false");
                return;
            }
            HeroSkillInfo heroSkillInfo = heroData._heroInfo._dicSkillFirstId[skillId];
            bool invalidHeroCount = false;
            if (heroData._heroInfo.FindFirstSkillID() == skillId)
            {
                invalidHeroCount = false;
            }
            else
            {
                invalidHeroCount = true;
            }
            HeroFxSkillInfo fxSkillInfo = heroSkillInfo.FindFirstFx();
            if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.ALL)
            {
                switch (heroSkillInfo._skill_Group_Type)
                {
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SELF_TEAM_ONLY:
                        Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
                        while (iter.MoveNext())
                        {
                            if (invalidHeroCount)
                            {
                                if (iter.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
                                    continue;
                            }
                            if (iter.Current.Value._heroInfo.isDead() == true)
                            {
                                continue;
                            }
                            if (iter.Current.Value._heroInfo._team_index != heroData._heroInfo._team_index)
                            {
                                continue;
                            }
                            lstSkillAreaTiles.Add(iter.Current.Value._heroInfo._currentTileIndex);
                            lstTargetUniqueIds.Add(iter.Current.Key);
                        }
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM_ONLY:
                        Dictionary<int, HeroCoreData>.Enumerator iter2 = _dicHeroCoreData.GetEnumerator();
                        while (iter2.MoveNext())
                        {
                            if (invalidHeroCount)
                            {
                                if (iter2.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
                                    continue;
                            }
                            if (iter2.Current.Value._heroInfo.isDead() == true)
                            {
                                continue;
                            }
                            if (iter2.Current.Value._heroInfo._team_index == heroData._heroInfo._team_index)
                            {
                                continue;
                            }
                            lstSkillAreaTiles.Add(iter2.Current.Value._heroInfo._currentTileIndex);
                            lstTargetUniqueIds.Add(iter2.Current.Key);
                        }
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALL:
                        Dictionary<int, HeroCoreData>.Enumerator iter3 = _dicHeroCoreData.GetEnumerator();
                        while (iter3.MoveNext())
                        {
                            if (invalidHeroCount)
                            {
                                if (iter3.Current.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
                                    continue;
                            }
                            if (iter3.Current.Value._heroInfo.isDead() == true)
                            {
                                continue;
                            }
                            lstSkillAreaTiles.Add(iter3.Current.Value._heroInfo._currentTileIndex);
                            lstTargetUniqueIds.Add(iter3.Current.Key);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                int attackRange = heroSkillInfo._skillRange;
                if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.TILE)
                {
                    _currentMap.ProcessAttackAreaTile(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstAttackTiles, invalidHeroCount);
                }
                else if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SQUARE)
                {
                    _currentMap.ProcessAttackAreaSquare(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstAttackTiles, invalidHeroCount);
                }
                else
                {
                    _currentMap.ProcessAttackAreaCross(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstAttackTiles, invalidHeroCount);
                }
                switch (heroSkillInfo._skill_Group_Type)
                {
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SELF_TEAM_ONLY:
                        // The height window is centred on touchTileIdx, so candidates are judged
                        // by height relative to the touched tile rather than the caster.
                        GetDistanceHeroUniqueIds(touchTileIdx, attackRange, heroData._heroInfo._team_index, true, ref heroSkillInfo, ref lstTargetUniqueIds);
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM_ONLY:
                        GetDistanceHeroUniqueIds(touchTileIdx, attackRange, heroData._heroInfo._team_index, false, ref heroSkillInfo, ref lstTargetUniqueIds);
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALL:
                        GetDistanceHeroUniqueIds(touchTileIdx, attackRange, -1, true, ref heroSkillInfo, ref lstTargetUniqueIds);
                        break;
                }

                if (lstTargetUniqueIds.Count > 0)
                {
                    for (int i = lstTargetUniqueIds.Count - 1; i >= 0; --i)
                    {
                        HeroCoreData targetHeroData = FindHero(lstTargetUniqueIds[i]);
                        if (targetHeroData == null)
                        {
                            lstTargetUniqueIds.RemoveAt(i);
                            continue;
                        }
                        if (lstAttackTiles.Contains(targetHeroData._heroInfo._currentTileIndex) == false)
                        {
                            bool findMatch = true;
                            if (targetHeroData._heroInfo._lstSubTileIndex.Count > 0)
                            {
                                List<int>.Enumerator iterSubTile = targetHeroData._heroInfo._lstSubTileIndex.GetEnumerator();
                                while (iterSubTile.MoveNext())
                                {
                                    if (lstAttackTiles.Contains(iterSubTile.Current) == true)
                                    {
                                        findMatch = false;
                                        break;
                                    }
                                }
                            }
                            if(findMatch)
                            {
                                lstTargetUniqueIds.RemoveAt(i);
                            }
                        }
                    }

                    // With a fx standard other than ATTACKER the area sits on touchTileIdx; with
                    // ATTACKER it sits on the caster's tile.
                    ProcessTileAreaTarget(fxSkillInfo._tile_area_type, fxSkillInfo._tile_area_standard_type, fxSkillInfo._tile_distance,
                        heroData._heroInfo._currentTileIndex, touchTileIdx, ref lstSkillAreaTiles);
                }

                for (int i = lstAttackTiles.Count - 1; i >= 0; --i)
                {
                    if (_currentMap.IsForceInvalid(lstAttackTiles[i]))
                    {
                        lstAttackTiles.RemoveAt(i);
                    }
                }
                for (int i = lstSkillAreaTiles.Count - 1; i >= 0; --i)
                {
                    if (_currentMap.IsForceInvalid(lstSkillAreaTiles[i]))
                    {
                        lstSkillAreaTiles.RemoveAt(i);
                    }
                }
            }
        }

		/// <summary>
		/// Fills lstMoveTiles with tiles reachable within the unit's STATUS_SPEED and
		/// lstAttackTiles with tiles the skill could hit. With range type ALL, the attack tiles are
		/// the main tiles of living units of the skill's group and force-invalid tiles are kept;
		/// otherwise the map combines move and attack areas and force-invalid tiles are removed
		/// from both lists.
		/// </summary>
		public void GetMoveAttackTileIdxs(int uniqueId, int skillId, ref List<int> lstMoveTiles, ref List<int> lstAttackTiles)
		{			
            HeroCoreData heroData = FindHero(uniqueId);
            if (heroData == null)
            {
                _errorLog.AssertLog("heroData null");
                return;
            }
            if (heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
            {
                _errorLog.AssertLog("heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false");
                return;
            }
            HeroSkillInfo heroSkillInfo = heroData._heroInfo._dicSkillFirstId[skillId];
            // Move range is STATUS_SPEED truncated toward zero, e.g. 3.9 becomes 3.
            int moveRange = (int)heroData._heroInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.STATUS_SPEED);
            _currentMap.ProcessMoveArea(moveRange, heroData._heroInfo._currentTileIndex, ref heroData, ref lstMoveTiles);
            HeroFxSkillInfo fxSkillInfo = heroSkillInfo.FindFirstFx();
            if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.ALL)
            {
                switch (heroSkillInfo._skill_Group_Type)
                {
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SELF_TEAM_ONLY:
                        Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
                        while (iter.MoveNext())
                        {
                            if (iter.Current.Value._heroInfo.isDead() == true)
                            {
                                continue;
                            }
                            if (iter.Current.Value._heroInfo._team_index != heroData._heroInfo._team_index)
                            {
                                continue;
                            }
                            // The Contains check keeps each tile once, including tiles already in
                            // the list passed in.
                            if (lstAttackTiles.Contains(iter.Current.Value._heroInfo._currentTileIndex) == false)
                            {
                                lstAttackTiles.Add(iter.Current.Value._heroInfo._currentTileIndex);
                            }
                        }
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM_ONLY:
                        Dictionary<int, HeroCoreData>.Enumerator iter2 = _dicHeroCoreData.GetEnumerator();
                        while (iter2.MoveNext())
                        {
                            if (iter2.Current.Value._heroInfo.isDead() == true)
                            {
                                continue;
                            }
                            if (iter2.Current.Value._heroInfo._team_index == heroData._heroInfo._team_index)
                            {
                                continue;
                            }
                            if (lstAttackTiles.Contains(iter2.Current.Value._heroInfo._currentTileIndex) == false)
                            {
                                lstAttackTiles.Add(iter2.Current.Value._heroInfo._currentTileIndex);
                            }
                        }
                        break;
                    case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALL:
                        Dictionary<int, HeroCoreData>.Enumerator iter3 = _dicHeroCoreData.GetEnumerator();
                        while (iter3.MoveNext())
                        {
                            if (iter3.Current.Value._heroInfo.isDead() == true)
                            {
                                continue;
                            }
                            if (lstAttackTiles.Contains(iter3.Current.Value._heroInfo._currentTileIndex) == false)
                            {
                                lstAttackTiles.Add(iter3.Current.Value._heroInfo._currentTileIndex);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                int attackRange = heroSkillInfo._skillRange;
                // The map builds the attack list from the unit, the skill and the move tiles
                // gathered above.
                _currentMap.ProcessMoveAreaAddAttackArea(attackRange, ref heroData, ref heroSkillInfo, ref lstMoveTiles, ref lstAttackTiles);
                for(int i = lstAttackTiles.Count - 1; i >= 0 ; --i)
                {
                    if (_currentMap.IsForceInvalid(lstAttackTiles[i]))
                    {
                        lstAttackTiles.RemoveAt(i);
                    }
                }

                for (int i = lstMoveTiles.Count - 1; i >= 0; --i)
                {
                    if (_currentMap.IsForceInvalid(lstMoveTiles[i]))
                    {
                        lstMoveTiles.RemoveAt(i);
                    }
                }
            }
		}

		/// <summary>
		/// Path from the unit's tile to endTileIdx; GetPathA gets -1 in the skill slot, where
		/// GetSkillMoveTileToTarget passes a skill id.
		/// </summary>
		public void GetMovePathA(int uniqueId, int endTileIdx, ref List<int> lstTilePath)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if(heroData == null)
			{
				_errorLog.AssertLog("heroData null");
                return;
			}
			_currentMap.GetPathA(heroData._heroInfo._currentTileIndex, endTileIdx, ref heroData, -1, ref lstTilePath);
		}

		/// <summary>
		/// Chooses the tile the unit should move to this turn so that skillId can reach targetId.
		/// It paths toward the target, walks the path while it stays in the move area, and stops at
		/// the first empty path tile whose attack area covers the target's main or any extra tile;
		/// otherwise it ends on the last walkable path tile. Returns the unit's own tile when no
		/// step is taken, and -1 when the unit, target or skill is unknown.
		/// </summary>
		public int GetSkillMoveTileToTarget(int uniqueId, int targetId , int skillId)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if(heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return -1;
			}
			HeroCoreData targetHeroData= FindHero(targetId);
			if(targetHeroData == null)
			{
				_errorLog.AssertLog("targetData null");
				return -1;
			}
			if(heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
			{
				_errorLog.AssertLog("skillId null");
				return -1;
			}
			HeroSkillInfo heroSkillInfo = heroData._heroInfo._dicSkillFirstId[skillId];
            bool invalidHeroCount = false;
            if (heroData._heroInfo.FindFirstSkillID() == skillId)
            {
                invalidHeroCount = false;
            }
            else
            {
                invalidHeroCount = true;
            }
			int attackRange = heroSkillInfo._skillRange;

			//이동 범위 구하기
			int moveRange = (int)heroData._heroInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.STATUS_SPEED);
			List<int> lstMoveTileIdx = new List<int>();
			_currentMap.ProcessMoveArea(moveRange, heroData._heroInfo._currentTileIndex, ref heroData, ref lstMoveTileIdx);

			//공격 타켓 중앙값 잡기
			int targetTileIdx = targetHeroData._heroInfo._currentTileIndex;
			// For CROSS skills the path goal becomes the cross tile around the target, within
			// attackRange, that passes IsOnTile and lies closest to the caster. The target's own
			// tile serves as the not-yet-chosen marker, so the first passing tile is taken before
			// any distance comparison, and ties keep the earlier tile.
			if(heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.CROSS)
            {
				List<int> lstAttackTiles = new List<int>();
				int distance = 0;

                _currentMap.GetCrossTileIdxs(attackRange, targetHeroData._heroInfo._currentTileIndex, ref lstAttackTiles);
				for(int i = 0 ; i < lstAttackTiles.Count; ++i)
				{
					if(_currentMap.IsOnTile(lstAttackTiles[i]))
					{
						if(targetTileIdx == targetHeroData._heroInfo._currentTileIndex)
						{
							targetTileIdx = lstAttackTiles[i];
							distance = _currentMap.GetTileDistance(heroData._heroInfo._currentTileIndex, lstAttackTiles[i]);
						}
						else
						{
							int smallDistance = _currentMap.GetTileDistance(heroData._heroInfo._currentTileIndex, lstAttackTiles[i]);
							if(smallDistance < distance)
							{
								targetTileIdx = lstAttackTiles[i];
								distance = smallDistance;
							}
						}
                    }
				}
            }
			
			List<int> lstPathTiles = new List<int>();
			_currentMap.GetPathA(heroData._heroInfo._currentTileIndex, targetTileIdx, ref heroData, skillId, ref lstPathTiles);
            // If no path reaches the goal, the target's extra tiles are tried in order and the
            // first one that yields a path is used.
            if (lstPathTiles.Count == 0)
            {
                List<int>.Enumerator targetTiles = targetHeroData._heroInfo._lstSubTileIndex.GetEnumerator();
                while (targetTiles.MoveNext())
                {
                    _currentMap.GetPathA(heroData._heroInfo._currentTileIndex, targetTiles.Current, ref heroData, skillId, ref lstPathTiles);
                    if (lstPathTiles.Count > 0)
                    {
                        break;
                    }
                }
            }
            List<int>.Enumerator iterPath = lstPathTiles.GetEnumerator();
			List<int> lstAttackTile = new List<int>();
            // The walk starts from the unit's own tile, which is what is returned when the first
            // path tile already lies outside the move area.
            int moveTargetTileIdx = heroData._heroInfo._currentTileIndex;
			while (iterPath.MoveNext())
			{
                // The walk stops at the first tile outside the move area, so the result never lies
                // beyond what ProcessMoveArea allowed.
                if (lstMoveTileIdx.Contains(iterPath.Current) == false)
                {
                    break;
                }
				// Only tiles with no unit on them are tested as attack positions; an occupied tile
				// is still passed through and becomes the current result.
				if(_currentMap.GetTileUniqueId(iterPath.Current) == -1)
				{
				
					if(heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.TILE)
					{
						_currentMap.ProcessAttackAreaTile(attackRange, iterPath.Current, ref heroData, ref heroSkillInfo, ref lstAttackTile, invalidHeroCount);
					}
					else if(heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SQUARE)
					{
						_currentMap.ProcessAttackAreaSquare(attackRange, iterPath.Current, ref heroData, ref heroSkillInfo, ref lstAttackTile, invalidHeroCount);
					}
					else
					{
						_currentMap.ProcessAttackAreaCross(attackRange, iterPath.Current, ref heroData, ref heroSkillInfo, ref lstAttackTile, invalidHeroCount);
					}
					// Covering the main tile ends the walk at once; otherwise the extra tiles are
					// checked.
					if (lstAttackTile.Contains(targetHeroData._heroInfo._currentTileIndex) == true)
                    {
                        moveTargetTileIdx = iterPath.Current;
                        lstAttackTile.Clear();
                        break;
                    }
                    if (targetHeroData._heroInfo._lstSubTileIndex.Count > 0)
                    {
                        bool findMatch = false;
                        List<int>.Enumerator iterSubTile = targetHeroData._heroInfo._lstSubTileIndex.GetEnumerator();
                        while (iterSubTile.MoveNext())
                        {
                            if (lstAttackTile.Contains(iterSubTile.Current) == true)
                            {
                                findMatch = true;
                                break;
                            }
                        }
                        if (findMatch == true)
                        {
                            moveTargetTileIdx = iterPath.Current;
                            lstAttackTile.Clear();
                            break;
                        }
                    }
					// The scratch list is emptied after each test so the next tile's area starts
					// empty.
					lstAttackTile.Clear();
				}
                // Reached for occupied tiles and for empty tiles that cannot hit the target, so
                // the result advances along the path even when no attack position is found.
                moveTargetTileIdx = iterPath.Current;
			}
            // When the walk ended on a tile other than the start that fails IsOnTile, a second
            // attempt paths to a tile picked by GetSearchOnTile near the target among the move
            // tiles and repeats the same walk; if that search gives -1 the path stays empty and
            // the unit keeps its own tile.
            if (moveTargetTileIdx != heroData._heroInfo._currentTileIndex)
            {
                if (_currentMap.IsOnTile(moveTargetTileIdx) == false)
                {
                    int targetSearchTileIdx = _currentMap.GetSearchOnTile(targetHeroData._heroInfo._currentTileIndex, ref lstMoveTileIdx);
                    lstPathTiles.Clear();
                    if (targetSearchTileIdx != -1)
                    {
                        _currentMap.GetPathA(heroData._heroInfo._currentTileIndex, targetSearchTileIdx, ref heroData, skillId, ref lstPathTiles);
                    }
                    iterPath = lstPathTiles.GetEnumerator();
                    // The second walk starts again from the unit's own tile.
                    moveTargetTileIdx = heroData._heroInfo._currentTileIndex;
                    while (iterPath.MoveNext())
                    {
                        if (lstMoveTileIdx.Contains(iterPath.Current) == false)
                        {
                            break;
                        }
                        if (_currentMap.GetTileUniqueId(iterPath.Current) == -1)
                        {
                            if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.TILE)
                            {
                                _currentMap.ProcessAttackAreaTile(attackRange, iterPath.Current, ref heroData, ref heroSkillInfo, ref lstAttackTile, invalidHeroCount);
                            }
                            else if (heroSkillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SQUARE)
                            {
                                _currentMap.ProcessAttackAreaSquare(attackRange, iterPath.Current, ref heroData, ref heroSkillInfo, ref lstAttackTile, invalidHeroCount);
                            }
                            else
                            {
                                _currentMap.ProcessAttackAreaCross(attackRange, iterPath.Current, ref heroData, ref heroSkillInfo, ref lstAttackTile, invalidHeroCount);
                            }
                            if (lstAttackTile.Contains(targetHeroData._heroInfo._currentTileIndex) == true)
                            {
                                moveTargetTileIdx = iterPath.Current;
                                lstAttackTile.Clear();
                                break;
                            }
                            if (targetHeroData._heroInfo._lstSubTileIndex.Count > 0)
                            {
                                bool findMatch = false;
                                List<int>.Enumerator iterSubTile = targetHeroData._heroInfo._lstSubTileIndex.GetEnumerator();
                                while (iterSubTile.MoveNext())
                                {
                                    if (lstAttackTile.Contains(iterSubTile.Current) == true)
                                    {
                                        findMatch = true;
                                        break;
                                    }
                                }
                                if (findMatch == true)
                                {
                                    moveTargetTileIdx = iterPath.Current;
                                    lstAttackTile.Clear();
                                    break;
                                }
                            }
                            lstAttackTile.Clear();
                        }
                        moveTargetTileIdx = iterPath.Current;
                    }
                }
            }
            return moveTargetTileIdx;
		}

		/// <summary>
		/// Checks whether skillId can reach targetId from the caster's current tile without moving,
		/// and returns the tile to aim at: the target's main tile if it is in the attack area, else
		/// the first of its extra tiles that is, else -1. Range type ALL needs only the group rule
		/// to pass and returns the main tile. The map area functions receive false for
		/// invalidHeroCount here.
		/// </summary>
		public int IsAttackClient(int uniqueId, int targetId, int skillId)
        {
            HeroCoreData heroData = FindHero(uniqueId);
            if (heroData == null)
            {
                _errorLog.AssertLog("heroData null");
                return -1;
            }
            HeroCoreData targetHeroData = FindHero(targetId);
            if (targetHeroData == null)
            {
                _errorLog.AssertLog("targetData null");
                return -1;
            }
            if (heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
            {
                _errorLog.AssertLog("skillId null");
                return -1;
            }

            // The chest rule comes first: a skill other than the unit's first one cannot aim at a
            // chest, whatever its range.
            if(heroData._heroInfo.FindFirstSkillID() != skillId && 
                    targetHeroData._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
            {
                return -1;
            }

            HeroSkillInfo heroSkillInfo = heroData._heroInfo._dicSkillFirstId[skillId];
            int attackRange = heroSkillInfo._skillRange;
            List<int> lstAttackTile = new List<int>();
            HeroFxSkillInfo fxSkillInfo = heroSkillInfo.FindFirstFx();
            switch (heroSkillInfo._skillRangeType)
            {
                case TypeSKILLUSEAREA.SKILL_USE_AREA.ALL:
                    switch (heroSkillInfo._skill_Group_Type)
                    {
                        case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SELF_TEAM_ONLY:
                            if (heroData._heroInfo._team_index == targetHeroData._heroInfo._team_index)
                            {
                                return targetHeroData._heroInfo._currentTileIndex;
                            }
                            break;
                        case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM_ONLY:
                            if (heroData._heroInfo._team_index != targetHeroData._heroInfo._team_index)
                            {
                                return targetHeroData._heroInfo._currentTileIndex;
                            }
                            break;
                        case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALL:
                            return targetHeroData._heroInfo._currentTileIndex;
                    }
                    // An ALL skill whose group rule fails leaves the tile list empty, so the
                    // checks below end at -1.
                    break;
                case TypeSKILLUSEAREA.SKILL_USE_AREA.TILE:
                    _currentMap.ProcessAttackAreaTile(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstAttackTile, false);
                    break;
                case TypeSKILLUSEAREA.SKILL_USE_AREA.CROSS:
                    _currentMap.ProcessAttackAreaCross(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstAttackTile, false);
                    break;
                case TypeSKILLUSEAREA.SKILL_USE_AREA.SQUARE:
                    _currentMap.ProcessAttackAreaSquare(attackRange, heroData._heroInfo._currentTileIndex, ref heroData, ref heroSkillInfo, ref lstAttackTile, false);
                    break;
                default:
                    return -1;
            }
            // The main tile wins over extra tiles when both lie in the area.
            if (lstAttackTile.Contains(targetHeroData._heroInfo._currentTileIndex) == true)
            {
                lstAttackTile.Clear();
                return targetHeroData._heroInfo._currentTileIndex;
            }
            else if (targetHeroData._heroInfo._lstSubTileIndex.Count > 0)
            {
                int returnTile = -1;
                List<int>.Enumerator iterSubTile = targetHeroData._heroInfo._lstSubTileIndex.GetEnumerator();
                while (iterSubTile.MoveNext())
                {
                    if (lstAttackTile.Contains(iterSubTile.Current) == true)
                    {
                        returnTile = iterSubTile.Current;
                        break;
                    }
                }
                lstAttackTile.Clear();
                return returnTile;
            }
            return -1;
        }
		#endregion


		#region SkillInfo
		/// <summary>
		/// Sets current HP directly; the STATUS_HP stat is left as it is.
		/// </summary>
		public void SetHeroHp(int uniqueId, int hp)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if(heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return;
			}
			heroData._heroInfo.CurrentHp = hp;
		}

		/// <summary>
		/// Same slot order as GetSkillId, but -1 rather than 0 for an unknown unit or a slot past
		/// the end.
		/// </summary>
		public int GetSlotSkillId(int uniqueId, int slotIndex)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if(heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return -1;
			}

			int i = 0;
			Dictionary<int, HeroSkillInfo>.Enumerator iter = heroData._heroInfo._dicSkillFirstId.GetEnumerator();
			
			while(iter.MoveNext())
			{
				if (i == slotIndex)
				{
					return iter.Current.Key;
				}
				i++;
			}
			return -1;
		}

		/// <summary>
		/// Read-and-clear: returns the pending swap partner, or -1, and resets _swapTarget to -1 on
		/// this unit and on the partner if it exists, so a second call for either unit returns -1.
		/// </summary>
		public int GetSwapPositionTarget(int uniqueId)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if(heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return -1;
			}
			int swapHeroCoreDataId = heroData._heroInfo._swapTarget;
			if(heroData._heroInfo._swapTarget != -1)
			{
				HeroCoreData heroDataB = FindHero(heroData._heroInfo._swapTarget);
				if(heroDataB != null)
				{
					heroDataB._heroInfo._swapTarget = -1;
				}
				heroData._heroInfo._swapTarget = -1;
			}
			return swapHeroCoreDataId;
		}

		/// <summary>
		/// activeCount is stored in _currentUseCount, the count GetSkillActiveCount reports. The
		/// use limit _useCount is left as it is.
		/// </summary>
		public void SetSkillCoolSet(int uniqueId, int skillId, int currentCoolTurn, int activeCount, int castTurn)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if(heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return;
			}

			if(heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
			{
				_errorLog.AssertLog("heroData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false");
				return;
			}
			HeroSkillInfo heroSkillInfo = heroData._heroInfo._dicSkillFirstId[skillId];

			// All three counters are overwritten at once; a castTurn above 0 restarts the
			// countdown FirstTurnHeroRefresh runs, and it arms the cast only on the step from 1 to
			// 0.
			heroSkillInfo._currentCool = currentCoolTurn;
            heroSkillInfo._currentUseCount = activeCount;
            heroSkillInfo._currentCast = castTurn;
		}
		#endregion

		#region Damage
		/// <summary>
		/// Compares the two units' main-tile heights: the difference is scaled by 0.01 and rounded
		/// to an int, giving 2 when the attacker is higher and 1 when it is lower by roughly 50 or
		/// more, and 0 otherwise. Examples: a difference of 200 gives 2.0 and returns 2; 30 gives
		/// 0.3, rounds to 0 and returns 0; -80 gives -0.8, rounds to -1 and returns 1.
		/// </summary>
		public int GetDamageHeightCheck(int attackerUniqueId, int targetUniqueId)
		{
			HeroCoreData attackHeroData = FindHero(attackerUniqueId);
			if (attackHeroData == null)
			{
				_errorLog.AssertLog("heroData null");
                return 0;
			}
            HeroCoreData targetHeroData = FindHero(targetUniqueId);
			if (targetHeroData == null)
			{
				_errorLog.AssertLog("targetData null");
                return 0;
			}

            float calc =  _currentMap.GetTileHeight(attackHeroData._heroInfo._currentTileIndex) - _currentMap.GetTileHeight(targetHeroData._heroInfo._currentTileIndex);

            if (calc == 0.0f)
            {
                //same
                return 0;
            }
			// Convert.ToInt32 rounds to the nearest integer rather than truncating, so -0.8
			// becomes -1, not 0.
			float result = Convert.ToInt32(calc * 0.01f);
			
			if(result > 0.0f)
			{
				//up
				return 2;
			}
			else if(result < 0.0f)
			{
				//down
				return 1;
			}
			//same
            return 0;
        }

		/// <summary>
		/// The attribute enum as its int value, or 0 for an unknown unit.
		/// </summary>
		public int GetHeroAttribute(int uniqueId)
		{
			HeroCoreData heroData = FindHero(uniqueId);
			if (heroData == null)
			{
				_errorLog.AssertLog("heroData null");
                return 0;
			}
            return (int)heroData._heroInfo._attribute_type;
        }
		/// <summary>
		/// Maps attacker and target attributes to 0, 1 or 2. WATER, FIRE and WOOD form a cycle:
		/// WATER on FIRE, FIRE on WOOD and WOOD on WATER give 2; against themselves, LIGHTNESS,
		/// DARKNESS and EARTH they give 0; any attribute absent from their switch, the reverse
		/// cycle partner included, gives 1. EARTH gives 0 only against EARTH and 2 otherwise.
		/// LIGHTNESS and DARKNESS give 1 against each other, 0 against their listed attributes, 2
		/// against unlisted ones. Unknown units and unlisted attacker attributes give 0.
		/// </summary>
		public int GetDamageAttributeCheck(int attackerUniqueId, int targetUniqueId)
		{
			HeroCoreData attackHeroData = FindHero(attackerUniqueId);
			if (attackHeroData == null)
			{
				_errorLog.AssertLog("heroData null");
                return 0;
			}
            HeroCoreData targetHeroData = FindHero(targetUniqueId);
			if (targetHeroData == null)
			{
				_errorLog.AssertLog("targetData null");
                return 0;
			}

            #region  darkness like dark light
			switch(attackHeroData._heroInfo._attribute_type)
            {
                case TypeATTRIBUTE.ATTRIBUTE.EARTH:
                    if(targetHeroData._heroInfo._attribute_type == TypeATTRIBUTE.ATTRIBUTE.EARTH)     
                    {
                        return 0;
                    }
                    return 2;
                case TypeATTRIBUTE.ATTRIBUTE.WATER:
                    switch(targetHeroData._heroInfo._attribute_type)
                    {
                        case TypeATTRIBUTE.ATTRIBUTE.WATER:
                        case TypeATTRIBUTE.ATTRIBUTE.LIGHTNESS:
                        case TypeATTRIBUTE.ATTRIBUTE.DARKNESS:
                        case TypeATTRIBUTE.ATTRIBUTE.EARTH:
                            return 0;
                        case TypeATTRIBUTE.ATTRIBUTE.FIRE:
                            return 2;
                    }
                    return 1;
                case TypeATTRIBUTE.ATTRIBUTE.FIRE:
                    switch(targetHeroData._heroInfo._attribute_type)
                    {
                        case TypeATTRIBUTE.ATTRIBUTE.FIRE:
                        case TypeATTRIBUTE.ATTRIBUTE.LIGHTNESS:
                        case TypeATTRIBUTE.ATTRIBUTE.DARKNESS:
                        case TypeATTRIBUTE.ATTRIBUTE.EARTH:
                            return 0;
                        case TypeATTRIBUTE.ATTRIBUTE.WOOD:
                            return 2;
                    }
                    return 1;
                case TypeATTRIBUTE.ATTRIBUTE.WOOD:
                    switch(targetHeroData._heroInfo._attribute_type)
                    {
                        case TypeATTRIBUTE.ATTRIBUTE.WOOD:
                        case TypeATTRIBUTE.ATTRIBUTE.LIGHTNESS:
                        case TypeATTRIBUTE.ATTRIBUTE.DARKNESS:
                        case TypeATTRIBUTE.ATTRIBUTE.EARTH:
                            return 0;
                        case TypeATTRIBUTE.ATTRIBUTE.WATER:
                            return 2;
                    }
                    return 1;
				case TypeATTRIBUTE.ATTRIBUTE.LIGHTNESS:
					switch(targetHeroData._heroInfo._attribute_type)
                    {
                        case TypeATTRIBUTE.ATTRIBUTE.WATER:
						case TypeATTRIBUTE.ATTRIBUTE.FIRE:
                        case TypeATTRIBUTE.ATTRIBUTE.WOOD:
						case TypeATTRIBUTE.ATTRIBUTE.LIGHTNESS:
						case TypeATTRIBUTE.ATTRIBUTE.EARTH:
                            return 0;
						case TypeATTRIBUTE.ATTRIBUTE.DARKNESS:
							return 1;
                    }
                    return 2;
				case TypeATTRIBUTE.ATTRIBUTE.DARKNESS:
					switch(targetHeroData._heroInfo._attribute_type)
					{
						case TypeATTRIBUTE.ATTRIBUTE.WATER:
						case TypeATTRIBUTE.ATTRIBUTE.FIRE:
						case TypeATTRIBUTE.ATTRIBUTE.WOOD:
						case TypeATTRIBUTE.ATTRIBUTE.DARKNESS:
						case TypeATTRIBUTE.ATTRIBUTE.EARTH:
							return 0;
						case TypeATTRIBUTE.ATTRIBUTE.LIGHTNESS:
                            return 1;
					}
					return 2;
			}
			#endregion
			return 0;
        }

        /// <summary>
        /// Marks the unit dead: HP to 0, its main map tile cleared, that tile remembered in
        /// _dieTileIndex for RestartHeroData, and current and previous tile set to -1. An unknown
        /// id does nothing and is not logged.
        /// </summary>
        public void ProcessDie(int uniqueId)
        {
            if (_dicHeroCoreData.ContainsKey(uniqueId))
            {
                _dicHeroCoreData[uniqueId]._heroInfo.CurrentHp = 0;
                _currentMap.ClearTileOnUnit(_dicHeroCoreData[uniqueId]._heroInfo._currentTileIndex);
                _dicHeroCoreData[uniqueId]._heroInfo._dieTileIndex = _dicHeroCoreData[uniqueId]._heroInfo._currentTileIndex;
                _dicHeroCoreData[uniqueId]._heroInfo._preTileIndex = -1;
                _dicHeroCoreData[uniqueId]._heroInfo._currentTileIndex = -1;
            }
        }
		#endregion

		#region SkillProcess
		/// <summary>
		/// Performs one skill use by attackerId aimed at tileIdx. After checking that the attacker
		/// lives and owns the skill, it sets the cooldown, then rejects force-invalid tiles, tiles
		/// outside the skill's height window and tiles beyond _skillRange, each with false. An
		/// accepted use applies the skill's first fx to every unit in its area, runs all effect
		/// managers through their update phases, records who was hit, lets the rule evaluate the
		/// battle and returns true.
		/// </summary>
		public bool StartDamageProcess(int attackerId, int skillsequenceId, int tileIdx, bool ai = false, bool cast = false)
		{
			HeroCoreData attackerData = FindHero(attackerId);
			if(attackerData == null)
			{
				_errorLog.AssertLog("attacker herocoredata null");
				return false;
			}
			if(attackerData._heroInfo.isDead() == true)
			{
				_errorLog.AssertLog("attacker dead");
				return false;
			}
			if (attackerData._heroInfo._dicSkillFirstId.ContainsKey(skillsequenceId) == false)
			{
				_errorLog.AssertLog("search failed skill");
				return false;
			}
            HeroSkillInfo heroSkillInfo = attackerData._heroInfo._dicSkillFirstId[skillsequenceId];
            if(heroSkillInfo == null)
            {
                _errorLog.AssertLog("skillInfo Null");
                return false;
            }
            // The cooldown starts from the full _coolTurn; FirstTurnHeroRefresh lowers it by one
            // at the start of each of the unit's turns.
            heroSkillInfo._currentCool = heroSkillInfo._coolTurn;
            HeroFxSkillInfo firstSkillInfo = heroSkillInfo.FindFirstFx();

            // ai true silences only this log; the call still returns false.
            if (_currentMap.IsForceInvalid(tileIdx))
            {
                if (ai == false)
                {
                    _errorLog.AssertLog("force invalid");
                }
                return false;
            }
            // IsAttackHeight receives the skill's height window as floats, the same window
            // GetDistanceHeroUniqueIds applies to candidates.
            if (_currentMap.IsAttackHeight(attackerData._heroInfo._currentTileIndex, tileIdx, (float)heroSkillInfo._height_down, (float)heroSkillInfo._height_up) == false)
            {
                _errorLog.AssertLog(string.Format("tile height : HeroId - {0}, SkillId - {1}, SkillHeightDown - {2}, SkillHeightUp = {3}",
                    attackerData._heroInfo._heroId, skillsequenceId, heroSkillInfo._height_down, heroSkillInfo._height_up));
                return false;
            }

            // The unit on the picked tile is looked up before any effect runs; it is used only for
            // the hide check below and the dead-target log in the per-tile overload.
            HeroCoreData pickTargetData = FindHeroTile(tileIdx);
            int distance = _currentMap.GetTileDistance(attackerData._heroInfo._currentTileIndex, tileIdx);
            // Range is measured from the nearest of the attacker's main and extra tiles. Example:
            // main tile 4 away, an extra tile 3 away and _skillRange 3 give a distance of 3, so
            // the use is allowed.
            if (attackerData._heroInfo._lstSubTileIndex.Count > 0)
            {
                for(int i = 0 ; i < attackerData._heroInfo._lstSubTileIndex.Count ; ++i)
                {
                    int subDis = _currentMap.GetTileDistance(attackerData._heroInfo._lstSubTileIndex[i], tileIdx);
                    if (subDis < distance)
                    {
                        distance = subDis;
                    }
                }
            }
            // A distance equal to _skillRange is allowed.
            if (distance > heroSkillInfo._skillRange)
            {
                _errorLog.AssertLog("skill range");
                return false;
            }

            // Only skills with a use limit count uses; with _useCount 0, _currentUseCount stays
            // unchanged.
            if (heroSkillInfo._useCount > 0)
            {
                heroSkillInfo._currentUseCount++;
            }

            List<int> lstTargetIdx = new List<int>();
            // The area is computed even when the picked tile is empty, so an area skill still hits
            // units around an empty tile.
            ProcessTileAreaTarget(firstSkillInfo._tile_area_type, firstSkillInfo._tile_area_standard_type, firstSkillInfo._tile_distance,
                attackerData._heroInfo._currentTileIndex, tileIdx, ref lstTargetIdx);
            List<int>.Enumerator lstIter = lstTargetIdx.GetEnumerator();

            // Ids already hit by this use, shared across all area tiles.
            List<int> lstTargetIds = new List<int>();
            while (lstIter.MoveNext())
            {
                // A hidden unit on the picked tile stops the loop on its first tile, so nobody in
                // the area is hit, yet the use still counts and the update phases below still run.
                if(pickTargetData != null)
                {
                    if(pickTargetData._heroInfo._isHide == true)
                    {
                        _errorLog.AssertLog("skill Target Hide!!!!");
                        break;
                    }
                }
                //skill 이펙트 처리
                StartDamageProcess(ref attackerData, ref pickTargetData, ref firstSkillInfo, tileIdx, lstIter.Current, ref lstTargetIds);

            }

            // The three phases are separate passes over all units, so every unit finishes
            // PreUpdateTurn before any UpdateTurn starts, and likewise before PostUpdateTurn.
            Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
            while(iter.MoveNext())
            {
                iter.Current.Value._effectDepotMgr.PreUpdateTurn();
            }
            Dictionary<int, HeroCoreData>.Enumerator iter2 = _dicHeroCoreData.GetEnumerator();
            while (iter2.MoveNext())
            {
                iter2.Current.Value._effectDepotMgr.UpdateTurn();
            }
            Dictionary<int, HeroCoreData>.Enumerator iter3 = _dicHeroCoreData.GetEnumerator();
            while (iter3.MoveNext())
            {
                iter3.Current.Value._effectDepotMgr.PostUpdateTurn();
            }
			// Hits are split: the attacker among its own targets sets _ownerHit, and every other
			// id is appended to _lstDamageHeroUniqueId for the damage getters.
			List<int>.Enumerator atkIter = _attackTargetList.GetEnumerator();
			while(atkIter.MoveNext())
			{
				HeroCoreData tempHeroData = FindHero(atkIter.Current);
				if(tempHeroData == null)
				{
					continue;
				}
				if(tempHeroData._heroInfo._uniqueId == attackerId)
				{
					_ownerHit = true;
				}
                else
                {
                    _lstDamageHeroUniqueId.Add(atkIter.Current);
                }
			}
			// Cleared so the next use's split sees only its own hits; the split results persist
			// until EndTurn.
			_attackTargetList.Clear();


            // The rule evaluates after every accepted use, not only at turn end.
            _currentRule.ProcessBattleResult();

            return true;
		}

		/// <summary>
		/// Applies the fx to the unit on one area tile, returning false for force-invalid or empty
		/// tiles, chests and units already hit by this use. targetIds stops a multi-tile unit
		/// covered by several area tiles from being hit once per tile.
		/// </summary>
		private bool StartDamageProcess(ref HeroCoreData attackerData, ref HeroCoreData pickTargetData, ref HeroFxSkillInfo firstSkillInfo, int startMapIdx, int mapIdx, ref List<int> targetIds)
		{
			if(_currentMap.IsForceInvalid(mapIdx) == true) //파괴 불가
			{
				return false;
			}

			// FindHeroTile returns only living units, matched by main or extra tile.
			HeroCoreData targetData = FindHeroTile(mapIdx);
			if (targetData == null)
			{
				return false;
			}
			// Chests never receive effects through this path.
			if (targetData._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
			{
				return false;
			}
			if(targetIds.Contains(targetData._heroInfo._uniqueId))
			{
				return false;
			}
			if(targetData._heroInfo.isDead() == true)
			{
                if (pickTargetData != null)
                {
                    if (mapIdx == pickTargetData._heroInfo._currentTileIndex)
                    {
                        _errorLog.AssertLog(string.Format("targetData._heroInfo.isDead() == true - mapTile : {0}, pickTile : {1}", mapIdx, pickTargetData._heroInfo._currentTileIndex));
                    }
                }
				return false;
			}
			// The id is recorded before the effects apply, so a later tile of the same unit is
			// skipped.
			targetIds.Add(targetData._heroInfo._uniqueId);
			ProcessSuccessSkill(ref firstSkillInfo, ref attackerData, ref targetData);

            return true;
		}

		/// <summary>
		/// True when any skill use since the last EndTurn hit its own caster.
		/// </summary>
		public bool GetOwnerHit()
		{
			return _ownerHit;
		}

		public int GetDamageTargetCount()
		{
            return _lstDamageHeroUniqueId.Count;
		}

		/// <summary>
		/// index points into this turn's damaged ids; an index at or past the count logs and
		/// returns 0.
		/// </summary>
		public int GetDamageTargetUniqueID(int index)
		{
            if (_lstDamageHeroUniqueId.Count <= index)
            {
                _errorLog.AssertLog("over index");
                return 0;
            }
            return _lstDamageHeroUniqueId[index];
		}

		/// <summary>
		/// Number of damage entries queued on the unit's HeroInfo; the unit must be in this turn's
		/// damaged list, and EndTurn clears the entries.
		/// </summary>
		public int GetTargetDamageCount(int uniqueId)
		{
			if(_lstDamageHeroUniqueId.Contains(uniqueId) == false)
			{
				_errorLog.AssertLog("over index");
				return 0;
			}
			HeroCoreData heroData = FindHero(uniqueId);
			if(heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return 0;
			}

			return heroData._heroInfo._lstEffectDepotCBDamageData.Count;
		}

		/// <summary>
		/// Selects one damage entry for GetTargetDamageValue and GetTargetDamageTypeValue. The
		/// selection is dropped first, so a failed call leaves nothing selected rather than the
		/// previous entry.
		/// </summary>
		public void FixedTargetDamage(int uniqueId, int damageIndex)
		{
			_fixedEffectDamageData = null;
			if (_lstDamageHeroUniqueId.Contains(uniqueId) == false)
			{
				_errorLog.AssertLog("over index");
				return;
			}
			HeroCoreData heroData = FindHero(uniqueId);
			if (heroData == null)
			{
				_errorLog.AssertLog("heroData null");
				return;
			}
			if (heroData._heroInfo._lstEffectDepotCBDamageData.Count <= damageIndex)
			{
				_errorLog.AssertLog("over damageIndex");
				return;
			}

            _fixedEffectDamageData = heroData._heroInfo._lstEffectDepotCBDamageData[damageIndex];
		}

		/// <summary>
		/// -1.0 means no entry is selected.
		/// </summary>
		public float GetTargetDamageValue()
		{
			if(_fixedEffectDamageData == null)
			{
				return -1.0f;
			}
			return _fixedEffectDamageData.GetValue();
		}

		/// <summary>
		/// Returns the selected entry's damage type as a byte, or 0 when nothing is selected.
		/// </summary>
		public byte GetTargetDamageTypeValue()
		{
			if(_fixedEffectDamageData == null)
			{
				return 0;
			}
			return (byte)_fixedEffectDamageData._damageType;
		}

        /// <summary>
        /// Registers a skill under skillsequenceId with its range, group, pick type, cast,
        /// cooldown, use limit and height window. A second call with the same id is ignored without
        /// a log, keeping the first settings. It must run before the AddHeroSkillLink methods,
        /// which reject unknown skills.
        /// </summary>
        public void AddHeroSkill(int uniqueId, int skillsequenceId, byte skillRangeType, byte skillRange, byte pickType, byte groupType, byte castTurn, byte coolTurn, byte useCount, int height_up, int height_down)
        {
            HeroCoreData heroData = FindHero(uniqueId);
            if (heroData == null)
            {
                _errorLog.AssertLog("heroData null");
                return;
            }
            if (heroData._heroInfo._dicSkillFirstId.ContainsKey(skillsequenceId) == false)
            {
                //FX이펙트는 기본이펙트 정보로는 굳이 필요없고 정보 저장할 필요가 없다. 오로지 기본 스킬로 시전할경우에만 써먹을 키값만 만들어둔다.
                HeroSkillInfo newSkillInfo = new HeroSkillInfo();
                newSkillInfo._height_up = height_up;
                newSkillInfo._height_down = height_down;
                newSkillInfo._skillRangeType = (TypeSKILLUSEAREA.SKILL_USE_AREA)skillRangeType;
                newSkillInfo._skillRange = skillRange;
                newSkillInfo._skill_Group_Type = (TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE)groupType;
                newSkillInfo._pick_type = (TypeSKILLPICKTYPE.SKILL_PICK_TYPE)pickType;
				newSkillInfo._castTurn = castTurn;
                newSkillInfo._coolTurn = coolTurn;
                newSkillInfo._useCount = useCount;
                heroData._heroInfo._dicSkillFirstId.Add(skillsequenceId, newSkillInfo);
            }
        }

            /// <summary>
            /// Copies the area settings into the fx, casting the bytes to their enums; skillID is
            /// set by the callers.
            /// </summary>
            private void SettingSkillData(ref HeroFxSkillInfo skillInfo, int skillFxId, byte tile_area_type, byte tile_area_standard_type, int tile_distance)
            {
                skillInfo.skillFxId = skillFxId;
                skillInfo._tile_area_type = (TypeFXAREA.FX_AREA)tile_area_type;
                skillInfo._tile_area_standard_type = (TypeFXAREASTANDARD.FX_AREA_STANDARD)tile_area_standard_type;
                skillInfo._tile_distance = tile_distance;
            }


		/// <summary>
		/// Applies one hit to targetData: first the given fx with true as AddEffect's last
		/// argument, then, when the fx's skillID is one of the attacker's registered skills, every
		/// CC fx and then every buff fx of that skill with false. The target is recorded in
		/// _attackTargetList once, however many times it is hit.
		/// </summary>
		private bool ProcessSuccessSkill(ref HeroFxSkillInfo skillFxInfo, ref HeroCoreData attackerData, ref HeroCoreData targetData)
		{
			targetData._effectDepotMgr.AddEffect(ref skillFxInfo, ref attackerData._heroInfo, true);

			if(_attackTargetList.Contains(targetData._heroInfo._uniqueId) == false)
			{
				_attackTargetList.Add(targetData._heroInfo._uniqueId);
			}

            if (attackerData._heroInfo._dicSkillFirstId.ContainsKey(skillFxInfo.skillID)) //기본 스킬일 경우만
            {
                HeroSkillInfo skillInfo = attackerData._heroInfo._dicSkillFirstId[skillFxInfo.skillID];
                Dictionary<int, HeroFxSkillInfo>.Enumerator iterCC = skillInfo._ccDatas.GetEnumerator();
                while(iterCC.MoveNext())
                {
                    HeroFxSkillInfo ccFxInfo = iterCC.Current.Value;
					targetData._effectDepotMgr.AddEffect(ref ccFxInfo, ref attackerData._heroInfo, false);
                }
                Dictionary<int, HeroFxSkillInfo>.Enumerator iterBuff = skillInfo._buffDatas.GetEnumerator();
                while(iterBuff.MoveNext())
                {
                    HeroFxSkillInfo tempFxInfo = iterBuff.Current.Value;
					targetData._effectDepotMgr.AddEffect(ref tempFxInfo, ref attackerData._heroInfo, false);
                }
            }
			return true;
		}

		/// <summary>
		/// Appends the tiles an fx covers. NONE uses GetAreaTileIdxs, CROSS GetCrossTileIdxs and
		/// SQUARE GetSquareTileIdxs, each centred on attackerTileIdx when areaStandard is ATTACKER
		/// and on targetTileIdx otherwise. LINE and DIFFUSION pass both tiles and the standard to
		/// the map. Any other area type adds nothing.
		/// </summary>
		public void ProcessTileAreaTarget(TypeFXAREA.FX_AREA areaType, TypeFXAREASTANDARD.FX_AREA_STANDARD areaStandard, int tile_diatance, int attackerTileIdx, int targetTileIdx, ref List<int> lstTileIdx)
		{
			switch (areaType)
			{
			case TypeFXAREA.FX_AREA.FX_AREA_NONE:
				if(areaStandard == TypeFXAREASTANDARD.FX_AREA_STANDARD.ATTACKER)
				{
					_currentMap.GetAreaTileIdxs(tile_diatance, attackerTileIdx, ref lstTileIdx);
				}
				else
				{
					_currentMap.GetAreaTileIdxs(tile_diatance, targetTileIdx, ref lstTileIdx);
				}
				break;
			case TypeFXAREA.FX_AREA.FX_AREA_CROSS:
				if(areaStandard == TypeFXAREASTANDARD.FX_AREA_STANDARD.ATTACKER)
				{
					_currentMap.GetCrossTileIdxs(tile_diatance, attackerTileIdx, ref lstTileIdx);
				}
				else
				{
					_currentMap.GetCrossTileIdxs(tile_diatance, targetTileIdx, ref lstTileIdx);
				}
				break;
			case TypeFXAREA.FX_AREA.FX_AREA_SQUARE:
				if(areaStandard == TypeFXAREASTANDARD.FX_AREA_STANDARD.ATTACKER)
				{
					_currentMap.GetSquareTileIdxs(tile_diatance, attackerTileIdx, ref lstTileIdx);
				}
				else
				{
					_currentMap.GetSquareTileIdxs(tile_diatance, targetTileIdx, ref lstTileIdx);
				}
				break;
			case TypeFXAREA.FX_AREA.FX_AREA_LINE:
				_currentMap.GetLineDirTileIdxs(tile_diatance, attackerTileIdx, targetTileIdx, areaStandard, ref lstTileIdx);
				break;
			case TypeFXAREA.FX_AREA.FX_AREA_DIFFUSION:
				_currentMap.GetDiffusionDirTileIdxs(tile_diatance, attackerTileIdx, targetTileIdx, areaStandard, ref lstTileIdx);
				break;
			}
			
		}
		#endregion

		#region turn
		/// <summary>
		/// Rebuilds the turn table from living units, then adds STATUS_ATB, truncated, to every
		/// living unit's gauge in whole passes until at least one reaches 1000, and sorts the table
		/// by gauge, highest first. Gauges carry over between calls, and every living unit gets at
		/// least one pass even if one already holds 1000. Example: ATB 300 and 250 starting from 0
		/// take four passes to reach 1200 and 1000, and the 300 unit goes first.
		/// </summary>
		public void RefreshActionGauge()
		{
			_lstActionPointHeroUniqueId.Clear();

			// Only living units enter the table; dead ones neither act nor gain gauge.
			Dictionary<int, HeroCoreData>.Enumerator iter = _dicHeroCoreData.GetEnumerator();
			while(iter.MoveNext())
			{
				if(iter.Current.Value._heroInfo.isDead() == false)
				{
					_lstActionPointHeroUniqueId.Add(iter.Current.Key);
				}
			}
			// With no living unit the table stays empty and no gauge changes.
			if(_lstActionPointHeroUniqueId.Count <= 0)
			{
				return;
			}
			bool findMatch = false;
			for(;;)
			{
				if (_dicHeroCoreData.Count == 0)
					break;
				iter = _dicHeroCoreData.GetEnumerator();
				while (iter.MoveNext())
				{
					if(iter.Current.Value._heroInfo.isDead() == false)
					{
						iter.Current.Value._heroInfo._actionGaugePoint += (int)iter.Current.Value._heroInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.STATUS_ATB);
						if (iter.Current.Value._heroInfo._actionGaugePoint >= 1000)
						{
							findMatch = true;
						}
					}
				}
				// The whole pass finishes before the check, so every living unit gains the same
				// number of passes.
				if (findMatch)
					break;
			}
			if(_lstActionPointHeroUniqueId.Count > 1)
			{
				// A single unit needs no sort.
				_lstActionPointHeroUniqueId.Sort(SortTurnOrder);
			}
		}

		/// <summary>
		/// Descending comparer: B minus A is negative when A's gauge is higher, so A sorts first.
		/// Example: A at 1200 and B at 1000 give -200.
		/// </summary>
		private int SortTurnOrder(int uniqueIdA, int uniqueIdB)
		{
			return  _dicHeroCoreData[uniqueIdB]._heroInfo._actionGaugePoint - _dicHeroCoreData[uniqueIdA]._heroInfo._actionGaugePoint;
		}

		public int GetTurnTableCount()
		{
			return _lstActionPointHeroUniqueId.Count;
		}

		/// <summary>
		/// Index 0 is the acting unit; out-of-range indexes log and return 0.
		/// </summary>
		public int GetTurnTableHeroUniqueId(int index)
		{
			if (index < 0)
			{
				_errorLog.AssertLog("index < 0");
				return 0;
			}
			if (_lstActionPointHeroUniqueId.Count <= index)
			{
				_errorLog.AssertLog(string.Format("_lstActionPointHeroUniqueId.Count <= index : {0}", _lstActionPointHeroUniqueId.Count));
				return 0;
			}
			return _lstActionPointHeroUniqueId[index];
		}

		/// <summary>
		/// Units not in the turn table, which includes dead ones, report 0 without a log.
		/// </summary>
		public int GetTurnTableEffectCount(int uniqueId)
		{
			if(_lstActionPointHeroUniqueId.Contains(uniqueId) == false)
			{
				return 0;
			}
			HeroCoreData herocoreData = FindHero(uniqueId);
			if(herocoreData == null)
			{
				_errorLog.AssertLog("findHero null");
				return 0;
			}
			return herocoreData._effectDepotMgr.GetActiveEffectCount();
		}

		/// <summary>
		/// Selects an active effect of a unit in the turn table for the GetTurnTableEffect getters.
		/// The selection is dropped first, so a failed call leaves none selected.
		/// </summary>
		public void FixedTurnTableEffectSkill(int uniqueId, int index)
		{
			_fixedTurnTableEffectBase = null;
			if(_lstActionPointHeroUniqueId.Contains(uniqueId) == false)
			{
				_errorLog.AssertLog("search failed hero");
				return;
			}
			HeroCoreData herocoreData = FindHero(uniqueId);
			if(herocoreData == null)
			{
				_errorLog.AssertLog("findHero null");
				return;
			}
			// index is a position among the unit's active effects, as counted by
			// GetTurnTableEffectCount.
			EffectDepotBase effectDepot = herocoreData._effectDepotMgr.GetActiveEffect(index);
			if(effectDepot == null)
			{
				_errorLog.AssertLog("effectbase null");
				return;
			}
            _fixedTurnTableEffectBase = effectDepot;
		}

		/// <summary>
		/// This getter and the ones after it read the selected effect and log and return 0 when
		/// none is selected.
		/// </summary>
		public int GetTurnTableEffectSkillId()
		{
			if(_fixedTurnTableEffectBase == null)
			{
				_errorLog.AssertLog("_fixedTurnTableEffectBase == null");
				return 0;
			}
			return _fixedTurnTableEffectBase.GetSkillSequenceID();
		}

		public int GetTurnTableEffectSkillFxId()
		{
			if (_fixedTurnTableEffectBase == null)
			{
				_errorLog.AssertLog("_fixedTurnTableEffectBase == null");
				return 0;
			}
			return _fixedTurnTableEffectBase.GetSkillFxId();
		}

		public float GetTurnTableEffectSkillFxValue01()
		{
			if (_fixedTurnTableEffectBase == null)
			{
				_errorLog.AssertLog("_fixedTurnTableEffectBase == null");
				return 0;
			}
			return _fixedTurnTableEffectBase.GetCustomValue01();
		}
		
		public float GetTurnTableEffectSkillFxValue02()
		{
			if (_fixedTurnTableEffectBase == null)
			{
				_errorLog.AssertLog("_fixedTurnTableEffectBase == null");
				return 0;
			}
			return _fixedTurnTableEffectBase.GetCustomValue02();
		}

		public int GetTurnTableEffectSkillFxStack()
		{
			if (_fixedTurnTableEffectBase == null)
			{
				_errorLog.AssertLog("_fixedTurnTableEffectBase == null");
				return 0;
			}
			return _fixedTurnTableEffectBase.GetCustomStack();
		}

		public int GetTurnTableEffectSkillFxRemainTurn()
		{
			if (_fixedTurnTableEffectBase == null)
			{
				_errorLog.AssertLog("_fixedTurnTableEffectBase == null");
				return 0;
			}
			return _fixedTurnTableEffectBase.GetRemainTurn();
		}
		#endregion
	}
}
