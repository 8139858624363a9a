using System;
using System.Collections.Generic;
using BattleCoreDll.HeroData;
using BattleCoreDll.Priority_Queue;

namespace BattleCoreDll
{
	/// <summary>
	/// The battle map: a square grid of tiles, tileCount long and width tiles wide, so tile idx sits
	/// at x = idx % width, y = idx / width. Each tile has a height, a ground attribute, a forced
	/// invalid flag and the unit standing on it. Neighbours are the four tiles up, down, left and
	/// right, and distances are counted in such steps.
	/// </summary>
	internal class MapCore
	{
		public HeroCore		_currentHero;
		public RuleCore		_currentRule;
		public ErrorLog		_errorLog;

		private uint		_stageId;

		private int			_width;
		private int[]		_tileHeight		= new int[0];
		private PublicCore_AttributeMapTile[] _tileAttribute = new PublicCore_AttributeMapTile[0];
		private bool[]		_tileForceInvalid	= new bool[0];
		/// <summary>
		/// uniqueId of the unit placed on each tile, -1 when none. A multi-tile unit is written on
		/// its main tile and on each sub tile.
		/// </summary>
		private int[]		_tileUnit		= new int[0];

		private List<int>	_lstTileMovePath = new List<int>();

		private static readonly int[] kDirX = { 1, 0, -1, 0 };
		private static readonly int[] kDirY = { 0, 1, 0, -1 };

		public MapCore()
		{
		}

		public void Destroy()
		{
			_stageId = 0;
			_width = 0;
			_tileHeight = new int[0];
			_tileAttribute = new PublicCore_AttributeMapTile[0];
			_tileForceInvalid = new bool[0];
			_tileUnit = new int[0];
			_lstTileMovePath.Clear();
		}

		#region Stage
		public void SetStageID(uint id)
		{
			_stageId = id;
		}

		public uint GetStageID()
		{
			return _stageId;
		}
		#endregion

		#region Tile
		/// <summary>
		/// Every tile starts at height 0, with no attribute, valid and empty.
		/// </summary>
		public void CreateTile(int tileCount, int width)
		{
			if (tileCount < 0 || width <= 0)
			{
				_errorLog.AssertLog(string.Format("CreateTile tileCount : {0}, width : {1}", tileCount, width));
				return;
			}
			_width = width;
			_tileHeight = new int[tileCount];
			_tileAttribute = new PublicCore_AttributeMapTile[tileCount];
			_tileForceInvalid = new bool[tileCount];
			_tileUnit = new int[tileCount];
			for (int i = 0; i < tileCount; ++i)
			{
				_tileUnit[i] = -1;
			}
			_lstTileMovePath.Clear();
		}

		public void SetTileData(int tileIdx, int height, byte attributeTile, bool forceInvalid)
		{
			if (IsTileIndex(tileIdx) == false)
			{
				_errorLog.AssertLog(string.Format("SetTileData tileIdx : {0}", tileIdx));
				return;
			}
			_tileHeight[tileIdx] = height;
			_tileAttribute[tileIdx] = (PublicCore_AttributeMapTile)attributeTile;
			_tileForceInvalid[tileIdx] = forceInvalid;
		}

		public int GetMapNodeLength()
		{
			return _tileUnit.Length;
		}

		public int GetTilePosX(int tileIdx)
		{
			if (IsTileIndex(tileIdx) == false)
			{
				_errorLog.AssertLog(string.Format("GetTilePosX tileIdx : {0}", tileIdx));
				return 0;
			}
			return tileIdx % _width;
		}

		public int GetTilePosY(int tileIdx)
		{
			if (IsTileIndex(tileIdx) == false)
			{
				_errorLog.AssertLog(string.Format("GetTilePosY tileIdx : {0}", tileIdx));
				return 0;
			}
			return tileIdx / _width;
		}

		/// <summary>
		/// A tile outside the map reads as height 0.
		/// </summary>
		public int GetTileHeight(int tileIdx)
		{
			if (IsTileIndex(tileIdx) == false)
			{
				return 0;
			}
			return _tileHeight[tileIdx];
		}

		/// <summary>
		/// A tile outside the map counts as invalid, so nothing can stand on it or be hit there.
		/// </summary>
		public bool IsForceInvalid(int tileIdx)
		{
			if (IsTileIndex(tileIdx) == false)
			{
				return true;
			}
			return _tileForceInvalid[tileIdx];
		}

		/// <summary>
		/// True when a unit could stop on the tile: it is on the map, not forced invalid, and no
		/// living unit stands on it.
		/// </summary>
		public bool IsOnTile(int tileIdx)
		{
			if (IsForceInvalid(tileIdx))
			{
				return false;
			}
			return GetTileUniqueId(tileIdx) == -1;
		}

