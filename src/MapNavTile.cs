/*
 * Represents one grid tile: its neighbour links, grid coordinates, height, attribute, index in the
 * map's tile array, and the unit standing on it. CheckTiles and RecursiveAddMoveTile flood-fill
 * along the links and share a per-tile remaining-range field to prune revisits. EnableTile and
 * DisableTile show or hide the marker that CustomMapNavSquare attached. Occupancy set before the
 * battle starts is mirrored into the battle core, and the core is also queried for attack flags
 * and a large monster's anchor tile.
 */
using UnityEngine;
using System.Collections.Generic;
using MapNavKit;
using static DllBattleCore;

public class MapNavTile : MonoBehaviour
{
    #region const

    #endregion

    /// <summary>
    /// Neighbours indexed by Direction values, with null meaning no neighbour that way;
    /// GetDirectionTile and both flood fills walk only these links.
    /// </summary>
    public MapNavTile[] links = new MapNavTile[4];          // linked tiles

    [HideInInspector]
    public Transform trans;                                 // cache transform
    [HideInInspector]
    public MeshRenderer marker;
    [HideInInspector]
    public UITweener tween;
    /// <summary>
    /// Grid coordinates read by CustomMapNavSquare.Distance and Heuristic.
    /// </summary>
    [HideInInspector]
    public int q;
    [HideInInspector]
    public int r;

    /// <summary>
    /// Height sent to the battle core as tile data.
    /// </summary>
    public int h;

    public BattleCoreDll.PublicCore_AttributeMapTile tileAttribute;

    /// <summary>
    /// A value of -1 means the tile was never placed in the map array, and isValid treats that as
    /// invalid; marker shades alternate on its parity.
    /// </summary>
    [HideInInspector]
    public int idx = -1;                                    // tile index in scriptable object array

    [HideInInspector]
    public CustomMapNavSquare map;                          // parent scriptable object reference

    /// <summary>
    /// When true the tile is invalid wherever it sits, and the same flag is sent to the battle
    /// core.
    /// </summary>
    public bool foredInvalid = false;                        // force enabled invalid tile

    private UnitBase _tileOnUnit = null;                      // Tile에 있는 Unit 정보
    [HideInInspector]
    public UnitBase tileOnUnit
    {
        get
        {
            return _tileOnUnit;
        }

        // Before the battle reaches the Start phase, assigning a unit also registers it on this
        // tile in the battle core; from Start on, or when assigning null, only the local field
        // changes.
        set
        {

            if (value != null && BattleController.Phase < BattlePhase.Start)
            {
                DllBattleCore.Core.DirectTileOnUnitClient(idx, value.battleId);
            }

            _tileOnUnit = value;
        }
    }

    /// <summary>
    /// A tile is usable only if it has an index, its transform still has a parent, and it is not
    /// forced invalid; trans must be non-null here.
    /// </summary>
    public bool isValid { get { return (idx > -1 && trans.parent != null && foredInvalid == false); } }

    /// <summary>
    /// Remaining range stored at the last flood-fill visit; a neighbour already collected with at
    /// least that much range left is not visited again.
    /// </summary>
    private int _ShowNeighboursRecursive_Helper = 0;

    /// <summary>
    /// Step check for the flood fills: a result above zero lets the walk enter the next tile, and
    /// zero or below blocks it; a null callback counts as 1.
    /// </summary>
    public delegate float NavCostCallback(MapNavTile cmpCurrentTile, MapNavTile cmpNextTile);

