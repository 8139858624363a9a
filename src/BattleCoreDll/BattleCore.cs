/*
 * Runs one battle through a facade: each public method forwards its arguments to MapCore, HeroCore
 * or RuleCore. The call is wrapped in a try block; on an exception the room's ErrorLog records it,
 * and non-void methods return a fixed fallback of 0, -1, false, 0.0f, or true for IsDead.
 * ClearRoom destroys the three cores and links each to the other two and to the shared ErrorLog.
 * Several results are not returned by the call that takes the inputs but by later getters with
 * fewer or no arguments. Those getters read state kept inside the cores, so the order of calls
 * matters. Settings passed to the static setters and the native callback are shared by every
 * instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace BattleCoreDll
{
    /// <summary>
    /// Each instance owns its own cores through one RoomData. The ErrorLog flag, the PublicCore
    /// tuning values and _errorFunc are static, so changing them through one instance changes them
    /// for all.
    /// </summary>
    public class BattleCore
    {
        #region private
        /// <summary>
        /// Groups the three cores of a battle with the ErrorLog they share. The field initializers
        /// only create the objects; the links between them are assigned by ClearRoom.
        /// </summary>
        private class RoomData
        {
            public MapCore _mapCore = new MapCore();
            public HeroCore _heroCore = new HeroCore();
            public RuleCore _ruleCore = new RuleCore();
            /// <summary>
            /// ClearRoom never destroys or replaces this log, so one ErrorLog object serves the
            /// room across every reset.
            /// </summary>
            public ErrorLog _errorLog = new ErrorLog();
        };
        private int kAddRoomBuffer = 1000;
        /// <summary>
        /// _arrayRoom holds a single RoomData created with the instance, and every public method
        /// below acts on it, so one BattleCore runs one battle at a time.
        /// </summary>
        private RoomData _arrayRoom = new RoomData();
        #endregion

        #region Public
        /// <summary>
        /// Comparer for bool keys that places true ahead of false, the reverse of the default
        /// ordering.
        /// </summary>
        public class ReverseComparer : IComparer<bool>
        {
            public int Compare(bool x, bool y)
            {
                // Swapping the operands flips the sign. Compare(true, false) evaluates
                // false.CompareTo(true), which is negative, so true sorts first. Equal inputs
                // still give 0.
                return y.CompareTo(x);
            }
        }

        //C++에서 c#으로 코드를 넘겨줄 때 사용
        //이번에는 로그 넘겨주는 콜백
        public delegate void ErrorLogCallBack(char[] Obj);
        /// <summary>
        /// Static, so the callback installed through any instance is the one every instance sees.
        /// It stays null until SetErrorLogCallBack runs.
        /// </summary>
        public static ErrorLogCallBack _errorFunc = null;
         
        #endregion
        public BattleCore() {
        }

        public void SetErrorLogCallBack(IntPtr CFunc)
        {
            // Turns the native function pointer into a managed ErrorLogCallBack. This method has
            // no try/catch, so an exception from Marshal.GetDelegateForFunctionPointer goes to the
            // caller instead of the ErrorLog, for example the one thrown for a zero pointer.
            _errorFunc = (ErrorLogCallBack)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(CFunc, typeof(ErrorLogCallBack)); 
        }
        public void SetErrorLogWrite(bool flag)
        {
            // _isErrorLog is static on ErrorLog, so this switch applies to every instance's log at
            // once, not only to this room's.
            ErrorLog._isErrorLog = flag;
        }
        /// <summary>
        /// Copies tuning values into PublicCore statics shared by all instances. The two height
        /// values are stored unchanged as ints, and the remaining six arrive as whole percentages
        /// and are stored as float fractions.
        /// </summary>
        public void SetGlobalValue(int minMovePassHeight, int baseHeightValue, int classBonusRate, int heightDamageRate, int attributeStrength, int attributeWeakness, int attributeStrengthCritical, int attributeWeaknessCritical)
        {
            PublicCore.kMinMovePassHeight = minMovePassHeight;
            PublicCore.kBaseHeightValue = baseHeightValue;
            // Plain rates are divided by 100: a classBonusRate of 150 is stored as 1.5, and a
            // heightDamageRate of 20 as 0.2.
            PublicCore.kClassBonusRate = classBonusRate * 0.01f;
            PublicCore.kHeightDamageRate = heightDamageRate * 0.01f;
            // Attribute values are offsets from 100 percent before scaling: 120 is stored as 0.2,
            // 80 as -0.2, and 100 as 0. The same rule applies to the three lines that follow.
            PublicCore.kAttributeStrength = (attributeStrength - 100) * 0.01f;
            PublicCore.kAttributeWeakness = (attributeWeakness - 100) * 0.01f;
            PublicCore.kAttributeStrengthCritical = (attributeStrengthCritical - 100) * 0.01f;
            PublicCore.kAttributeWeaknessCritical = (attributeWeaknessCritical - 100) * 0.01f;
        }

        /// <summary>
        /// Resets the room and links its parts. All three cores are destroyed first, then each gets
        /// references to the other two and to the shared ErrorLog. This is the only place in this
        /// class that assigns those links, so a new BattleCore gets them from this class only after
        /// its first ClearRoom.
        /// </summary>
        public void ClearRoom()
        {
            //강제 관계 설정
            _arrayRoom._mapCore.Destroy();
            _arrayRoom._heroCore.Destroy();
            _arrayRoom._ruleCore.Destroy();

            // Linking starts only after all three Destroy calls, so none of the Destroy calls can
            // undo a link made in this method.
            _arrayRoom._mapCore._currentHero = _arrayRoom._heroCore;
            _arrayRoom._mapCore._currentRule = _arrayRoom._ruleCore;
            // All three cores get the same ErrorLog that the catch blocks of this class write to.
            _arrayRoom._mapCore._errorLog = _arrayRoom._errorLog;
            _arrayRoom._heroCore._currentMap = _arrayRoom._mapCore;
            _arrayRoom._heroCore._currentRule = _arrayRoom._ruleCore;
            _arrayRoom._heroCore._errorLog = _arrayRoom._errorLog;
            _arrayRoom._ruleCore._currentHero = _arrayRoom._heroCore;
            _arrayRoom._ruleCore._currentMap = _arrayRoom._mapCore;
            _arrayRoom._ruleCore._errorLog = _arrayRoom._errorLog;
        }
        /// <summary>
        /// The three AddHeroSkillLink methods take identical parameters. Each passes them unchanged
        /// and differs only in which HeroCore method it calls.
        /// </summary>
        public void AddHeroSkillLinkAttack(int uniqueId, int skillId, int skillFxId, byte tile_area_type, byte tile_area_standard_type, int tile_distance)
        {
            try
            {
                _arrayRoom._heroCore.AddHeroSkillLinkAttack(uniqueId, skillId, skillFxId, tile_area_type, tile_area_standard_type, tile_distance);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void AddHeroSkillLinkBuff(int uniqueId, int skillId, int skillFxId, byte tile_area_type, byte tile_area_standard_type, int tile_distance)
        {
            try
            {
                _arrayRoom._heroCore.AddHeroSkillLinkBuff(uniqueId, skillId, skillFxId, tile_area_type, tile_area_standard_type, tile_distance);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void AddHeroSkillLinkCC(int uniqueId, int skillId, int skillFxId, byte tile_area_type, byte tile_area_standard_type, int tile_distance)
        {
            try
            {
                _arrayRoom._heroCore.AddHeroSkillLinkCC(uniqueId, skillId, skillFxId, tile_area_type, tile_area_standard_type, tile_distance);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        /// <summary>
        /// 0 is both a possible stat value and the fallback after an exception, so a logged failure
        /// looks like a stat of 0.
        /// </summary>
        public int GetStatValue(int uniqueId, byte statId)
        {
            try
            {
                return _arrayRoom._heroCore.GetStatValue(uniqueId, statId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        /// <summary>
        /// Returns false after an exception. statusData is passed by ref, and nothing here resets
        /// it, so it holds whatever HeroCore left in it before throwing.
        /// </summary>
        public bool GetAllStatus(int uniqueId, ref int[] statusData)
        {
            try
            {
                return _arrayRoom._heroCore.GetAllStatus(uniqueId, ref statusData);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return false;
        }
        /// <summary>
        /// Float counterpart of GetStatValue, falling back to 0.0f.
        /// </summary>
        public float GetStatFloatValue(int uniqueId, byte statId)
        {
            try
            {
                return _arrayRoom._heroCore.GetStatFloatValue(uniqueId, statId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0.0f;
        }
        /// <summary>
        /// Falls back to -1, while the index-based GetSkillCoolTurn below falls back to 0.
        /// </summary>
        public int GetSkillMaxCoolTurn(int uniqueId, int skillsequenceId)
        {
            try
            {
                return _arrayRoom._heroCore.GetSkillMaxCoolTurn(uniqueId, skillsequenceId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        /// <summary>
        /// uniqueId is a byte here although other methods take an int, so only ids from 0 to 255
        /// can be passed. A failure returns 0.0f, the same value as a zero-cost step.
        /// </summary>
        public float CostMoveTile(int cmpCurrentTileIdx, int cmpNextTileIdx, byte uniqueId, float jumpHeight)
        {
            try
            {
                return _arrayRoom._mapCore.CostMoveTile(cmpCurrentTileIdx, cmpNextTileIdx, uniqueId, jumpHeight);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0.0f;
        }
        /// <summary>
        /// Takes a range in place of a hero and jump height, and falls back to 0.0f like
        /// CostMoveTile.
        /// </summary>
        public float CostTeleportTile(int cmpCurrentTileIdx, int cmpNextTileIdx, int range)
        {
            try
            {
                return _arrayRoom._mapCore.CostTeleportTile(cmpCurrentTileIdx, cmpNextTileIdx, range);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0.0f;
        }

        /// <summary>
        /// The three lists belong to the caller and are passed by ref to HeroCore. This wrapper
        /// neither clears them first nor removes entries added before an exception.
        /// </summary>
        public void GetTargetAttackAreaTileIdxs(int uniqueId, int skillId, int targetUniqueId, ref List<int> lstAttackTiles, ref List<int> lstSkillAreaTiles, ref List<int> lstTargetUniqueIds)
        {
            try
            {
                _arrayRoom._heroCore.GetTargetAttackAreaTileIdxs(uniqueId, skillId, targetUniqueId, ref lstAttackTiles, ref lstSkillAreaTiles, ref lstTargetUniqueIds);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        /// <summary>
        /// Direction-based variant of GetTargetAttackAreaTileIdxs with the same list handling.
        /// </summary>
        public void GetAttackAreaTileIdxs(int uniqueId, int skillId, byte direction, ref List<int> lstAttackTiles, ref List<int> lstSkillAreaTiles, ref List<int> lstTargetUniqueIds)
        {
            try
            {
                _arrayRoom._heroCore.GetAttackAreaTileIdxs(uniqueId, skillId, direction, ref lstAttackTiles, ref lstSkillAreaTiles, ref lstTargetUniqueIds);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        /// <summary>
        /// Adds touchTileIdx alongside direction, and handles the lists the same way as the two
        /// methods above.
        /// </summary>
        public void GetGroundAttackAreaTileIdxs(int uniqueId, int touchTileIdx, int skillId, byte direction, ref List<int> lstAttackTiles, ref List<int> lstSkillAreaTiles, ref List<int> lstTargetUniqueIds)
        {
            try
            {
                _arrayRoom._heroCore.GetGroundAttackAreaTileIdxs(uniqueId, touchTileIdx, skillId, direction, ref lstAttackTiles, ref lstSkillAreaTiles, ref lstTargetUniqueIds);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        /// <summary>
        /// Fills a move-tile list and an attack-tile list by ref, with no reset on failure.
        /// </summary>
        public void GetMoveAttackTileIdxs(int uniqueId, int skillId, ref List<int> lstMoveTiles, ref List<int> lstAttackTiles)
        {
            try
            {
                _arrayRoom._heroCore.GetMoveAttackTileIdxs(uniqueId, skillId, ref lstMoveTiles, ref lstAttackTiles);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        /// <summary>
        /// This overload passes only the hero and skill, and the next one also passes a tileIdx.
        /// Both return -1 after an exception.
        /// </summary>
        public int SearchTarget(int uniqueId, int skillId)
        {
            try
            {
                return _arrayRoom._heroCore.SearchTarget(uniqueId, skillId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;

            }
        public int SearchTarget(int uniqueId, int tileIdx, int skillId)
        {
            try
            {
                return _arrayRoom._heroCore.SearchTarget(uniqueId, tileIdx, skillId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        /// <summary>
        /// lstTilePath is filled by ref. After an exception it keeps whatever HeroCore wrote before
        /// throwing.
        /// </summary>
        public void GetMovePathA(int uniqueId, int endTileIdx, ref List<int> lstTilePath)
        {
            try
            {
                _arrayRoom._heroCore.GetMovePathA(uniqueId, endTileIdx, ref lstTilePath);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        /// <summary>
        /// -1 is returned after an exception.
        /// </summary>
        public int GetSkillMoveTileToTarget(int uniqueId, int targetId, int skillId)
        {
            try
            {
                return _arrayRoom._heroCore.GetSkillMoveTileToTarget(uniqueId, targetId, skillId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        /// <summary>
        /// Returns an int rather than a bool, with -1 as the fallback after an exception.
        /// </summary>
        public int IsAttackClient(int uniqueId, int targetId, int skillId)
        {
            try
            {
                return _arrayRoom._heroCore.IsAttackClient(uniqueId, targetId, skillId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        /// <summary>
        /// Distance query answered by MapCore alone, returning -1 after an exception.
        /// </summary>
        public int GetTileDistance(int currentTileIdx, int nextTileIdx)
        {
            try
            {
                return _arrayRoom._mapCore.GetTileDistance(currentTileIdx, nextTileIdx);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        /// <summary>
        /// slotIndex is an int here, while the skill getters further down take a byte index.
        /// </summary>
        public int GetSlotSkillId(int uniqueId, int slotIndex)
        {
            try
            {
                return _arrayRoom._heroCore.GetSlotSkillId(uniqueId, slotIndex);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        public void GetHeroSubTileIdx(int uniqueId, out int[] tileIdxs)
        {
            // An out parameter must be assigned on every path, including the catch, so it starts
            // as null. The caller gets null if HeroCore threw before assigning it.
            tileIdxs = null;
            try
            {
                _arrayRoom._heroCore.GetHeroSubTileIdx(uniqueId, out tileIdxs);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void SetHeroHp(int uniqueId, int hp)
        {
            try
            {
                // hp is passed to HeroCore unchanged.
                _arrayRoom._heroCore.SetHeroHp(uniqueId, hp);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public int GetSwapPositionTarget(int uniqueId)
        {
            try
            {
                // -1 is returned after an exception.
                return _arrayRoom._heroCore.GetSwapPositionTarget(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }

        public void DirectTileOnUnitClient(int tileIdx, int uniqueId)
        {
            try
            {
                // One of three placement calls on MapCore, described at TileOnUnit.
                _arrayRoom._mapCore.DirectTileOnUnitClient(tileIdx, uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }

        public void SetSkillCoolSet(int uniqueId, int skillId, int currentCoolTurn, int activeCount, int castTurn)
        {
            try
            {
                // Identifies the skill by skillId, not by the byte index used by GetSkillCoolTurn
                // and the other index getters.
                _arrayRoom._heroCore.SetSkillCoolSet(uniqueId, skillId, currentCoolTurn, activeCount, castTurn);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public int GetDamageHeightCheck(int attackerUniqueId, int targetUniqueId)
        {
            try
            {
                // The height and attribute checks both return 0 after an exception.
                return _arrayRoom._heroCore.GetDamageHeightCheck(attackerUniqueId, targetUniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetHeroAttribute(int uniqueId)
        {
            try
            {
                // 0 is also the fallback, so a failed lookup reads the same as an attribute of 0.
                return _arrayRoom._heroCore.GetHeroAttribute(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetDamageAttributeCheck(int attackerUniqueId, int targetUniqueId)
        {
            try
            {
                return _arrayRoom._heroCore.GetDamageAttributeCheck(attackerUniqueId, targetUniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }

        public void ProcessDie(int uniqueId)
        {
            try
            {
                // Passes only the hero id and returns nothing, so a failure shows up only in the
                // ErrorLog.
                _arrayRoom._heroCore.ProcessDie(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }

        public bool StartDamageProcess(int attackerId, int skillsequenceId, int tileIdx)
        {
            try
            {
                // Adds two fixed false arguments that this facade never exposes. The damage
                // getters below take at most a target and an index, so what they report depends on
                // state HeroCore holds from a call like this one.
                return _arrayRoom._heroCore.StartDamageProcess(attackerId, skillsequenceId, tileIdx, false, false);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return false;
        }
        public bool GetOwnerHit()
        {
            try
            {
                // No arguments, so the result comes entirely from state inside HeroCore.
                return _arrayRoom._heroCore.GetOwnerHit();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return false;
        }
      
        public int GetDamageTargetCount()
        {
            try
            {
                // Count of the damage targets that GetDamageTargetUniqueID indexes into, with 0 on
                // failure.
                return _arrayRoom._heroCore.GetDamageTargetCount();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetDamageTargetUniqueID(int index)
        {
            try
            {
                // Falls back to 0, not the -1 used by GetHeroID, so a failed lookup reads as id 0.
                return _arrayRoom._heroCore.GetDamageTargetUniqueID(index);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetTargetDamageCount(int uniqueId)
        {
            try
            {
                // Number of damage entries for one target, the range for FixedTargetDamage's
                // damageIndex.
                return _arrayRoom._heroCore.GetTargetDamageCount(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public void FixedTargetDamage(int uniqueId, int damageIndex)
        {
            try
            {
                // The only call here that takes both a target and a damage index.
                // GetTargetDamageValue and GetTargetDamageTypeValue take no arguments, so they
                // report from state inside HeroCore.
                _arrayRoom._heroCore.FixedTargetDamage(uniqueId, damageIndex);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public float GetTargetDamageValue()
        {
            try
            {
                // Parameterless getter that returns 0.0f on failure.
                return _arrayRoom._heroCore.GetTargetDamageValue();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0.0f;
        }
        public byte GetTargetDamageTypeValue()
        {
            try
            {
                // Byte getter that returns 0 on failure.
                return _arrayRoom._heroCore.GetTargetDamageTypeValue();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public void AddHero(int uniqueId, int heroId, byte object_type, byte team_index, byte hero_class, byte move_type, byte attack_type, byte tile_size_type, byte attribute_type)
        {
            try
            {
                // Whatever HeroCore throws for these inputs is logged, and the caller receives no
                // signal because the method is void.
                _arrayRoom._heroCore.AddHero(uniqueId, heroId, object_type, team_index, hero_class, move_type, attack_type, tile_size_type, attribute_type);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void SetHeroTotalState(int uniqueId, byte statIndex, float value)
        {
            try
            {
                // statIndex is a byte and value a float, so this writes one stat slot per call.
                _arrayRoom._heroCore.SetHeroTotalState(uniqueId, statIndex, value);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public int GetHeroTileIdx(int uniqueId)
        {
            try
            {
                // -1 is returned after an exception.
                return _arrayRoom._heroCore.GetHeroTileIdx(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        public void AddHeroSkill(int uniqueId, int skillsequenceId, byte skillRangeType, byte skillRange, byte pickType, byte groupType, byte castTurn, byte coolTurn, byte useCount, int height_up, int height_down)
        {
            try
            {
                // HeroCore receives height_down before height_up, the reverse of this method's
                // parameter order. Keep the two in line if either signature changes.
                _arrayRoom._heroCore.AddHeroSkill(uniqueId, skillsequenceId, skillRangeType, skillRange, pickType, groupType, castTurn, coolTurn, useCount, height_down, height_up);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void ActiveHide(int uniqueId)
        {
            try
            {
                // ActiveHide and DeactiveHide take only the hero id and return nothing. IsHide is
                // the matching query.
                _arrayRoom._heroCore.ActiveHide(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void DeactiveHide(int uniqueId)
        {
            try
            {
                _arrayRoom._heroCore.DeactiveHide(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public bool IsHide(int uniqueId)
        {
            try
            {
                // Returns false after an exception.
                return _arrayRoom._heroCore.IsHide(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return false;
        }
        public bool IsDead(int uniqueId)
        {
            try
            {
                // Returns true after an exception. It is the only bool query in this class whose
                // fallback is true, so a failed lookup reports the hero as dead.
                return _arrayRoom._heroCore.IsDead(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return true;
        }
        public void DestroyHeroCore(int room)
        {
            try
            {
                // Destroys only HeroCore. Unlike ClearRoom, it does not reassign any links
                // afterwards.
                _arrayRoom._heroCore.Destroy();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void StartBattle(int room)
        {
            try
            {
                // Acts on the single room held in _arrayRoom.
                _arrayRoom._heroCore.StartBattle();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void EndTurn(int room)
        {
            try
            {
                // Forwards to HeroCore's EndTurn. The per-hero StartTurn is further down.
                _arrayRoom._heroCore.EndTurn();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public int GetDestroyChestCount(int team)
        {
            try
            {
                // 0 is returned after an exception.
                return _arrayRoom._heroCore.GetDestroyChestCount(team);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetHeroID(int uniqueId)
        {
            try
            {
                // Both hero id getters return -1 after an exception.
                return _arrayRoom._heroCore.GetHeroID(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        public int GetTeamHeroID(int uniqueId, byte team)
        {
            try
            {
                return _arrayRoom._heroCore.GetTeamHeroID(uniqueId, team);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        public void SetAIController(int uniqueId)
        {
            try
            {
                // Set, clear and query of the AI controller all key on uniqueId alone.
                _arrayRoom._heroCore.SetAIController(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void ClearAIController(int uniqueId)
        {
            try
            {
                _arrayRoom._heroCore.ClearAIController(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public bool IsAIController(int uniqueId)
        {
            try
            {
                // Returns false after an exception.
                return _arrayRoom._heroCore.IsAIController(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return false;
        }
        public void UpdateAI(int uniqueId)
        {
            try
            {
                 // The AI getters that follow take only uniqueId and an index, so any per-hero
                 // result they return comes from state HeroCore keeps after this call.
                 _arrayRoom._heroCore.UpdateAI(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void SetAllAITarget(int targetId)
        {
            try
            {
                // Passes one targetId with no hero id.
                _arrayRoom._heroCore.SetAllAITarget(targetId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public bool GetUpdateAIMove(int uniqueId)
        {
            try
            {
                // Returns false after an exception.
                return  _arrayRoom._heroCore.GetUpdateAIMove(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return false;
        }
        public int GetUpdateAIAttackSkillId(int uniqueId)
        {
            try
            {
                // -1 is returned after an exception.
                return _arrayRoom._heroCore.GetUpdateAIAttackSkillId(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        public int GetAIMovePathCount(int uniqueId)
        {
            try
            {
                // Count and index pair: a failed count returns 0 and a failed index lookup returns
                // -1.
                return _arrayRoom._heroCore.GetAIMovePathCount(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetAIMovePathIndex(int uniqueId, int index)
        {
            try
            {
                return _arrayRoom._heroCore.GetAIMovePathIndex(uniqueId, index);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        public void SetStageID(uint id)
        {
            try
            {
                // The stage id is a uint, and GetStageID returns 0 after an exception.
                _arrayRoom._mapCore.SetStageID(id);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }        
        }
        public uint GetStageID(int room)
        {
            try
            {
                return _arrayRoom._mapCore.GetStageID();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }

        public void CreateTile(int tileCount, int width)
        {
            try
            {
                // Builds the tiles on MapCore from a total count and a width. SetTileData,
                // TileOnUnit and the position getters all take indexes into these tiles.
                _arrayRoom._mapCore.CreateTile(tileCount, width);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void SetTileData(int tileIdx, int height, byte attributeTile, bool forceInvalid)
        {
            try
            {
                // forceInvalid is passed through as given, alongside the height and the attribute
                // byte.
                _arrayRoom._mapCore.SetTileData(tileIdx, height, attributeTile, forceInvalid);
             }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void TileOnUnit(int tileIdx, int uniqueId, bool isMoveDistanceCheck)
        {
            try
            {
                // TileOnUnit takes a flag for a move distance check, while DirectTileOnUnit and
                // DirectTileOnUnitClient take only the tile and the hero.
                _arrayRoom._mapCore.TileOnUnit(tileIdx, uniqueId, isMoveDistanceCheck);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public void DirectTileOnUnit(int tileIdx, int uniqueId) 
        {
            try
            {
                _arrayRoom._mapCore.DirectTileOnUnit(tileIdx, uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }

        public void UndoTileOnUnit(int uniqueId)
        {
            try
            {
                // Takes only the hero id, with no tile.
                _arrayRoom._mapCore.UndoTileOnUnit(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }

        public void CreateTileMovePath(int uniqueId, int endTileIdx)
        {
            try
            {
                // The path getters below take no hero or end tile. This is the only method here
                // that takes an end tile for MapCore, so their results depend on MapCore's stored
                // state.
                _arrayRoom._mapCore.CreateTileMovePath(uniqueId, endTileIdx);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public int GetTileMovePathCount(int room)
        {
            try
            {
                // 0 is returned after an exception.
                return _arrayRoom._mapCore.GetTileMovePathCount();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetTileMovePathIndex(int index)
        {
            try
            {
                // -1 is returned after an exception.
                return _arrayRoom._mapCore.GetTileMovePathIndex(index);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        public int GetMapNodeLength(int room)
        {
            try
            {
                // 0 is returned after an exception.
                return _arrayRoom._mapCore.GetMapNodeLength();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetTilePosX(int tileIdx)
        {
            try
            {
                // Both position getters return 0 on failure, so a logged exception cannot be told
                // apart from a coordinate of 0.
                return _arrayRoom._mapCore.GetTilePosX(tileIdx);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetTilePosY(int tileIdx)
        {
            try
            {
                return _arrayRoom._mapCore.GetTilePosY(tileIdx);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }

        public void SetGameMaxTurn(byte maxTurn)
        {
            try
            {
                // maxTurn is a byte, so at most 255 turns can be set.
                _arrayRoom._ruleCore.SetGameMaxTurn(maxTurn);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public byte GetGameCurrentTurn(int room)
        {
            try
            {
                // Reads the turn from RuleCore, with 0 as the fallback.
                return _arrayRoom._ruleCore.GetCurrentGameTurn();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int VictoryTeam(int room)
        {
            try
            {
                // Both victory queries return -1 after an exception.
                return _arrayRoom._ruleCore.VictoryTeam();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }
        public int VictoryAchievement(int room)
        {
            try
            {
                return _arrayRoom._ruleCore.VictoryAchievement();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return -1;
        }

        public bool StartTurn(int uniqueId)
        {
            try
            {
                // Per-hero start of a turn. Returns false after an exception.
                return _arrayRoom._heroCore.StartTurn(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return false;
        }

        public float GetCurrentHp(int uniqueId)
        {
            try
            {
                // Hp and action gauge are floats and both return 0.0f on failure.
                return _arrayRoom._heroCore.GetCurrentHp(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0.0f;
        }
        public float GetActionGuage(int uniqueId)
        {
            try
            {
                return _arrayRoom._heroCore.GetActionGuage(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0.0f;
        }
        public int GetSkillCount(int uniqueId)
        {
            try
            {
                // 0 is returned after an exception.
                return _arrayRoom._heroCore.GetSkillCount(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetSkillId(int uniqueId, byte index)
        {
            try
            {
                // The index-based skill getters take a byte index and each returns 0 after an
                // exception.
                return _arrayRoom._heroCore.GetSkillId(uniqueId, index);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetSkillCoolTurn(int uniqueId, byte index)
        {
            try
            {
                return _arrayRoom._heroCore.GetSkillCoolTurn(uniqueId, index);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetSkillActiveCount(int uniqueId, byte index)
        {
            try
            {
                return _arrayRoom._heroCore.GetSkillActiveCount(uniqueId, index);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetSkillCastTurn(int uniqueId, byte index)
        {
            try
            {
                return _arrayRoom._heroCore.GetSkillCastTurn(uniqueId, index);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }

        public int GetTurnTableCount()
        {
            try
            {
                // Count and index pair over the turn table, both returning 0 after an exception.
                return _arrayRoom._heroCore.GetTurnTableCount();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetTurnTableHeroUniqueId(int index)
        {
            try
            {
                return _arrayRoom._heroCore.GetTurnTableHeroUniqueId(index);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetTurnTableEffectCount(int uniqueId)
        {
            try
            {
                // Count of effects for one hero, the range for FixedTurnTableEffectSkill's index.
                return _arrayRoom._heroCore.GetTurnTableEffectCount(uniqueId);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public void FixedTurnTableEffectSkill(int uniqueId, int index)
        {
            try
            {
                // The effect getters after this take no hero or index, so what they return depends
                // on state inside HeroCore rather than on arguments passed here.
                _arrayRoom._heroCore.FixedTurnTableEffectSkill(uniqueId, index);
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
        }
        public int GetTurnTableEffectSkillId()
        {
            try
            {
                return _arrayRoom._heroCore.GetTurnTableEffectSkillId();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetTurnTableEffectSkillFxId()
        {
            try
            {
                return _arrayRoom._heroCore.GetTurnTableEffectSkillFxId();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public float GetTurnTableEffectSkillFxValue01()
        {
            try
            {
                // The two float effect values return 0.0f on failure.
                return _arrayRoom._heroCore.GetTurnTableEffectSkillFxValue01();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0.0f;
        }
        public float GetTurnTableEffectSkillFxValue02()
        {
            try
            {
                return _arrayRoom._heroCore.GetTurnTableEffectSkillFxValue02();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0.0f;
        }
        public int GetTurnTableEffectSkillFxStack()
        {
            try
            {
                // The integer effect getters return 0 on failure, the same as a stack of 0.
                return _arrayRoom._heroCore.GetTurnTableEffectSkillFxStack();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
        public int GetTurnTableEffectSkillFxRemainTurn()
        {
            try
            {
                // Last of the parameterless effect getters, returning 0 after an exception.
                return _arrayRoom._heroCore.GetTurnTableEffectSkillFxRemainTurn();
            }
            catch (Exception ex)
            {
                _arrayRoom._errorLog.ExceptionLog(ex);
            }
            return 0;
        }
    }
}