		/// <summary>
		/// Returns the living unit placed on the tile, or -1. A unit that has died since it was
		/// placed no longer holds its tiles.
		/// </summary>
		public int GetTileUniqueId(int tileIdx)
		{
			if (IsTileIndex(tileIdx) == false)
			{
				return -1;
			}
			int uniqueId = _tileUnit[tileIdx];
			if (uniqueId == -1)
			{
				return -1;
			}
			HeroCore.HeroCoreData heroData = _currentHero.FindHero(uniqueId);
			if (heroData == null || heroData._heroInfo.isDead())
			{
				return -1;
			}
			return uniqueId;
		}

		/// <summary>
		/// Frees one tile only. The unit's own position and its other tiles are left as they are.
		/// </summary>
		public void ClearTileOnUnit(int tileIdx)
		{
			if (IsTileIndex(tileIdx) == false)
			{
				return;
			}
			_tileUnit[tileIdx] = -1;
		}

		/// <summary>
		/// Distance in steps along the grid: |dx| + |dy|. An index outside the map logs and gives
		/// -1.
		/// </summary>
		public int GetTileDistance(int currentTileIdx, int nextTileIdx)
		{
			if (IsTileIndex(currentTileIdx) == false || IsTileIndex(nextTileIdx) == false)
			{
				_errorLog.AssertLog(string.Format("GetTileDistance tileIdx : {0}, {1}", currentTileIdx, nextTileIdx));
				return -1;
			}
			return Math.Abs(currentTileIdx % _width - nextTileIdx % _width) + Math.Abs(currentTileIdx / _width - nextTileIdx / _width);
		}

		/// <summary>
		/// Shortest distance between any tile of the first unit and any tile of the second, sub
		/// tiles included. attackTile receives the second unit's tile that gave it.
		/// </summary>
		public int GetTileDistance(HeroInfo heroInfo, HeroInfo targetInfo, ref int attackTile)
		{
			int distance = -1;
			attackTile = targetInfo._currentTileIndex;

			List<int> lstTiles = GetUnitTiles(heroInfo);
			List<int> lstTargetTiles = GetUnitTiles(targetInfo);
			for (int i = 0; i < lstTiles.Count; ++i)
			{
				for (int j = 0; j < lstTargetTiles.Count; ++j)
				{
					if (IsTileIndex(lstTiles[i]) == false || IsTileIndex(lstTargetTiles[j]) == false)
					{
						continue;
					}
					int tileDistance = GetTileDistance(lstTiles[i], lstTargetTiles[j]);
					if (distance == -1 || tileDistance < distance)
					{
						distance = tileDistance;
						attackTile = lstTargetTiles[j];
					}
				}
			}
			if (distance == -1)
			{
				_errorLog.AssertLog(string.Format("GetTileDistance unit : {0}, {1}", heroInfo._uniqueId, targetInfo._uniqueId));
			}
			return distance;
		}

		/// <summary>
		/// The target tile must lie no more than heightUp above the source tile and no more than
		/// heightDown below it.
		/// </summary>
		public bool IsAttackHeight(int srcTileIdx, int dstTileIdx, float heightDown, float heightUp)
		{
			int srcHeight = GetTileHeight(srcTileIdx);
			int dstHeight = GetTileHeight(dstTileIdx);
			if (dstHeight > srcHeight + heightUp)
			{
				return false;
			}
			if (dstHeight < srcHeight - heightDown)
			{
				return false;
			}
			return true;
		}
		#endregion

		#region UnitPlace
		/// <summary>
		/// Moves a unit by the rules: the tile must be valid and free and, with
		/// isMoveDistanceCheck, inside the unit's move area. The old tile is kept so
		/// UndoTileOnUnit can put the unit back, and the unit is marked as having stepped this
		/// turn.
		/// </summary>
		public void TileOnUnit(int tileIdx, int uniqueId, bool isMoveDistanceCheck)
		{
			HeroCore.HeroCoreData heroData = _currentHero.FindHero(uniqueId);
			if (heroData == null)
			{
				_errorLog.AssertLog("TileOnUnit heroData null");
				return;
			}
			if (heroData._heroInfo.isDead())
			{
				_errorLog.AssertLog("TileOnUnit hero dead");
				return;
			}
			if (heroData._heroInfo._currentTileIndex == tileIdx)
			{
				return;
			}
			if (IsForceInvalid(tileIdx))
			{
				_errorLog.AssertLog(string.Format("TileOnUnit force invalid : {0}", tileIdx));
				return;
			}
			int tileUniqueId = GetTileUniqueId(tileIdx);
			if (tileUniqueId != -1 && tileUniqueId != uniqueId)
			{
				_errorLog.AssertLog(string.Format("TileOnUnit tile on unit : {0}, {1}", tileIdx, tileUniqueId));
				return;
			}
			if (isMoveDistanceCheck)
			{
				int moveRange = (int)heroData._heroInfo._total_stat.GetValue(TypeUNITSTATUS.UNIT_STATUS.STATUS_SPEED);
				List<int> lstMoveTiles = new List<int>();
				ProcessMoveArea(moveRange, heroData._heroInfo._currentTileIndex, ref heroData, ref lstMoveTiles);
				if (lstMoveTiles.Contains(tileIdx) == false)
				{
					_errorLog.AssertLog(string.Format("TileOnUnit move distance : {0}", tileIdx));
					return;
				}
			}

			heroData._heroInfo._preTileIndex = heroData._heroInfo._currentTileIndex;
			PlaceUnit(tileIdx, heroData);
			heroData._heroInfo._isMoveStep = true;
		}