    /// <summary>
    /// Shows this tile's marker for one highlight mode, picking the color and extra target marks by
    /// who stands here: unit itself, a unit of the same ObjectType, one of another ObjectType, or
    /// nobody. A mode that fits none of these cases leaves the marker's visibility unchanged.
    /// </summary>
    public void EnableTile(UnitBase unit, TileColorType _colorType)
    {
        Transform markerTrans = marker.transform;
        TweenScale tweenScale = marker.GetComponent<TweenScale>();

        // Scale target and local position are reset on every call because the large-monster branch
        // below moves and enlarges the marker.
        tweenScale.to = new Vector3(1, 1, 1);
        markerTrans.localPosition = new Vector3(0, 0.07f, 0f);

        //멤버타일
        if (tileOnUnit)
        {
            //내 타일
            if (tileOnUnit == unit)
            {
                // The arrow is shown only when the currently active unit is a player-type object.
                if (BattleController.CurrentActiveUnit.ObjectType == ClientGameDefine.ObjectType.Player)
                {
                    BattleController.Instance.marker.markArrow.gameObject.SetActive(true);
                }

                // In buff mode the arrow is hidden again, and the unit's own tile is marked in the
                // buff color.
                if (_colorType == TileColorType.BuffRangeDirection)
                {
                    //NOTE : 애로우 끔
                    BattleController.Instance.marker.markArrow.gameObject.SetActive(false);
                    BattleController.Instance.attackMarker.ShowDirectionMyTarget(tileOnUnit);

                    marker.gameObject.SetActive(true);
                    tween.PlayForward();
                    marker.material.color = TileColor.buffRangeColor;
                }
            }
            //같은 유닛 타입
            else if (tileOnUnit.ObjectType == unit.ObjectType)
            {
                if (_colorType == TileColorType.MoveRangeTeam)
                {
                    marker.gameObject.SetActive(true);
                    tween.PlayForward();

                    // Even and odd idx values get different shades.
                    if (idx % 2 == 0)
                        marker.material.color = TileColor.moveColor;
                    else
                        marker.material.color = TileColor.moveColorOdd;
                }
                else if (_colorType == TileColorType.AddAttackRangeTeam
                    || _colorType == TileColorType.MoveRangeAll
                    || _colorType == TileColorType.AddAttackRangeAll)
                {
                    marker.gameObject.SetActive(true);
                    tween.PlayForward();

                    if (idx % 2 == 0)
                        marker.material.color = TileColor.attackRangeColor;
                    else
                        marker.material.color = TileColor.attackRangeColorBorder;
                }

                else if (_colorType == TileColorType.BuffRangeDirection)
                {
                    BattleController.Instance.attackMarker.ShowDirectionBuffTarget(tileOnUnit);
                    marker.gameObject.SetActive(true);
                    tween.PlayForward();
                    marker.material.color = TileColor.buffRangeColor;
                }
                //전체 스킬 사용
                else if (_colorType == TileColorType.AllSkillRangeDirection)
                {
                    // Whole-skill mode draws no floor marker; the ally is shown through the
                    // direction mark and the every-target mark.
                    BattleController.Instance.attackMarker.ShowDirectionBuffTarget(tileOnUnit);

                    if (marker.gameObject.activeSelf == true)
                        marker.gameObject.SetActive(false);

                    BattleController.Instance.attackMarker.ShowMarkEveryTarget(tileOnUnit, trans, Vector3.one);
                }
            }
            //다른 유닛 타입
            else if (tileOnUnit.ObjectType != unit.ObjectType)
            {
                if (_colorType == TileColorType.MoveRange
                    || _colorType == TileColorType.AddAttackRangeEnemy
                    || _colorType == TileColorType.MoveRangeAll
                    || _colorType == TileColorType.AddAttackRangeAll)
                {
                    // bE is set for a monster that covers more than one tile; every non-HERO
                    // occupant is cast to MonsterController, so it must be of that type.
                    bool bE = false;

                    //오브젝트일때 확인해봐야 할수 있음
                    if (tileOnUnit.UnitType != TypeMONSTERTYPE.MONSTER_TYPE.HERO)
                    {
                        MonsterController monster = (MonsterController)tileOnUnit;
                        if (monster.monsterTileSize > TypeMONSTERTILE.MONSTER_TILE.ONE)
                            bE = true;
                    }

                    //사이즈가 큰 몬스터.
                    if (bE)
                    {
                        float x;
                        float y;
                        float z;


                        // The core reports the monster's anchor tile. When this tile is a
                        // different part of the body, the marker is placed from the anchor's x and
                        // z and the anchor marker's height, so all covered tiles point to one
                        // spot.
                        int tileIdx = Core.GetHeroTileIdx(tileOnUnit.battleId);

                        if (tileIdx != idx)
                        {
                            MapNavTile centerTile = BattleController.Instance.mapNav.GetTile(tileIdx);
                            Vector3 centerTilePos = centerTile.transform.position;
                            Vector3 centerMarkerPos = centerTile.marker.transform.position;
                            x = centerTilePos.x;
                            y = centerMarkerPos.y;
                            z = centerTilePos.z;
                        }
                        else
                        {
                            Vector3 position = transform.position;
                            Vector3 centerMarkerPos = marker.transform.position;
                            x = position.x;
                            y = centerMarkerPos.y;
                            z = position.z;
                        }

                        MonsterController monster = (MonsterController)tileOnUnit;

                        //이전 타일 갱신이 있을 경우 갱신처리  ( 굳이 바닥 전체 갱신 할 필요는 없다고 판단.. 몬스터 주변만 갱신하는 것으로  끄고켜고)
                        if (!monster.isActiveTile)
                        {
                            // isActiveTile lets only the first covered tile in a pass draw the
                            // enlarged marker; DisableTile clears it for the next pass.
                            monster.isActiveTile = true;
                            marker.gameObject.SetActive(true);                        

                            if (monster != null)
                            {
                                // The marker moves half a tile scale per extra size step in x and
                                // z and scales by the size value. For a size whose int value is 2
                                // and a tile scale of 1, it moves 0.5 on each axis and grows to
                                // (2,2,2), covering a 2 by 2 block.
                                markerTrans.position
                                    = new Vector3(((int)monster.monsterTileSize - 1) * 0.5f * transform.localScale.x + x,
                                    y,
                                    ((int)monster.monsterTileSize - 1) * 0.5f * transform.localScale.z+ z);

                                tweenScale.to = new Vector3((int)monster.monsterTileSize, (int)monster.monsterTileSize, (int)monster.monsterTileSize);
                            }

                            tween.PlayForward();

                            if (idx % 2 == 0)
                                marker.material.color = TileColor.attackRangeColor;
                            else
                                marker.material.color = TileColor.attackRangeColorBorder;
                        }
                    }
                    else
                    {
                        marker.gameObject.SetActive(true);
                        tween.PlayForward();

                        if (idx % 2 == 0)
                            marker.material.color = TileColor.attackRangeColor;
                        else
                            marker.material.color = TileColor.attackRangeColorBorder;
                    }
                }
                //전체 스킬 사용
                else if (_colorType == TileColorType.AttackRangeDirection || _colorType == TileColorType.AllSkillRangeDirection)
                {
                    if (marker.gameObject.activeSelf == true)
                        marker.gameObject.SetActive(false);

                    // The core supplies the attribute and height advantage flags for this
                    // attacker-target pair, and they decide how the direction arrow is drawn.
                    BattleCoreDll.PublicCore_AttributeCheckFlag eAttributeResult = (BattleCoreDll.PublicCore_AttributeCheckFlag)Core.GetDamageAttributeCheck(unit.battleId, tileOnUnit.battleId);
                    BattleCoreDll.PublicCore_HeightCheckFlag eHeightResult = (BattleCoreDll.PublicCore_HeightCheckFlag)Core.GetDamageHeightCheck(unit.battleId, tileOnUnit.battleId);

                    BattleController.Instance.attackMarker.ShowDirectionAttackTarget(tileOnUnit, eAttributeResult, eHeightResult);

                    // A boss is marked at its own transform at 2 by 1 by 2 scale; other units are
                    // marked at this tile at unit scale.
                    if (tileOnUnit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.BOSS)
                    {
                        BattleController.Instance.attackMarker.ShowMarkEveryTarget(tileOnUnit, tileOnUnit.Trans, new Vector3(2, 1, 2));
                    }
                    else
                    {
                        BattleController.Instance.attackMarker.ShowMarkEveryTarget(tileOnUnit, trans, Vector3.one);
                    }
                    
                }
                //마커찾기
                else if (_colorType == TileColorType.TargetMarker)
                {
                    if (marker.gameObject.activeSelf == true)
                        marker.gameObject.SetActive(false);

                    if (tileOnUnit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.BOSS)
                    {
                        BattleController.Instance.attackMarker.ShowMarkEveryTarget(tileOnUnit, tileOnUnit.Trans, new Vector3(2, 1, 2));
                        BattleController.Instance.attackMarker.ShowMarkSelectTarget(tileOnUnit.teamArrayIdx, tileOnUnit.Trans, new Vector3(2, 1, 2));
                    }
                    else
                    {
                        BattleController.Instance.attackMarker.ShowMarkEveryTarget(tileOnUnit, trans, Vector3.one);
                        BattleController.Instance.attackMarker.ShowMarkSelectTarget(tileOnUnit.teamArrayIdx, trans, Vector3.one);
                    }

                    BattleCoreDll.PublicCore_AttributeCheckFlag eAttributeResult = (BattleCoreDll.PublicCore_AttributeCheckFlag)Core.GetDamageAttributeCheck(unit.battleId, tileOnUnit.battleId);
                    BattleCoreDll.PublicCore_HeightCheckFlag eHeightResult = (BattleCoreDll.PublicCore_HeightCheckFlag)Core.GetDamageHeightCheck(unit.battleId, tileOnUnit.battleId);

                    BattleController.Instance.attackMarker.ShowDirectionAttackTarget(tileOnUnit, eAttributeResult, eHeightResult);

                    // The fade runs as a coroutine on this tile, so it stops if this tile's
                    // GameObject is deactivated or destroyed.
                    StartCoroutine(BattleController.Instance.attackMarker.FadeMarkSelectTarget(tileOnUnit.teamArrayIdx));
                }
                else if (_colorType == TileColorType.DestMarker)
                {
                    if (tileOnUnit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.BOSS)
                    {
                        BattleController.Instance.attackMarker.ShowMarkSelectTarget(tileOnUnit.teamArrayIdx, tileOnUnit.Trans, new Vector3(2, 1, 2));
                    }
                    else
                    {
                        BattleController.Instance.attackMarker.ShowMarkSelectTarget(tileOnUnit.teamArrayIdx, trans, Vector3.one);
                    }

                    StartCoroutine(BattleController.Instance.attackMarker.FadeMarkSelectTarget(tileOnUnit.teamArrayIdx));
                }
            }
        }
        else//빈타일
        {
            // On an empty tile the mode alone picks the color, with no ObjectType check.
            if (_colorType == TileColorType.MoveRange
                || _colorType == TileColorType.MoveRangeTeam
                || _colorType == TileColorType.MoveRangeAll)
            {
                marker.gameObject.SetActive(true);
                tween.PlayForward();

                if (idx % 2 == 0)
                    marker.material.color = TileColor.moveColor;
                else
                    marker.material.color = TileColor.moveColorOdd;
            }
            else if (_colorType == TileColorType.AddAttackRangeTeam
                || _colorType == TileColorType.AddAttackRangeEnemy
                || _colorType == TileColorType.AddAttackRangeAll)
            {
                marker.gameObject.SetActive(true);
                tween.PlayForward();

                if (idx % 2 == 0)
                    marker.material.color = TileColor.attackRangeColor;
                else
                    marker.material.color = TileColor.attackRangeColorBorder;
            }
            else if (_colorType == TileColorType.AttackRangeDirection || _colorType == TileColorType.AllSkillRangeDirection)
            {
                // An empty tile in attack or whole-skill range uses the single target color, not
                // the alternating range shades.
                marker.gameObject.SetActive(true);
                tween.PlayForward();
                marker.material.color = TileColor.attackTargetColor;
            }
            else if (_colorType == TileColorType.BuffRangeDirection)
            {
                marker.gameObject.SetActive(true);
                tween.PlayForward();

                if (idx % 2 == 0)
                    marker.material.color = TileColor.buffRangeColor;
                else
                    marker.material.color = TileColor.buffRangeColor;
            }
            //도착지 설정
            else if (_colorType == TileColorType.DestMarker)
            {
                //NOTE : 객체 처리 후 파티클을 시전히 종료 되야 하기 때문에 Mark 시점을 터치할때 가 가장 적절 하다고 판단.

                if (BattleController.Instance.markMovePos.activeSelf)
                {
                    // If the destination marker is already shown, its particles are set to emit 4
                    // per second and it is deactivated, so the SetActive(true) below re-enables it
                    // at this tile.
                    ParticleSystem[] systems = BattleController.Instance.markMovePos.GetComponentsInChildren<ParticleSystem>();
                    for (int i = 0; i < systems.Length; i++)
                    {
                        systems[i].emissionRate = 4;
                    }
                    BattleController.Instance.markMovePos.SetActive(false);
                }

                BattleController.Instance.markMovePos.SetActive(true);
                // The marker takes this tile's position and up direction.
                BattleController.Instance.markMovePos.transform.position = trans.position;
                BattleController.Instance.markMovePos.transform.up = trans.up;
            }
        }

        markerTrans = null;
    }

