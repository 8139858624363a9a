using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 유닛이 맵 위를 이동하기 위한 스크립트
/// The unit walks the tiles of its follow path one by one, as far as its move range allows, and
/// takes the last one as its tile. It also keeps the tiles shown as its move range and plays the
/// knockbacks the server reports.
/// </summary>
public class UnitMovement : MonoBehaviour
{
    [HideInInspector] public Queue<MapNavTile> canMoveTile = new Queue<MapNavTile>();          // 이동 가능 타일

    public float moveSpeed = 5.0f;          // world units per second while walking
    public float knockbackTime = 0.2f;      // seconds a knockback slide takes

    protected UnitBase me;

    private List<MapNavTile> followPath = new List<MapNavTile>();
    private int maxMoves = 0;

    // 이동 목적지 타일
    public MapNavTile moveDestTile
    {
        get;
        set;
    }

    // 이동 가능한 타일 수 (MOVE 능력치, 이동 불가 CC 중에는 0)
    public int applyMoveRange
    {
        get;
        set;
    }

    public bool onKnockback
    {
        get;
        set;
    }

    public void Init(UnitBase _me)
    {
        me = _me;
        followPath.Clear();
        maxMoves = 0;
        moveDestTile = null;
        onKnockback = false;
        UpdateUnitMoveStat();
    }

    /// <summary>
    /// The move range comes back to the unit's MOVE status; crowd control may lower it again
    /// afterwards.
    /// </summary>
    public void UpdateUnitMoveStat()
    {
        applyMoveRange = me.GetStatusValue(TypeUNITSTATUS.UNIT_STATUS.MOVE);
    }

    #region Follow path
    /// <summary>
    /// Takes a path of tile indices from the battle core, in walking order; its last tile becomes
    /// the destination.
    /// </summary>
    public void SetFollowPath(List<int> _path)
    {
        ClearFollowPath();
        for (int i = 0; i < _path.Count; ++i)
        {
            AddFollowPathToIndex(_path[i]);
        }
    }

    public void AddFollowPathToIndex(int _tileIdx)
    {
        MapNavTile tile = BattleController.Instance.mapNav.GetTile(_tileIdx);
        if (tile == null)
        {
            return;
        }

        followPath.Add(tile);
        moveDestTile = tile;
    }

    public void ClearFollowPath()
    {
        followPath.Clear();
        maxMoves = 0;
    }

    /// <summary>
    /// The walk stops after as many tiles as the move range allows.
    /// </summary>
    public void SetFollowMaxmoves()
    {
        maxMoves = Mathf.Min(followPath.Count, applyMoveRange);
    }
    #endregion

    #region Move
    /// <summary>
    /// Starts the walk; when it ends the unit goes on with its action queue.
    /// </summary>
    public void OnMove()
    {
        StopCoroutine("MoveCoroutine");
        StartCoroutine("MoveCoroutine");
    }

    private IEnumerator MoveCoroutine()
    {
        int moves = Mathf.Min(maxMoves, followPath.Count);
        if (moves > 0)
        {
            me.PlayAnimation(ClientGameDefine.ani_run01, 0.1f);
        }

        for (int i = 0; i < moves; ++i)
        {
            Vector3 target = followPath[i].trans.position;
            LookAtFlat(target);

            while ((me.Trans.position - target).sqrMagnitude > 0.0001f)
            {
                me.Trans.position = Vector3.MoveTowards(me.Trans.position, target, moveSpeed * Time.deltaTime);
                yield return null;
            }
            me.Trans.position = target;
        }

        if (moves > 0)
        {
            SetUnitTile(followPath[moves - 1]);
            DllBattleCore.Core.TileOnUnit(me.currentTile.idx, me.battleId, false);
            me.DoIdle(0.1f, ClientGameDefine.ani_battlestand);

            if (BattleController.Instance)
            {
                BattleController.Instance.marker.RaycastMarker();
            }
        }

        followPath.Clear();
        maxMoves = 0;

        me.CheckEndAction();
    }

    /// <summary>
    /// Stops a walk and forgets the path, the destination and the move range tiles; the unit's
    /// position is put back by its caller, and the battle core's is put back here, on the tile the
    /// command started from (BattleController.unitOriginTile; null when the command did not walk).
    /// </summary>
    public void ResetMove()
    {
        StopCoroutine("MoveCoroutine");
        if (BattleController.Instance && BattleController.Instance.unitOriginTile)
        {
            DllBattleCore.Core.DirectTileOnUnit(BattleController.Instance.unitOriginTile.idx, me.battleId);
        }
        ClearFollowPath();
        moveDestTile = null;
        ClearMoveRangeTiles();
    }
    #endregion

    #region Knockback
    /// <summary>
    /// The server pushed the unit to _endTile: it slides there facing the attacker. Without a tile
    /// the unit stays where it is.
    /// </summary>
    public void OnNetKnockback(Vector3 _attackerPos, MapNavTile _endTile)
    {
        if (_endTile == null || _endTile == me.currentTile)
        {
            onKnockback = false;
            return;
        }

        StartCoroutine(KnockbackCoroutine(_attackerPos, _endTile));
    }

    private IEnumerator KnockbackCoroutine(Vector3 _attackerPos, MapNavTile _endTile)
    {
        LookAtFlat(_attackerPos);

        Vector3 start = me.Trans.position;
        Vector3 target = _endTile.trans.position;
        float time = 0f;
        while (time < knockbackTime)
        {
            time += Time.deltaTime;
            me.Trans.position = Vector3.Lerp(start, target, Mathf.Clamp01(time / knockbackTime));
            yield return null;
        }
        me.Trans.position = target;

        SetUnitTile(_endTile);
        onKnockback = false;
    }
    #endregion

    #region Move range tiles
    /// <summary>
    /// 표시된 이동 범위 타일 숨김 : Coroutine
    /// </summary>
    public IEnumerator HideMoveRangeCoroutine()
    {
        Queue<MapNavTile>.Enumerator _iter = canMoveTile.GetEnumerator();
        while (_iter.MoveNext())
        {
            if (_iter.Current.tween)
            {
                _iter.Current.tween.PlayReverse();
            }
        }

        // The reverse tweens play before the tiles are turned off.
        yield return new WaitForSeconds(0.1f);

        ClearMoveRangeTiles();
    }

    public void ClearMoveRangeTiles()
    {
        int _moveRangeCount = canMoveTile.Count;
        for (int i = 0; i < _moveRangeCount; ++i)
        {
            canMoveTile.Dequeue().DisableTile();
        }
    }
    #endregion

    /// <summary>
    /// The unit leaves its tile for _tile: both tiles learn who stands on them.
    /// </summary>
    private void SetUnitTile(MapNavTile _tile)
    {
        if (me.currentTile && me.currentTile.tileOnUnit == me)
        {
            me.currentTile.tileOnUnit = null;
        }

        me.currentTile = _tile;
        _tile.tileOnUnit = me;

        if (me.model)
        {
            me.model.RaycastShadow();
        }
    }

    private void LookAtFlat(Vector3 _target)
    {
        Vector3 dir = _target - me.Trans.position;
        dir.y = 0f;
        if (dir.sqrMagnitude > 0.0001f)
        {
            me.Trans.forward = dir.normalized;
        }
    }
}