		/// <summary>
		/// Places a unit without any rule check, for setting up or restoring the board.
		/// </summary>
		public void DirectTileOnUnit(int tileIdx, int uniqueId)
		{
			HeroCore.HeroCoreData heroData = _currentHero.FindHero(uniqueId);
			if (heroData == null)
			{
				_errorLog.AssertLog("DirectTileOnUnit heroData null");
				return;
			}
			if (IsTileIndex(tileIdx) == false)
			{
				_errorLog.AssertLog(string.Format("DirectTileOnUnit tileIdx : {0}", tileIdx));
				return;
			}
			PlaceUnit(tileIdx, heroData);
		}

		/// <summary>
		/// Placement pushed by the client while it sets up the battle. The tile becomes the unit's
		/// start tile.
		/// </summary>
		public void DirectTileOnUnitClient(int tileIdx, int uniqueId)
		{
			HeroCore.HeroCoreData heroData = _currentHero.FindHero(uniqueId);
			if (heroData == null)
			{
				_errorLog.AssertLog("DirectTileOnUnitClient heroData null");
				return;
			}
			if (IsTileIndex(tileIdx) == false)
			{
				_errorLog.AssertLog(string.Format("DirectTileOnUnitClient tileIdx : {0}", tileIdx));
				return;
			}
			// The client sets each tile that a big unit covers, its own first: the others are already its sub tiles.
			if (heroData._heroInfo._lstSubTileIndex.Contains(tileIdx))
			{
				return;
			}
			PlaceUnit(tileIdx, heroData);
			heroData._heroInfo._startTileIndex = tileIdx;
			heroData._heroInfo._preTileIndex = -1;
		}

		/// <summary>
		/// Puts the unit back on the tile it left with its last TileOnUnit. Does nothing when there
		/// is none.
		/// </summary>
		public void UndoTileOnUnit(int uniqueId)
		{
			HeroCore.HeroCoreData heroData = _currentHero.FindHero(uniqueId);
			if (heroData == null)
			{
				_errorLog.AssertLog("UndoTileOnUnit heroData null");
				return;
			}
			if (heroData._heroInfo._preTileIndex == -1)
			{
				return;
			}
			PlaceUnit(heroData._heroInfo._preTileIndex, heroData);
			heroData._heroInfo._preTileIndex = -1;
			heroData._heroInfo._isMoveStep = false;
		}

		/// <summary>
		/// Builds the move path of a unit to a tile, read with GetTileMovePathCount and
		/// GetTileMovePathIndex.
		/// </summary>
		public void CreateTileMovePath(int uniqueId, int endTileIdx)
		{
			_lstTileMovePath.Clear();
			HeroCore.HeroCoreData heroData = _currentHero.FindHero(uniqueId);
			if (heroData == null)
			{
				_errorLog.AssertLog("CreateTileMovePath heroData null");
				return;
			}
			GetPathA(heroData._heroInfo._currentTileIndex, endTileIdx, ref heroData, -1, ref _lstTileMovePath);
		}

		public int GetTileMovePathCount()
		{
			return _lstTileMovePath.Count;
		}

		public int GetTileMovePathIndex(int index)
		{
			if (index < 0 || index >= _lstTileMovePath.Count)
			{
				_errorLog.AssertLog(string.Format("GetTileMovePathIndex index : {0}", index));
				return -1;
			}
			return _lstTileMovePath[index];
		}
		#endregion

		#region Move
		/// <summary>
		/// Cost of one step between neighbouring tiles: 1, or 0 when the step is blocked. A step is
		/// blocked by a tile off the map or forced invalid, by a living unit of another team, or
		/// by a height change greater than the unit can pass (PublicCore.kMinMovePassHeight, or
		/// jumpHeight when that is higher).
		/// </summary>
		public float CostMoveTile(int cmpCurrentTileIdx, int cmpNextTileIdx, byte uniqueId, float jumpHeight)
		{
			return CostMoveTile(cmpCurrentTileIdx, cmpNextTileIdx, (int)uniqueId, jumpHeight);
		}

		/// <summary>
		/// A teleport may land on any valid, free tile within range; it costs 1, or 0 when it is
		/// refused.
		/// </summary>
		public float CostTeleportTile(int cmpCurrentTileIdx, int cmpNextTileIdx, int range)
		{
			if (IsOnTile(cmpNextTileIdx) == false)
			{
				return 0.0f;
			}
			int distance = GetTileDistance(cmpCurrentTileIdx, cmpNextTileIdx);
			if (distance < 0 || distance > range)
			{
				return 0.0f;
			}
			return 1.0f;
		}