    /// <summary>
    /// Hides the marker and, for a monster occupant, clears isActiveTile so the next EnableTile
    /// pass can draw its enlarged marker again.
    /// </summary>
    public void DisableTile()
    {
        marker.gameObject.SetActive(false);

        if (tileOnUnit != null && tileOnUnit.UnitType != TypeMONSTERTYPE.MONSTER_TYPE.HERO)
        {
            MonsterController monster = (MonsterController)tileOnUnit;

            //이전 타일 갱신이 있을 경우 갱신처리  ( 굳이 바닥 전체 갱신 할 필요는 없다고 판단.. 몬스터 주변만 갱신하는 것으로  끄고켜고)
            if (monster != null)
            {
                monster.isActiveTile = false;
            }
        }
    }

    /// <summary>
    /// Maps a direction on the XZ plane to a nearby tile. The angle from +x toward +z falls into
    /// one of eight 45-degree sectors: +x gives RIGHT, +z DOWN, -x LEFT and -z TOP, and diagonal
    /// sectors take two link steps. For (1, 0, 1) the angle is 45, so the result is the RIGHT
    /// tile's DOWN link.
    /// </summary>
    public MapNavTile GetDirectionTile(Vector3 _dir)
    {
        //x = 1^.y
        //i = (1, 0)
        //from = (x, y)
        //angle = atan2(x1 * y2 - x2 * y1, x1 * x2 + y1 * y2)
        //angle = atan2(x2 * y1 - y2 * x1, x1 * x2 + y1 * y2)

        //0
        //atan2((z - 0), (x - 1)) = sita(radian)
        //sita * (180.0f / Mathf.PI) = degree;

        float degree = (Mathf.Atan2(_dir.z, _dir.x) * Mathf.Rad2Deg);

        // Atan2 returns -180 to 180, so negative angles get 360 added; each sector then needs only
        // one range test.
        if (degree < 0)
        {
            degree += 360f;
        }

        if (degree >= 337.5 && degree <= 360 || degree >= 0 && degree < 22.5f)
        {
            return links[(int)Direction.RIGHT];
        }
        else if (degree >= 22.5f && degree < 67.5f)
        {
            // A diagonal goes through RIGHT first and tries DOWN only when RIGHT is missing; if
            // RIGHT exists but has no DOWN link, the result is null. The other diagonals follow
            // the same pattern.
            if (links[(int)Direction.RIGHT])
                return links[(int)Direction.RIGHT].links[(int)Direction.DOWN];
            else if (links[(int)Direction.DOWN])
                return links[(int)Direction.DOWN].links[(int)Direction.RIGHT];
        }
        else if (degree >= 67.5f && degree < 112.5f)
        {
            return links[(int)Direction.DOWN];
        }
        else if (degree >= 112.5f && degree < 157.5f)
        {
            if (links[(int)Direction.DOWN])
                return links[(int)Direction.DOWN].links[(int)Direction.LEFT];
            else if (links[(int)Direction.LEFT])
                return links[(int)Direction.LEFT].links[(int)Direction.DOWN];
        }
        else if (degree >= 157.5f && degree < 202.5f)
        {
            return links[(int)Direction.LEFT];
        }
        else if (degree >= 202.5f && degree < 247.5f)
        {
            if (links[(int)Direction.LEFT])
                return links[(int)Direction.LEFT].links[(int)Direction.TOP];
            else if (links[(int)Direction.TOP])
                return links[(int)Direction.TOP].links[(int)Direction.LEFT];
        }
        else if (degree >= 247.5f && degree < 292.5f)
        {
            return links[(int)Direction.TOP];
        }
        else if (degree >= 292.5f && degree < 337.5f)
        {
            if (links[(int)Direction.TOP])
                return links[(int)Direction.TOP].links[(int)Direction.RIGHT];
            else if (links[(int)Direction.RIGHT])
                return links[(int)Direction.RIGHT].links[(int)Direction.TOP];
        }

        // Reached when a diagonal sector has neither first-step link.
        return null;
    }

