/*
 * Extends the square-grid navigation map with game data: the tile array indexed by tile index,
 * spawn rotations for each side, and the tile-marker prefab. AttachMarkerAtTiles gives every tile
 * a hidden marker and reports which special attributes the map uses. ConnectBattleCoreDll pushes
 * the same array into the battle core, so both sides share tile indices. Distance and Heuristic
 * read each tile's q and r grid coordinates.
 */
using UnityEngine;
using System.Collections.Generic;
using MapNavKit;
using BattleCoreDll;
using static DllBattleCore;

public class CustomMapNavSquare : MapNavSquare
{
    #region const

    #endregion

    [HideInInspector]
    public MapNavTile[] tiles;          // map tile data
    [HideInInspector]
    public int tilesLayer;

    public GameObject tileNodeFab;      // default tile fab
    public GameObject tileMarkerPrefab;

    public Color tileIndexColor = Color.yellow;

    /// <summary>
    /// Pairs a spawn tile index with the facing rotation given to a unit placed there;
    /// GetTileRotate searches these by tile index.
    /// </summary>
    [System.Serializable]
    public struct DeckNode
    {
        public int spawnTileIndex;
        public float rotate;
    }

    public DeckNode[] playerDeckNode = new DeckNode[1];
    public DeckNode[] enemyDeckNode = new DeckNode[1];
    public DeckNode[] objectSpawnNode = new DeckNode[1];

    public Sprite[] tileSprites = new Sprite[3];

    public MapNavTile GetTile(int _tileIdx)
    {
        // Out-of-range indices and empty slots both return null, so callers must null-check.
        if (_tileIdx < 0 || _tileIdx >= tiles.Length)
            return null;

        if (tiles[_tileIdx] != null)
            return tiles[_tileIdx];

        return null;
    }

    public float GetTileRotate(int _tileIdx, TypeMONSTERTYPE.MONSTER_TYPE _type)
    {
        // OBJECT reads objectSpawnNode, HERO reads playerDeckNode and every other type reads
        // enemyDeckNode; the first matching node wins, and a tile with no node gives 0.
        if (_type == TypeMONSTERTYPE.MONSTER_TYPE.OBJECT)
        {
            for (int i = 0; i < objectSpawnNode.Length; i++)
            {
                if (objectSpawnNode[i].spawnTileIndex == _tileIdx)
                    return objectSpawnNode[i].rotate;
            }
        }
        else if (_type == TypeMONSTERTYPE.MONSTER_TYPE.HERO)
        {
            for (int i = 0; i < playerDeckNode.Length; i++)
            {
                if (playerDeckNode[i].spawnTileIndex == _tileIdx)
                    return playerDeckNode[i].rotate;
            }
        }
        else
        {
            for (int i = 0; i < enemyDeckNode.Length; i++)
            {
                if (enemyDeckNode[i].spawnTileIndex == _tileIdx)
                    return enemyDeckNode[i].rotate;
            }
        }

        return 0f;
    }


    public Queue<PublicCore_AttributeMapTile> AttachMarkerAtTiles()
    {
        GameObject marker = null;
        Queue<PublicCore_AttributeMapTile> attributes = new Queue<PublicCore_AttributeMapTile>();

        // Every tile's trans must already be assigned, because each new marker is parented under
        // it.
        for (int i = 0; i < tiles.Length; i++)
        {
            marker = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(tileMarkerPrefab, SafeInstantiater.InstantiateType.None) as GameObject;
            marker.transform.SetParent(tiles[i].trans);
            // SetParent keeps the world pose, so the prefab's local values are copied afterwards
            // to place the marker relative to the tile.
            marker.transform.localPosition = tileMarkerPrefab.transform.localPosition;
            marker.transform.localRotation = tileMarkerPrefab.transform.localRotation;
            marker.transform.localScale = tileMarkerPrefab.transform.localScale;

            // 금지 타일일 경우 아직 콜라이더 세팅이 안 되었으니 조정해준다.
            if (tiles[i].isValid == false)
            {
                BoxCollider boxCollier = tiles[i].GetComponent<BoxCollider>();
                if (boxCollier)
                    boxCollier.enabled = false;
            }


            // The cached renderer and tweener are what EnableTile and DisableTile drive; the
            // marker starts hidden.
            tiles[i].marker = marker.GetComponentInChildren<MeshRenderer>();
            tiles[i].tween = marker.GetComponentInChildren<UITweener>();
            tiles[i].marker.gameObject.SetActive(false);

            // Each non-NORMAL attribute is collected once, in the order first met; an all-normal
            // map returns an empty queue.
            if((int)tiles[i].tileAttribute != (int)PublicCore_AttributeMapTile.NORMAL)
            {
                if (!attributes.Contains(tiles[i].tileAttribute))
                    attributes.Enqueue(tiles[i].tileAttribute);
            }
        }

        return attributes;
    }

    public new float ExternalHeuristic(int startIdx, int endIdx, int idx)
    {
        return Heuristic(startIdx, endIdx, idx);
    }

    /// <summary>
    /// Grid distance plus a tie-breaker: cross is the 2D cross product of (idx - end) and (start -
    /// end), and it is zero on the start-goal line. For start (0,0) and end (3,3), idx (1,1) gives
    /// 0, while idx (2,0) gives |(-1)(-3) - (-3)(-3)| = 6, which adds 0.006.
    /// </summary>
    protected override float Heuristic(int startIdx, int endIdx, int idx)
    {
        int dx1 = tiles[idx].q - tiles[endIdx].q;
        int dy1 = tiles[idx].r - tiles[endIdx].r;
        int dx2 = tiles[startIdx].q - tiles[endIdx].q;
        int dy2 = tiles[startIdx].r - tiles[endIdx].r;

        int cross = Mathf.Abs(dx1 * dy2 - dx2 * dy1);

        return Distance(idx, endIdx) + cross * 0.001f;
    }

    /// <summary>
    /// With diagonal neighbours this is the larger axis difference, otherwise the sum: from (0,0)
    /// to (2,3) that is 3 or 5.
    /// </summary>
    public override int Distance(int idx1, int idx2)
    {
        if (idx1 == idx2)
            return 0;

        if (diagonalNeighbours)
            return Mathf.Max(Mathf.Abs(tiles[idx1].q - tiles[idx2].q), Mathf.Abs(tiles[idx1].r - tiles[idx2].r));
        else
            return Mathf.Abs(tiles[idx1].q - tiles[idx2].q) + Mathf.Abs(tiles[idx1].r - tiles[idx2].r);
    }

    #region BattleCoreDll

    /// <summary>
    /// Clears the core room, then builds a grid of tiles.Length cells with mapHorizontalSize as the
    /// row width; core tile i gets the height, attribute byte and forced-invalid flag of tiles[i].
    /// </summary>
    public void ConnectBattleCoreDll()
    {
        Core.SetErrorLogWrite(false);
        Core.ClearRoom();

        Core.CreateTile(tiles.Length, mapHorizontalSize);

        for (int i = 0; i < tiles.Length; i++)
        {
            MapNavTile tile = tiles[i];

            Core.SetTileData(i
                , tile.h
                , (byte)tile.tileAttribute
                , tile.foredInvalid);
        }
    }

    private void ErrorLogCallBack(char[] Obj)
    {
        Debug.LogError(new string(Obj));
    }

    #endregion
}