		/// <summary>
		/// Collects the tiles the unit can reach from tileIdx in at most moveRange steps. Tiles of
		/// allies can be walked through and are listed; tiles of other teams block. The start tile
		/// itself is not listed.
		/// </summary>
		public void ProcessMoveArea(int moveRange, int tileIdx, ref HeroCore.HeroCoreData heroData, ref List<int> lstMoveTiles)
		{
			if (IsTileIndex(tileIdx) == false || moveRange <= 0)
			{
				return;
			}
			int uniqueId = heroData._heroInfo._uniqueId;
			Dictionary<int, int> dicStep = new Dictionary<int, int>();
			Queue<int> queue = new Queue<int>();
			dicStep.Add(tileIdx, 0);
			queue.Enqueue(tileIdx);
			while (queue.Count > 0)
			{
				int current = queue.Dequeue();
				int step = dicStep[current];
				if (step >= moveRange)
				{
					continue;
				}
				for (int dir = 0; dir < kDirX.Length; ++dir)
				{
					int next = GetNeighbourTile(current, dir);
					if (next == -1 || dicStep.ContainsKey(next))
					{
						continue;
					}
					if (CostMoveTile(current, next, uniqueId, 0.0f) <= 0.0f)
					{
						continue;
					}
					dicStep.Add(next, step + 1);
					queue.Enqueue(next);
					if (lstMoveTiles.Contains(next) == false)
					{
						lstMoveTiles.Add(next);
					}
				}
			}
		}

		/// <summary>
		/// Adds the tiles the skill can hit from the unit's own tile or from any tile of the move
		/// area it could stop on.
		/// </summary>
		public void ProcessMoveAreaAddAttackArea(int attackRange, ref HeroCore.HeroCoreData heroData, ref HeroSkillInfo skillInfo, ref List<int> lstMoveTiles, ref List<int> lstAttackTiles)
		{
			List<int> lstStandTiles = new List<int>();
			lstStandTiles.Add(heroData._heroInfo._currentTileIndex);
			for (int i = 0; i < lstMoveTiles.Count; ++i)
			{
				if (IsOnTile(lstMoveTiles[i]))
				{
					lstStandTiles.Add(lstMoveTiles[i]);
				}
			}
			for (int i = 0; i < lstStandTiles.Count; ++i)
			{
				if (skillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.TILE)
				{
					ProcessAttackAreaTile(attackRange, lstStandTiles[i], ref heroData, ref skillInfo, ref lstAttackTiles, false);
				}
				else if (skillInfo._skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.SQUARE)
				{
					ProcessAttackAreaSquare(attackRange, lstStandTiles[i], ref heroData, ref skillInfo, ref lstAttackTiles, false);
				}
				else
				{
					ProcessAttackAreaCross(attackRange, lstStandTiles[i], ref heroData, ref skillInfo, ref lstAttackTiles, false);
				}
			}
		}

		/// <summary>
		/// A* search from startTileIdx to endTileIdx. The path lists the tiles to walk in order,
		/// without the start tile and with the end tile, and is appended to lstTilePath; nothing is
		/// added when the end cannot be reached or equals the start. Steps follow CostMoveTile,
		/// except that the end tile may hold any unit, so a path can lead up to a target. With a
		/// skillId of the unit, the last step may also climb or drop as far as that skill reaches.
		/// </summary>
		public void GetPathA(int startTileIdx, int endTileIdx, ref HeroCore.HeroCoreData heroData, int skillId, ref List<int> lstTilePath)
		{
			if (IsTileIndex(startTileIdx) == false || IsForceInvalid(endTileIdx))
			{
				return;
			}
			if (startTileIdx == endTileIdx)
			{
				return;
			}
			int uniqueId = heroData._heroInfo._uniqueId;
			HeroSkillInfo skillInfo = null;
			if (skillId != -1)
			{
				heroData._heroInfo._dicSkillFirstId.TryGetValue(skillId, out skillInfo);
			}

			Dictionary<int, float> dicCost = new Dictionary<int, float>();
			Dictionary<int, int> dicFrom = new Dictionary<int, int>();
			HashSet<int> closed = new HashSet<int>();
			List<PriorityQueueNode> openList = new List<PriorityQueueNode>();
			long insertionIndex = 0;

			dicCost.Add(startTileIdx, 0.0f);
			PushNode(openList, startTileIdx, Heuristic(startTileIdx, endTileIdx, startTileIdx), ref insertionIndex);

			bool found = false;
			while (openList.Count > 0)
			{
				int current = PopNode(openList).idx;
				if (closed.Contains(current))
				{
					continue;
				}
				if (current == endTileIdx)
				{
					found = true;
					break;
				}
				closed.Add(current);

				for (int dir = 0; dir < kDirX.Length; ++dir)
				{
					int next = GetNeighbourTile(current, dir);
					if (next == -1 || closed.Contains(next))
					{
						continue;
					}
					float cost;
					if (next == endTileIdx)
					{
						cost = CostMoveEndTile(current, next, skillInfo);
					}
					else
					{
						cost = CostMoveTile(current, next, uniqueId, 0.0f);
					}
					if (cost <= 0.0f)
					{
						continue;
					}
					float newCost = dicCost[current] + cost;
					float oldCost;
					if (dicCost.TryGetValue(next, out oldCost) && oldCost <= newCost)
					{
						continue;
					}
					dicCost[next] = newCost;
					dicFrom[next] = current;
					PushNode(openList, next, newCost + Heuristic(startTileIdx, endTileIdx, next), ref insertionIndex);
				}
			}

			if (found == false)
			{
				return;
			}

			List<int> lstReverse = new List<int>();
			int tile = endTileIdx;
			while (tile != startTileIdx)
			{
				lstReverse.Add(tile);
				tile = dicFrom[tile];
			}
			for (int i = lstReverse.Count - 1; i >= 0; --i)
			{
				lstTilePath.Add(lstReverse[i]);
			}
		}