    /// <summary>
    /// Flood-fills up to range link steps, adding each reached tile to tileQueue once. Each tile is
    /// highlighted through EnableTile unless colorType is NoEnable or unit is an Enemy, and
    /// callcount counts every call. Only the caller's overlap flag can highlight an already queued
    /// start tile again, because recursive calls pass false. Range 0 collects only this tile; range
    /// 2 reaches tiles two steps away.
    /// </summary>
    public void CheckTiles(int range, UnitBase unit, TileColorType colorType,
        ref Queue<MapNavTile> tileQueue, NavCostCallback costCallback, bool overlap, ref int callcount)
    {
        callcount++;
        _ShowNeighboursRecursive_Helper = range;

        if (!tileQueue.Contains(this))
        {
            tileQueue.Enqueue(this);

            if (colorType == TileColorType.NoEnable || unit.ObjectType == ClientGameDefine.ObjectType.Enemy)
            { }
            else
                EnableTile(unit, colorType);
        }
        else if (overlap && colorType != TileColorType.NoEnable && unit.ObjectType != ClientGameDefine.ObjectType.Enemy)
        {
            EnableTile(unit, colorType);
        }

        // One range unit is spent per step whatever the callback returns, so every link costs
        // exactly one.
        range--;
        if (range < 0)
            return;

        MapNavTile nextTile;
        for (int i = 0; i < links.Length; i++)
        {
            nextTile = links[i];
            if (nextTile == null)
                continue;

            // A neighbour already collected with equal or greater remaining range is skipped,
            // since it could reach nothing new; one first reached by a longer path is visited
            // again with the larger budget.
            if (tileQueue.Contains(nextTile) && nextTile._ShowNeighboursRecursive_Helper >= range)
                continue;

            // false if cost to much
            var cost = costCallback == null ? 1 : costCallback(this, nextTile);
            if (cost > 0)
            {
                nextTile.CheckTiles(range, unit, colorType, ref tileQueue, costCallback, false, ref callcount);
            }
        }
    }

