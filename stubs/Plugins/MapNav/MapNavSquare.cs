// Stand-in for MapNav (MapNavKit, a grid map navigation kit): MapNavSquare, the square-grid base that
// the game's CustomMapNavSquare builds on. Tiles are numbered row by row, mapHorizontalSize per row;
// Distance counts grid steps between two tile numbers and Heuristic (the path-search estimate) is
// that distance to the end tile. Direction names the four neighbour links of a tile, in the order of
// their angle in the ground plane (atan2 of z over x): RIGHT 0, DOWN 90, LEFT 180, TOP 270 degrees;
// END is their count.
using UnityEngine;

namespace MapNavKit
{
	public enum Direction
	{
		RIGHT = 0,
		DOWN,
		LEFT,
		TOP,
		/// <summary>The number of directions (also "no direction" where a direction index is expected).</summary>
		END
	}

	public class MapNavSquare : MonoBehaviour
	{
		/// <summary>Tiles per row.</summary>
		public int mapHorizontalSize = 1;

		/// <summary>Whether diagonal tiles count as neighbours (one step away).</summary>
		public bool diagonalNeighbours = false;

		/// <summary>Grid steps between two tiles: Chebyshev with diagonal neighbours, Manhattan without.</summary>
		public virtual int Distance(int idx1, int idx2)
		{
			int width = Mathf.Max(1, mapHorizontalSize);
			int dx = Mathf.Abs(idx1 % width - idx2 % width);
			int dy = Mathf.Abs(idx1 / width - idx2 / width);
			return diagonalNeighbours ? Mathf.Max(dx, dy) : dx + dy;
		}

		/// <summary>Estimated cost from tile idx to the end tile of a search from startIdx.</summary>
		protected virtual float Heuristic(int startIdx, int endIdx, int idx)
		{
			return Distance(idx, endIdx);
		}
	}
}