		/// <summary>
		/// Picks from the candidates the free tile nearest to tileIdx; the first one wins a tie.
		/// Returns -1 when no candidate is free.
		/// </summary>
		public int GetSearchOnTile(int tileIdx, ref List<int> lstSearchTiles)
		{
			int searchTileIdx = -1;
			int searchDistance = 0;
			for (int i = 0; i < lstSearchTiles.Count; ++i)
			{
				if (IsOnTile(lstSearchTiles[i]) == false)
				{
					continue;
				}
				int distance = IsTileIndex(tileIdx) ? GetTileDistance(tileIdx, lstSearchTiles[i]) : 0;
				if (searchTileIdx == -1 || distance < searchDistance)
				{
					searchTileIdx = lstSearchTiles[i];
					searchDistance = distance;
				}
			}
			return searchTileIdx;
		}

		/// <summary>
		/// The tile of the target to walk toward: its main tile, or for a multi-tile unit the first
		/// of its tiles that has a free neighbour to stand on.
		/// </summary>
		public int GetHeroOutsideSearchTile(HeroInfo targetInfo)
		{
			if (targetInfo._lstSubTileIndex.Count == 0)
			{
				return targetInfo._currentTileIndex;
			}
			List<int> lstTiles = GetUnitTiles(targetInfo);
			for (int i = 0; i < lstTiles.Count; ++i)
			{
				for (int dir = 0; dir < kDirX.Length; ++dir)
				{
					int next = GetNeighbourTile(lstTiles[i], dir);
					if (next != -1 && IsOnTile(next))
					{
						return lstTiles[i];
					}
				}
			}
			return targetInfo._currentTileIndex;
		}
		#endregion

		#region AttackArea
		/// <summary>
		/// Attack tiles of a TILE-range skill: every tile within range steps of the unit's tiles.
		/// </summary>
		public void ProcessAttackAreaTile(int range, int tileIdx, ref HeroCore.HeroCoreData heroData, ref HeroSkillInfo skillInfo, ref List<int> lstAttackTiles, bool invalidHeroCount)
		{
			ProcessAttackArea(AreaShape.Tile, range, tileIdx, ref heroData, ref skillInfo, ref lstAttackTiles, invalidHeroCount);
		}

		/// <summary>
		/// Attack tiles of a SQUARE-range skill: the square around the unit's tiles, diagonals
		/// included.
		/// </summary>
		public void ProcessAttackAreaSquare(int range, int tileIdx, ref HeroCore.HeroCoreData heroData, ref HeroSkillInfo skillInfo, ref List<int> lstAttackTiles, bool invalidHeroCount)
		{
			ProcessAttackArea(AreaShape.Square, range, tileIdx, ref heroData, ref skillInfo, ref lstAttackTiles, invalidHeroCount);
		}

		/// <summary>
		/// Attack tiles of a CROSS-range skill: the four straight lines out of the unit's tiles.
		/// </summary>
		public void ProcessAttackAreaCross(int range, int tileIdx, ref HeroCore.HeroCoreData heroData, ref HeroSkillInfo skillInfo, ref List<int> lstAttackTiles, bool invalidHeroCount)
		{
			ProcessAttackArea(AreaShape.Cross, range, tileIdx, ref heroData, ref skillInfo, ref lstAttackTiles, invalidHeroCount);
		}

		/// <summary>
		/// Effect area: every tile within range steps of the centre, the centre included.
		/// </summary>
		public void GetAreaTileIdxs(int range, int tileIdx, ref List<int> lstTileIdx)
		{
			AddShapeTiles(AreaShape.Tile, range, tileIdx, true, lstTileIdx);
		}

		/// <summary>
		/// Effect area: the centre and the four straight lines out of it, range tiles long.
		/// </summary>
		public void GetCrossTileIdxs(int range, int tileIdx, ref List<int> lstTileIdx)
		{
			AddShapeTiles(AreaShape.Cross, range, tileIdx, true, lstTileIdx);
		}