    public void CheckAttackTiles(int range, UnitBase activeUnit, NavCostCallback costCallback, ref int callcount)
    {

    }

    /// <summary>
    /// Collects the tiles reachable within range into activeUnit.Movement.canMoveTile. Called with
    /// dirIdx Direction.END, it is the entry point: it spends one range step and recurses into each
    /// existing link with that link's index as dirIdx. It neither adds itself nor asks costCallback
    /// about that first step, so range 1 collects only the direct neighbours.
    /// </summary>
    public void RecursiveAddMoveTile(int range, UnitBase activeUnit, int dirIdx, NavCostCallback costCallback, ref int callcount)
    {
        callcount++;

        if (dirIdx == (int)Direction.END)
        {
            range--;

            for (int i = 0; i < links.Length; i++)
            {
                if (links[i])
                {
                    links[i].RecursiveAddMoveTile(range, activeUnit, i, costCallback, ref callcount);
                }
            }

            return;
        }

        _ShowNeighboursRecursive_Helper = range;

        // A unit without Movement collects nothing; this check comes after the helper range is
        // stored.
        if (activeUnit.Movement == null)
        {
            return;
        }

        if (!activeUnit.Movement.canMoveTile.Contains(this))
            activeUnit.Movement.canMoveTile.Enqueue(this);

        range--;

        if (range < 0)
            return;

        MapNavTile nextTile;
        int beginDir = 0;

        if (dirIdx == (int)Direction.RIGHT || dirIdx == (int)Direction.LEFT)
            beginDir = (int)Direction.TOP;

        // beginDir takes the loop index on each pass, so every direction up to Direction.END is
        // tried whatever dirIdx was.
        for (int iDir = 0; iDir < (int)Direction.END; iDir++)
        {
            beginDir = iDir;
            nextTile = links[beginDir];
            if (nextTile == null)
                continue;
            // Same pruning as CheckTiles: skip a tile already collected with at least this much
            // range left.
            if (activeUnit.Movement.canMoveTile.Contains(nextTile) && nextTile._ShowNeighboursRecursive_Helper >= range)
                continue;

            var cost = costCallback == null ? 1 : costCallback(this, nextTile);
            if (cost > 0)
            {
                nextTile.RecursiveAddMoveTile(range, activeUnit, beginDir, costCallback, ref callcount);
            }

            beginDir += 2;
        }
    }

    /// <summary>
    /// True when a direct, non-null neighbour has the given tile index; only one link step is
    /// checked.
    /// </summary>
    public bool LinkTileContains(int idx)
    {
        for (int i = 0; i < links.Length; i++)
        {
            if (links[i] && links[i].idx == idx)
            {
                return true;
            }
        }

        return false;
    }
}
