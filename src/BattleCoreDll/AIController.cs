/*
 * Drives one unit's automatic turn on a tile map. Each UpdateAI call resets the per-update results
 * and skips dead or casting units. It then either attacks a target already in range or hands off
 * to ProcessAI, which plans a move toward the target. SearchTarget picks the target according to
 * the base skill's group type and an optional client-chosen target. ProcessAI walks a path from
 * MapCore.GetPathA and stops at the first empty tile from whose attack area the target's tile can
 * be hit. Callers read the results through GetUpdateMove, GetUpdateAIAttackSkillId and the
 * move-path accessors, and Init must run before any of these.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace BattleCoreDll
{
	/// <summary>
	/// Base AI behaviour. The virtual members GetControllerType, UpdateAI, IsMove, IsAttack,
	/// GetBaseAttackSkillId and Clear are the points a subclass can override.
	/// </summary>
	class AIController
	{
		#region Member

		public enum EnumControllerType
		{
			E_Default = 0,
			E_Boss = 1,
		}

		/// <summary>
		/// UpdateAI does not read this flag; it is only stored and returned through SetActive and
		/// IsActive.
		/// </summary>
		protected bool _active = false;
		protected HeroCore _heroCore = null;
		protected MapCore _mapCore = null;
		protected ErrorLog _errorLog = null;

        protected HeroCore.HeroCoreData _heroCoreData = null;

		/// <summary>
		/// Set true by ProcessAI when the unit is given a new destination tile, and cleared at the
		/// start of every UpdateAI.
		/// </summary>
		protected bool _isUpdateMove = false;

		/// <summary>
		/// Inside ProcessAI this first means the target tile is reachable from the chosen stop. It
		/// then becomes the result of StartDamageProcess, so it ends true only if damage actually
		/// started.
		/// </summary>
		protected bool _bAttack = false;

		/// <summary>
		/// Written by SearchTarget in IsAttackCheck on every update, and possibly replaced by a
		/// random other enemy in UpdateAI.
		/// </summary>
		protected HeroData.HeroInfo _target = null;
		/// <summary>
		/// -1 means no attack this update. UpdateAI forces it back to -1 at the end unless _bAttack
		/// is true.
		/// </summary>
		protected int _updateAttackSkillId = -1;
		/// <summary>
		/// Filled by SearchTarget through ref and passed to StartDamageProcess on the direct-attack
		/// branch of UpdateAI.
		/// </summary>
		protected int _attackTile = -1;

		/// <summary>
		/// -1 selects the base attack skill in UpdateAI and ProcessAI; any other value is used
		/// directly as the attack skill id.
		/// </summary>
		protected int _findActiveSkill = -1;

		/// <summary>
		/// Tiles the unit walks this update, rebuilt by ProcessAI and emptied at the start of each
		/// UpdateAI.
		/// </summary>
		protected List<int> _lstAiMovePath = new List<int> ();

		/// <summary>
		/// Used by SearchTarget only for ALL_RANGE_ENEMY skills, and dropped there once the unit is
		/// hidden or dead.
		/// </summary>
		protected HeroCore.HeroCoreData _clientSetTarget;

        #endregion

        public AIController()
		{
		}

		virtual public EnumControllerType GetControllerType()
		{
			return EnumControllerType.E_Default;
		}

		// 유닛이 이동중에 정지하고 공격할 수있는 경우 true 반환
		public bool GetUpdateMove()
		{
			return _isUpdateMove;
		}

		public int GetUpdateAIAttackSkillId()
		{
			return _updateAttackSkillId;
		}

		public void SetActive(bool flag)
		{
			_active = flag;
		}

		public bool IsActive()
		{
			return _active;
		}

		/// <summary>
		/// Null targets and targets on this unit's own team are ignored. Init must have run first
		/// because the team comparison reads _heroCoreData.
		/// </summary>
		public void SetClientTarget(ref HeroCore.HeroCoreData target)
		{
			if (target == null)
			{
				return;
			}
			if (target._heroInfo._team_index == _heroCoreData._heroInfo._team_index)
			{
				return;
			}
			_clientSetTarget = target;
		}

		/// <summary>
		/// Only stores the references without checking them; every other method except the simple
		/// getters dereferences them.
		/// </summary>
		public void Init(HeroCore heroCore, MapCore mapCore, ErrorLog errorLog, ref HeroCore.HeroCoreData heroCoreData)
		{
			_heroCore = heroCore;
			_mapCore = mapCore;
			_errorLog = errorLog;
			_heroCoreData = heroCoreData;
		}

		/// <summary>
		/// Called once per AI update; callers read the result afterwards through GetUpdateMove,
		/// GetUpdateAIAttackSkillId and the move path.
		/// </summary>
		virtual public void UpdateAI()
		{
			// Clear the previous update's outputs so an early return reports no move and no
			// attack.
			_isUpdateMove = false;
			_bAttack = false;
			_updateAttackSkillId = -1;

			_lstAiMovePath.Clear();
			if ( _heroCoreData._heroInfo.isDead() == true )
			{
				return;
			}

			// Returns before the final reset at the end, so the cast skill id survives as this
			// update's reported attack skill.
			if (_heroCoreData._heroInfo._activeCastFire == true)
			{
				_updateAttackSkillId = _heroCoreData._heroInfo._castSkillId;
				return;
			}

			// Any skill still counting down a cast (_currentCast above 0) blocks the whole update.
			foreach (var iter in _heroCoreData._heroInfo._dicSkillFirstId)
			{
				if (iter.Value._currentCast > 0)
				{
					return;
				}
			}

			// IsAttack always runs first and sets _target and _attackTile even when it returns
			// false, so the move branch reuses the target it found.
			if (IsAttack() == true)
			{
				if ( _target == null )
				{
					// Reaching here with no target means an IsAttack override returned true
					// without setting _target.
					_errorLog.AssertLog("IsAttack() _target == null");
					return;
				}
				if (_findActiveSkill == -1)
				{
					_updateAttackSkillId = GetBaseAttackSkillId();
					if (_updateAttackSkillId == -1)
					{
						return;
					}
				}
				else
				{
					_updateAttackSkillId = _findActiveSkill;
				}

				// If the damage process does not start, _bAttack stays false and the skill id is
				// reset at the end of this method.
				_bAttack = _heroCore.StartDamageProcess(_heroCoreData._heroInfo._uniqueId, _updateAttackSkillId, _attackTile, true, false);
			}
			else if (IsMove() == true)
			{
				if ( _target == null )
				{
					return;
				}
				ProcessAI ();

				// Only for an enemy target when the unit is not mid-step: if ProcessAI neither
				// attacked nor moved, retry with a random other living enemy. For example, with
				// enemies A (the failed target), B and C, one of B or C is chosen and ProcessAI
				// runs once more.
				if (_target._team_index != _heroCoreData._heroInfo._team_index)
				{
					if (_heroCoreData._heroInfo._isMoveStep == false)
					{
                        if (_bAttack == false && _isUpdateMove == false)
                        {
                            List<int> lstEnemy = new List<int>();
                            foreach (var iter in _heroCore.GetHeroCoreIter())
                            {
                                if (_target._uniqueId != iter.Value._heroInfo._uniqueId)
                                {
                                    if (iter.Value._heroInfo.isDead() == false)
                                    {
                                        if (iter.Value._heroInfo._team_index != _heroCoreData._heroInfo._team_index)
                                        {
                                            lstEnemy.Add(iter.Key);
                                        }
                                    }
                                }
                            }
                            if (lstEnemy.Count > 0)
                            {
                                System.Random random = new System.Random();
                                int index = random.Next(0, lstEnemy.Count);
                                HeroCore.HeroCoreData target = _heroCore.FindHero(lstEnemy[index]);
                                if (target != null)
                                {
                                    _target = target._heroInfo;
                                    ProcessAI();
                                }
                                lstEnemy.Clear();
                            }
                        }
					}
				}
				// Cleared after every move update so the next ProcessAI plans a fresh path.
				_heroCoreData._heroInfo._isMoveStep = false;
			}
			if (_bAttack == false)
			{
				_updateAttackSkillId = -1;
			}
		}

		/// <summary>
		/// Only 1x1 units plan movement here; any larger tile size makes UpdateAI skip the move
		/// branch.
		/// </summary>
		virtual protected bool IsMove()
		{
			if ( _heroCoreData._heroInfo._tile_size_type != TypeMONSTERTILESIZE.MONSTER_TILE_SIZE.MONSTER_TILE_SIZE_1x1 )
			{
				return false;
			}
			return true;
		}

		virtual protected bool IsAttack()
		{
			return IsAttackCheck ();
		}

		/// <summary>
		/// Side effects: sets _target and _attackTile. The allowed-distance stat is truncated to
		/// int, so a stat of 2.9 allows distance 2 but not 3.
		/// </summary>
		protected bool IsAttackCheck()
		{
			int distance = 0;
			HeroData.HeroSkillInfo skillInfo = null;

			_target = SearchTarget (ref distance, ref _attackTile, GetBaseAttackSkillId (), ref skillInfo);
			if (_target == null)
			{
				return false;
			}

			// skillInfo is set whenever _target is non-null, because SearchTarget returns null
			// before filling it only when the skill is missing.
			if (_mapCore.IsAttackHeight(_heroCoreData._heroInfo._currentTileIndex, _target._currentTileIndex, skillInfo._height_down, skillInfo._height_up) == false)
			{
				return false;
			}
			if (distance <= (int)_heroCoreData._heroInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.UNIT_STATUS_ALLOW_ATTACK_DISTANCE))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the nearest candidate by MapCore.GetTileDistance and writes its distance and
		/// attack tile through ref. On equal distances the first one iterated is kept, because the
		/// comparison is strict. It returns null for an unknown skill, a skill without fx, an
		/// unhandled group type or no candidates.
		/// </summary>
		protected HeroData.HeroInfo SearchTarget(ref int distance, ref int attackTile, int skillId, ref HeroData.HeroSkillInfo skillInfo)
		{
			HeroData.HeroInfo heroInfo = null;

			if (_heroCoreData._heroInfo._dicSkillFirstId.ContainsKey(skillId) == false)
			{
				_errorLog.AssertLog("skillId Error");
				return null;
			}
			skillInfo = _heroCoreData._heroInfo._dicSkillFirstId[skillId];

			HeroData.HeroFxSkillInfo fxSkillInfo = skillInfo.FindFirstFx ();
			if (fxSkillInfo == null)
			{
				_errorLog.AssertLog("fxSkillInfo null");
				return null;
			}

			switch (skillInfo._skill_Group_Type)
			{
				// 지역 범위
				case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SKILL_GROUP_TYPE_LOCAL_RANGE:
					{
						// Considers every living unit that is not of monster type ETC, whatever
						// its team.
						foreach (var iter in _heroCore.GetHeroCoreIter())
						{
							if (iter.Value._heroInfo.isDead() == true)
							{
								continue;
							}
							if (iter.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_ETC)
							{
								continue;
							}

							// The first candidate seeds distance and writes attackTile directly.
							// Later candidates use a temporary tile so attackTile changes only
							// when a strictly closer unit is found.
							if (heroInfo == null)
							{
								heroInfo = iter.Value._heroInfo;
								distance = _mapCore.GetTileDistance(_heroCoreData._heroInfo, iter.Value._heroInfo, ref attackTile);
							}
							else
							{
								int tileIndex = -1;
								int searchDistance = _mapCore.GetTileDistance(_heroCoreData._heroInfo, iter.Value._heroInfo, ref tileIndex);
								if (searchDistance < distance)
								{
									distance = searchDistance;
									heroInfo = iter.Value._heroInfo;
									attackTile = tileIndex;
								}
							}

						}
					}
					break;
				// 전체 범위적
				case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SKILL_GROUP_TYPE_ALL_RANGE_ENEMY:
					{
						// Clearing a hidden or dead client target makes this and later searches
						// fall back to the nearest-enemy scan.
						if (_clientSetTarget != null)
						{
							if (_clientSetTarget._heroInfo._isHide == true)
							{
								_clientSetTarget = null;
							}
							else if (_clientSetTarget._heroInfo.isDead() == true)
							{
								_clientSetTarget = null;
							}
						}

						// A valid client target is used whatever its distance, even if another
						// enemy is closer.
						if (_clientSetTarget != null)
						{
							heroInfo = _clientSetTarget._heroInfo;
							distance = _mapCore.GetTileDistance(_heroCoreData._heroInfo, _clientSetTarget._heroInfo, ref attackTile);
						}
						else
						{
							foreach (var iter in _heroCore.GetHeroCoreIter())
							{
								if (iter.Value._heroInfo._team_index != _heroCoreData._heroInfo._team_index)
								{
									if (iter.Value._heroInfo._isHide == true)
									{
										continue;
									}
									if (iter.Value._heroInfo.isDead() == true)
									{
										continue;
									}

									if (iter.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_ETC)
									{
										continue;
									}

									if (heroInfo == null)
									{
										heroInfo = iter.Value._heroInfo;
										distance = _mapCore.GetTileDistance(_heroCoreData._heroInfo, iter.Value._heroInfo, ref attackTile);
									}
									else
									{
										int tileIndex = -1;
										int searchDistance = _mapCore.GetTileDistance(_heroCoreData._heroInfo, iter.Value._heroInfo, ref tileIndex);
										if (searchDistance < distance)
										{
											distance = searchDistance;
											heroInfo = iter.Value._heroInfo;
											attackTile = tileIndex;
										}
									}
								}
							}
						}
					}
					break;
				//	전체 범위 전체
				case TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SKILL_GROUP_TYPE_ALL_RANGE_ALL:
					{
						// Keeps only living units of this unit's own team that are not of monster
						// type ETC; hidden units are not skipped here.
						foreach (var iter in _heroCore.GetHeroCoreIter())
						{
							if (iter.Value._heroInfo._team_index != _heroCoreData._heroInfo._team_index)
							{
								continue;
							}

							if (iter.Value._heroInfo.isDead() == true)
							{
								continue;
							}

							if (iter.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_ETC)
							{
								continue;
							}

							if (heroInfo == null)
							{
								heroInfo = iter.Value._heroInfo;
								distance = _mapCore.GetTileDistance(_heroCoreData._heroInfo, iter.Value._heroInfo, ref attackTile);
							}
							else
							{
								int tileIndex = -1;
								int searchDistance = _mapCore.GetTileDistance(_heroCoreData._heroInfo, iter.Value._heroInfo, ref tileIndex);
								if (searchDistance < distance)
								{
									distance = searchDistance;
									heroInfo = iter.Value._heroInfo;
									attackTile = tileIndex;
								}
							}
						}
					}
					break;
			}
			return heroInfo;
		}

		/// <summary>
		/// Uses the key of the first entry enumerated from _dicSkillFirstId.
		/// </summary>
		virtual protected int GetBaseAttackSkillId()
		{
			var iter = _heroCoreData._heroInfo._dicSkillFirstId.GetEnumerator();
			iter.MoveNext();
			return iter.Current.Key;
		}

		public int GetAIMovePathCount()
		{
            return _lstAiMovePath.Count;
        }

        /// <summary>
        /// An index out of range is logged and answered with -1 instead of throwing.
        /// </summary>
        public int GetAIMovePathIndex(int index)
		{
			if (index < 0)
			{
				_errorLog.AssertLog("index < 0");
				return -1;
			}
			if (index >= _lstAiMovePath.Count)
			{
				_errorLog.AssertLog("index >= _lstAiMovePath.Count");
				return -1;
			}
			return _lstAiMovePath[index];

		}

        /// <summary>
        /// Empties only the move path; target, skill and flag fields keep their values.
        /// </summary>
        public virtual void Clear()
		{
			_lstAiMovePath.Clear ();
		}

		/// <summary>
		/// Plans this update's movement toward _target, which must be non-null. It fills
		/// _lstAiMovePath, sets _isUpdateMove and reserves the destination with TileOnUnit. If the
		/// target can be hit from the stop tile, it starts the damage process.
		/// </summary>
		protected void ProcessAI()
		{
			int distance = 0;

			if (_findActiveSkill == -1)
			{
				_updateAttackSkillId = GetBaseAttackSkillId();
				if (_updateAttackSkillId == -1)
				{
					return;
				}
			}
			else
			{
				_updateAttackSkillId = _findActiveSkill;
			}

			// Here distance holds the skill's range, and it is passed as the range to the
			// attack-area and cross-tile calls.
			distance = _heroCoreData._heroInfo._dicSkillFirstId[_updateAttackSkillId]._skillRange;
			HeroData.HeroSkillInfo skillInfo = _heroCoreData._heroInfo._dicSkillFirstId[_updateAttackSkillId];
			int movementRange = (int)_heroCoreData._heroInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.UNIT_STATUS_MOVEMENT_RANGE);

			List<int> moveArea = new List<int>();
			// moveArea receives the tiles the unit can reach within its truncated movement range;
			// path tiles outside it end the walk.
			_mapCore.ProcessMoveArea(movementRange, _heroCoreData._heroInfo._currentTileIndex, ref _heroCoreData, ref moveArea);


			List<int> path = new List<int>();

			int attackTile = -1;
			int targetDistance = _mapCore.GetTileDistance(_heroCoreData._heroInfo, _target, ref attackTile);

			// The aim tile comes from GetHeroOutsideSearchTile and replaces the tile written by
			// GetTileDistance on the line above.
			attackTile = _mapCore.GetHeroOutsideSearchTile(_target);
            // A unit already mid-step gets no new path, so the walk below sees an empty path.
            if ( _heroCoreData._heroInfo._isMoveStep == false ) 
			{


				int pathTargetIndex = attackTile;	// 도착할 타일

				
				// For cross skills, aim at the nearest usable tile on the cross around the target
				// instead of the target itself. The first tile IsOnTile accepts seeds shortLength,
				// and only strictly shorter ones replace it. For example, distances 4, 2, 2 select
				// the second tile.
				if (skillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SKILL_USE_AREA_CROSS)
				{
					List<int> crossTile = new List<int>();
					int shortLength = 0;
					_mapCore.GetCrossTileIdxs( distance, attackTile, ref crossTile );
					
					for( int i = 0; i< crossTile.Count; ++i )
					{
						if ( _mapCore.IsOnTile(crossTile[i]) == true)
						{
							if ( pathTargetIndex == attackTile )
							{
								pathTargetIndex = crossTile[i];
								shortLength = _mapCore.GetTileDistance(_heroCoreData._heroInfo._currentTileIndex, crossTile[i]);
							}
							else 
							{
								int length = _mapCore.GetTileDistance(_heroCoreData._heroInfo._currentTileIndex, crossTile[i]);
								if ( length < shortLength )
								{
									pathTargetIndex = crossTile[i];
									shortLength = length;
								}
							}
						}
					}
				}

				_mapCore.GetPathA(_heroCoreData._heroInfo._currentTileIndex, pathTargetIndex, ref _heroCoreData, _updateAttackSkillId, ref path);
			}

			List<int> outAttackArea = new List<int>();
			int tileIndex = _heroCoreData._heroInfo._currentTileIndex;
            // Walks the path until it leaves moveArea. The stop tile where the target becomes
            // hittable is not appended here, but tileIndex is set to it.
            foreach (var iter in path)
			{
				if (moveArea.Contains(iter) == false)
				{
					break;
				}
				// Attack areas are only tested from empty tiles, in this walk and in the retry
				// walk below.
				if (_mapCore.GetTileUniqueId (iter) == -1)
				{
					if (skillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SKILL_USE_AREA_CROSS)
					{
						_mapCore.ProcessAttackAreaCross(distance, iter, ref _heroCoreData, ref skillInfo, ref outAttackArea, true);
					}
					else if (skillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SKILL_USE_AREA_SQUARE)
					{
						// desc : 사방이 아니라 x자 범위..
						_mapCore.ProcessAttackAreaSquare (distance, iter, ref _heroCoreData, ref skillInfo, ref outAttackArea, true);
					}
					else
					{
						_mapCore.ProcessAttackAreaTile(distance, iter, ref _heroCoreData, ref skillInfo, ref outAttackArea, true);
					}

					// Standing on the attack tile itself also counts as able to attack.
					if (attackTile == iter || outAttackArea.Contains(attackTile) == true)
					{
						_bAttack = true;
						tileIndex = iter;
						outAttackArea.Clear();
						break;
					}
					else
					{
						outAttackArea.Clear();
					}
				}

				// Occupied tiles are passed through and still appended, so the walk can continue
				// beyond them.
				tileIndex = iter;
				_lstAiMovePath.Add (tileIndex);
			}

			// 이미 정지중이면 멈추지 말고 진행하도록한다.
			if (_heroCoreData._heroInfo._isMoveStep == false)
			{
				if ( (_lstAiMovePath.Count > 0) || (tileIndex != _heroCoreData._heroInfo._currentTileIndex))
				{
					// The planned stop is not usable per IsOnTile, so the plan is rebuilt.
					// GetSearchOnTile picks another tile using attackTile and moveArea, and -1
					// leaves an empty path so the unit stays put.
					if (_mapCore.IsOnTile(tileIndex) == false)
					{
						int searchTileIndex = _mapCore.GetSearchOnTile(attackTile, ref moveArea);
						path.Clear();
						if (searchTileIndex != -1)
						{
							_mapCore.GetPathA(_heroCoreData._heroInfo._currentTileIndex, searchTileIndex, ref _heroCoreData, _updateAttackSkillId, ref path);
						}
						// Discard the first walk's results before replaying the same walk on the
						// new path.
						_bAttack = false;
						_lstAiMovePath.Clear();
						tileIndex = _heroCoreData._heroInfo._currentTileIndex;

						foreach (var iter in path)
						{
							if (moveArea.Contains(iter) == false)
							{
								break;
							}
							if (_mapCore.GetTileUniqueId(iter) == -1)
							{
								if (skillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SKILL_USE_AREA_CROSS)
								{
									_mapCore.ProcessAttackAreaCross(distance, iter, ref _heroCoreData, ref skillInfo, ref outAttackArea, true);
								}
								else if (skillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SKILL_USE_AREA_SQUARE)
								{
									_mapCore.ProcessAttackAreaSquare(distance, iter, ref _heroCoreData, ref skillInfo, ref outAttackArea, true);
								}
								else
								{
									_mapCore.ProcessAttackAreaTile(distance, iter, ref _heroCoreData, ref skillInfo, ref outAttackArea, true);
								}

								if (attackTile == iter || outAttackArea.Contains(attackTile) == true)
								{
									_bAttack = true;
									tileIndex = iter;
									outAttackArea.Clear();
									break;
								}
								else
								{
									outAttackArea.Clear();
								}
							}

							tileIndex = iter;
							_lstAiMovePath.Add(tileIndex);
						}
					}
				} 
			}

			// 공격을 못했으면
			if (_bAttack == false)
			{
				// With a path, test from its last tile; without one, test from tileIndex, which is
				// the current tile or the walk's stop.
				if (_lstAiMovePath.Count > 0)
				{
					outAttackArea.Clear();
					if (skillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SKILL_USE_AREA_CROSS)
					{
						_mapCore.ProcessAttackAreaCross( distance, _lstAiMovePath[_lstAiMovePath.Count - 1], ref _heroCoreData, ref skillInfo, ref outAttackArea, true);
					}
					else if (skillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SKILL_USE_AREA_SQUARE)
					{
						_mapCore.ProcessAttackAreaSquare(distance, _lstAiMovePath[_lstAiMovePath.Count - 1], ref _heroCoreData, ref skillInfo, ref outAttackArea, true);
					}
					else
					{
						_mapCore.ProcessAttackAreaTile(distance, _lstAiMovePath[_lstAiMovePath.Count - 1], ref _heroCoreData, ref skillInfo, ref outAttackArea, true);
					}
					
					if (outAttackArea.Contains(attackTile) == true )
					{
						_bAttack = true;
						outAttackArea.Clear();
					}
				}
				else
				{
					outAttackArea.Clear();
					if (skillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SKILL_USE_AREA_CROSS)
					{
						_mapCore.ProcessAttackAreaCross( distance, tileIndex, ref _heroCoreData, ref skillInfo, ref outAttackArea, true);
					}
					else if (skillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SKILL_USE_AREA_SQUARE)
					{
						_mapCore.ProcessAttackAreaSquare( distance, tileIndex, ref _heroCoreData, ref skillInfo, ref outAttackArea, true);
					}
					else
					{
						_mapCore.ProcessAttackAreaTile( distance, tileIndex, ref _heroCoreData, ref skillInfo, ref outAttackArea, true);
					}
					
					if (outAttackArea.Contains(attackTile) == true)
					{
						_bAttack = true;
						outAttackArea.Clear();
					}
				}
			}


			bool moveOrAttack = false;
			// Commit the move. The stop tile is added to the path if the walk broke before
			// appending it, and TileOnUnit reserves it for this unit.
			if (_heroCoreData._heroInfo._currentTileIndex != tileIndex)
			{
				if (_lstAiMovePath.Contains(tileIndex) == false)
				{
					_lstAiMovePath.Add(tileIndex);
				}
				_isUpdateMove = true;
				_mapCore.TileOnUnit(tileIndex, _heroCoreData._heroInfo._uniqueId, false);
				moveOrAttack = true;
			}
			if (_bAttack == true)
			{
				// _bAttack becomes the StartDamageProcess result, which UpdateAI then uses to keep
				// or reset the skill id.
				_bAttack = _heroCore.StartDamageProcess(_heroCoreData._heroInfo._uniqueId, _updateAttackSkillId, attackTile, true, false);
				moveOrAttack = true;
			}

			// Neither a move nor an attack happened: wander to a random tile of moveArea that
			// IsOnTile accepts. With 5 such tiles, index is 0 to 4. A move is committed only if
			// GetPathA returns a non-empty path, and then the random-enemy retry in UpdateAI is
			// skipped.
			if (moveOrAttack == false)
			{
				if (_heroCoreData._heroInfo._isMoveStep == false)
				{
					path.Clear();
					_lstAiMovePath.Clear();

					List<int> tileIndexList = new List<int>();

					foreach (var iter in moveArea)
					{
						if (_mapCore.IsOnTile(iter) == true)
						{
							tileIndexList.Add(iter);
						}
					}

					if (tileIndexList.Count > 0)
					{
						System.Random random = new System.Random();
						int index = random.Next(0, tileIndexList.Count);
						tileIndex = tileIndexList[index];
						if (_heroCoreData._heroInfo._currentTileIndex != tileIndex)
						{
							_mapCore.GetPathA(_heroCoreData._heroInfo._currentTileIndex, tileIndex, ref _heroCoreData, _updateAttackSkillId, ref path);
							if (path.Count > 0)
							{
								_isUpdateMove = true;
								foreach (var iter2 in path)
								{
									_lstAiMovePath.Add(iter2);
								}
								_mapCore.TileOnUnit(tileIndex, _heroCoreData._heroInfo._uniqueId, false);
							}
							path.Clear();
						}
						tileIndexList.Clear();
					}
					moveArea.Clear();
				}
			}

			// Clear the local lists.
			moveArea.Clear ();
			path.Clear();
		}
    }
}