		/// <summary>
		/// Effect area: the square of side 2 * range + 1 around the centre.
		/// </summary>
		public void GetSquareTileIdxs(int range, int tileIdx, ref List<int> lstTileIdx)
		{
			AddShapeTiles(AreaShape.Square, range, tileIdx, true, lstTileIdx);
		}

		/// <summary>
		/// Effect area: a straight line running from the attacker toward the target. Measured from
		/// the attacker it is the distance tiles in front of the attacker; measured from the target
		/// it is the target's tile and the distance tiles behind it.
		/// </summary>
		public void GetLineDirTileIdxs(int distance, int attackerTileIdx, int targetTileIdx, TypeFXAREASTANDARD.FX_AREA_STANDARD areaStandard, ref List<int> lstTileIdx)
		{
			int dirX, dirY;
			if (GetDirection(attackerTileIdx, targetTileIdx, out dirX, out dirY) == false)
			{
				AddTile(targetTileIdx, lstTileIdx);
				return;
			}
			bool fromAttacker = (areaStandard == TypeFXAREASTANDARD.FX_AREA_STANDARD.ATTACKER);
			int originTileIdx = fromAttacker ? attackerTileIdx : targetTileIdx;
			int originX = originTileIdx % _width;
			int originY = originTileIdx / _width;
			for (int step = (fromAttacker ? 1 : 0); step <= distance; ++step)
			{
				AddTile(GetTileIndex(originX + dirX * step, originY + dirY * step), lstTileIdx);
			}
		}

		/// <summary>
		/// Effect area: a fan that widens by one tile on each side with every step away from the
		/// origin, pointing from the attacker toward the target. The origin is the attacker or the
		/// target as for GetLineDirTileIdxs.
		/// </summary>
		public void GetDiffusionDirTileIdxs(int distance, int attackerTileIdx, int targetTileIdx, TypeFXAREASTANDARD.FX_AREA_STANDARD areaStandard, ref List<int> lstTileIdx)
		{
			int dirX, dirY;
			if (GetDirection(attackerTileIdx, targetTileIdx, out dirX, out dirY) == false)
			{
				AddTile(targetTileIdx, lstTileIdx);
				return;
			}
			bool fromAttacker = (areaStandard == TypeFXAREASTANDARD.FX_AREA_STANDARD.ATTACKER);
			int originTileIdx = fromAttacker ? attackerTileIdx : targetTileIdx;
			int originX = originTileIdx % _width;
			int originY = originTileIdx / _width;
			int begin = fromAttacker ? 1 : 0;
			for (int step = begin; step <= distance; ++step)
			{
				int width = step - begin;
				for (int side = -width; side <= width; ++side)
				{
					// The side offset runs across the direction: along y for a horizontal
					// direction, along x for a vertical one.
					int x = originX + dirX * step + dirY * side;
					int y = originY + dirY * step + dirX * side;
					AddTile(GetTileIndex(x, y), lstTileIdx);
				}
			}
		}
		#endregion

		#region private
		private enum AreaShape
		{
			Tile,
			Cross,
			Square,
		}

		private bool IsTileIndex(int tileIdx)
		{
			return tileIdx >= 0 && tileIdx < _tileUnit.Length;
		}

		/// <summary>
		/// Index of the tile at (x, y), or -1 off the map.
		/// </summary>
		private int GetTileIndex(int x, int y)
		{
			if (_width <= 0 || x < 0 || x >= _width || y < 0)
			{
				return -1;
			}
			int tileIdx = y * _width + x;
			if (IsTileIndex(tileIdx) == false)
			{
				return -1;
			}
			return tileIdx;
		}

		private int GetNeighbourTile(int tileIdx, int dir)
		{
			return GetTileIndex(tileIdx % _width + kDirX[dir], tileIdx / _width + kDirY[dir]);
		}

		private void AddTile(int tileIdx, List<int> lstTileIdx)
		{
			if (tileIdx == -1)
			{
				return;
			}
			if (lstTileIdx.Contains(tileIdx) == false)
			{
				lstTileIdx.Add(tileIdx);
			}
		}

		/// <summary>
		/// The main tile followed by the sub tiles.
		/// </summary>
		private List<int> GetUnitTiles(HeroInfo heroInfo)
		{
			List<int> lstTiles = new List<int>();
			lstTiles.Add(heroInfo._currentTileIndex);
			lstTiles.AddRange(heroInfo._lstSubTileIndex);
			return lstTiles;
		}

		/// <summary>
		/// Unit step from the attacker toward the target along the axis with the larger
		/// difference (x on a tie). False when both are the same tile or off the map.
		/// </summary>
		private bool GetDirection(int attackerTileIdx, int targetTileIdx, out int dirX, out int dirY)
		{
			dirX = 0;
			dirY = 0;
			if (IsTileIndex(attackerTileIdx) == false || IsTileIndex(targetTileIdx) == false)
			{
				return false;
			}
			int dx = targetTileIdx % _width - attackerTileIdx % _width;
			int dy = targetTileIdx / _width - attackerTileIdx / _width;
			if (dx == 0 && dy == 0)
			{
				return false;
			}
			if (Math.Abs(dx) >= Math.Abs(dy))
			{
				dirX = Math.Sign(dx);
			}
			else
			{
				dirY = Math.Sign(dy);
			}
			return true;
		}

		/// <summary>
		/// Adds the tiles of a shape around one centre tile. Tile is the diamond of |dx| + |dy| up
		/// to range, Cross the part of it on the centre's row and column, Square every tile with
		/// |dx| and |dy| up to range.
		/// </summary>
		private void AddShapeTiles(AreaShape shape, int range, int tileIdx, bool withCenter, List<int> lstTileIdx)
		{
			if (IsTileIndex(tileIdx) == false || range < 0)
			{
				return;
			}
			int centerX = tileIdx % _width;
			int centerY = tileIdx / _width;
			for (int dy = -range; dy <= range; ++dy)
			{
				for (int dx = -range; dx <= range; ++dx)
				{
					if (dx == 0 && dy == 0 && withCenter == false)
					{
						continue;
					}
					if (shape == AreaShape.Tile && Math.Abs(dx) + Math.Abs(dy) > range)
					{
						continue;
					}
					if (shape == AreaShape.Cross && dx != 0 && dy != 0)
					{
						continue;
					}
					AddTile(GetTileIndex(centerX + dx, centerY + dy), lstTileIdx);
				}
			}
		}

		/// <summary>
		/// Attack tiles of a shape from tileIdx; from the unit's own tile its sub tiles reach out
		/// too. The unit's own tiles are left out unless the range is 0, so the skill can only be
		/// aimed at itself. Tiles out of the skill's height reach are dropped and, with
		/// invalidHeroCount, so are tiles holding a chest. Forced invalid tiles are kept; callers
		/// remove them.
		/// </summary>
		private void ProcessAttackArea(AreaShape shape, int range, int tileIdx, ref HeroCore.HeroCoreData heroData, ref HeroSkillInfo skillInfo, ref List<int> lstAttackTiles, bool invalidHeroCount)
		{
			if (IsTileIndex(tileIdx) == false)
			{
				return;
			}
			List<int> lstOrigin = new List<int>();
			lstOrigin.Add(tileIdx);
			if (tileIdx == heroData._heroInfo._currentTileIndex)
			{
				lstOrigin.AddRange(heroData._heroInfo._lstSubTileIndex);
			}

			List<int> lstArea = new List<int>();
			for (int i = 0; i < lstOrigin.Count; ++i)
			{
				AddShapeTiles(shape, range, lstOrigin[i], range == 0, lstArea);
			}

			for (int i = 0; i < lstArea.Count; ++i)
			{
				int areaTileIdx = lstArea[i];
				if (range > 0 && lstOrigin.Contains(areaTileIdx))
				{
					continue;
				}
				if (IsAttackHeight(tileIdx, areaTileIdx, skillInfo._height_down, skillInfo._height_up) == false)
				{
					continue;
				}
				if (invalidHeroCount)
				{
					int tileUniqueId = GetTileUniqueId(areaTileIdx);
					if (tileUniqueId != -1)
					{
						HeroCore.HeroCoreData tileHeroData = _currentHero.FindHero(tileUniqueId);
						if (tileHeroData != null && tileHeroData._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER_TYPE_CHEST)
						{
							continue;
						}
					}
				}
				AddTile(areaTileIdx, lstAttackTiles);
			}
		}

		private float CostMoveTile(int cmpCurrentTileIdx, int cmpNextTileIdx, int uniqueId, float jumpHeight)
		{
			if (IsTileIndex(cmpCurrentTileIdx) == false || IsForceInvalid(cmpNextTileIdx))
			{
				return 0.0f;
			}
			float passHeight = Math.Max((float)PublicCore.kMinMovePassHeight, jumpHeight);
			if (Math.Abs(_tileHeight[cmpNextTileIdx] - _tileHeight[cmpCurrentTileIdx]) > passHeight)
			{
				return 0.0f;
			}
			int tileUniqueId = GetTileUniqueId(cmpNextTileIdx);
			if (tileUniqueId != -1 && tileUniqueId != uniqueId)
			{
				HeroCore.HeroCoreData heroData = _currentHero.FindHero(uniqueId);
				HeroCore.HeroCoreData tileHeroData = _currentHero.FindHero(tileUniqueId);
				if (heroData == null || tileHeroData._heroInfo._team_index != heroData._heroInfo._team_index)
				{
					return 0.0f;
				}
			}
			return 1.0f;
		}

		/// <summary>
		/// The last step of a path ignores who stands on the end tile. Its height change must be
		/// passable, or within the skill's height reach when a skill is given.
		/// </summary>
		private float CostMoveEndTile(int cmpCurrentTileIdx, int cmpEndTileIdx, HeroSkillInfo skillInfo)
		{
			int heightGap = Math.Abs(_tileHeight[cmpEndTileIdx] - _tileHeight[cmpCurrentTileIdx]);
			if (heightGap <= PublicCore.kMinMovePassHeight)
			{
				return 1.0f;
			}
			if (skillInfo != null && IsAttackHeight(cmpCurrentTileIdx, cmpEndTileIdx, skillInfo._height_down, skillInfo._height_up))
			{
				return 1.0f;
			}
			return 0.0f;
		}

		/// <summary>
		/// Step distance to the end plus a small term for the distance from the straight start to
		/// end line, so that of equally short paths the straightest is tried first.
		/// </summary>
		private float Heuristic(int startTileIdx, int endTileIdx, int tileIdx)
		{
			int dx1 = tileIdx % _width - endTileIdx % _width;
			int dy1 = tileIdx / _width - endTileIdx / _width;
			int dx2 = startTileIdx % _width - endTileIdx % _width;
			int dy2 = startTileIdx / _width - endTileIdx / _width;
			int cross = Math.Abs(dx1 * dy2 - dx2 * dy1);
			return Math.Abs(dx1) + Math.Abs(dy1) + cross * 0.001f;
		}

		/// <summary>
		/// Binary min-heap on Priority; nodes of equal priority leave in the order they came.
		/// </summary>
		private void PushNode(List<PriorityQueueNode> heap, int tileIdx, double priority, ref long insertionIndex)
		{
			PriorityQueueNode node = new PriorityQueueNode();
			node.idx = tileIdx;
			node.Priority = priority;
			node.InsertionIndex = insertionIndex++;
			node.QueueIndex = heap.Count;
			heap.Add(node);
			int i = node.QueueIndex;
			while (i > 0)
			{
				int parent = (i - 1) / 2;
				if (HasHigherPriority(heap[parent], heap[i]))
				{
					break;
				}
				SwapNode(heap, i, parent);
				i = parent;
			}
		}

		private PriorityQueueNode PopNode(List<PriorityQueueNode> heap)
		{
			PriorityQueueNode first = heap[0];
			int last = heap.Count - 1;
			SwapNode(heap, 0, last);
			heap.RemoveAt(last);
			int i = 0;
			for (;;)
			{
				int left = i * 2 + 1;
				int right = left + 1;
				int best = i;
				if (left < heap.Count && HasHigherPriority(heap[left], heap[best]))
				{
					best = left;
				}
				if (right < heap.Count && HasHigherPriority(heap[right], heap[best]))
				{
					best = right;
				}
				if (best == i)
				{
					break;
				}
				SwapNode(heap, i, best);
				i = best;
			}
			return first;
		}

		private bool HasHigherPriority(PriorityQueueNode a, PriorityQueueNode b)
		{
			return a.Priority < b.Priority || (a.Priority == b.Priority && a.InsertionIndex < b.InsertionIndex);
		}

		private void SwapNode(List<PriorityQueueNode> heap, int a, int b)
		{
			PriorityQueueNode temp = heap[a];
			heap[a] = heap[b];
			heap[b] = temp;
			heap[a].QueueIndex = a;
			heap[b].QueueIndex = b;
		}

		/// <summary>
		/// Writes the unit on its new tiles and clears it from its old ones. A unit of size N
		/// (MONSTER_TILE_SIZE N) covers the N x N square of tileIdx, the tiles to its right and the
		/// rows before it, as the client's BossController puts a boss on its tile, the one above it
		/// (links TOP), that one's right and its right; the other tiles of that square are its sub tiles.
		/// </summary>
		private void PlaceUnit(int tileIdx, HeroCore.HeroCoreData heroData)
		{
			HeroInfo heroInfo = heroData._heroInfo;
			List<int> lstOldTiles = GetUnitTiles(heroInfo);
			for (int i = 0; i < lstOldTiles.Count; ++i)
			{
				if (IsTileIndex(lstOldTiles[i]) && _tileUnit[lstOldTiles[i]] == heroInfo._uniqueId)
				{
					_tileUnit[lstOldTiles[i]] = -1;
				}
			}

			heroInfo._currentTileIndex = tileIdx;
			heroInfo._lstSubTileIndex.Clear();
			_tileUnit[tileIdx] = heroInfo._uniqueId;

			int size = (int)heroInfo._tile_size_type;
			int x = tileIdx % _width;
			int y = tileIdx / _width;
			for (int dy = 0; dy < size; ++dy)
			{
				for (int dx = 0; dx < size; ++dx)
				{
					if (dx == 0 && dy == 0)
					{
						continue;
					}
					int subTileIdx = GetTileIndex(x + dx, y - dy);
					if (subTileIdx == -1)
					{
						continue;
					}
					heroInfo._lstSubTileIndex.Add(subTileIdx);
					_tileUnit[subTileIdx] = heroInfo._uniqueId;
				}
			}
		}
		#endregion
	}
}
