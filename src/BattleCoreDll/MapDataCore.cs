/*
 * Keeps a shared static table whose keys and values run 0 through count−1, so its size reports the
 * map count.
 */
using System.Collections.Generic;

namespace BattleCoreDll
{
	public class MapDataCore
	{
		public MapDataCore()
		{
		}
		
		private static  Dictionary<int,int>_dicMapData = new Dictionary<int,int>();
		
		public static void  CreateMapData(int count)
		{
			for(int i = 0 ; i < count ; i++)
			{
				_dicMapData.Add(i,i);
			}
		}
		
		public static void DestroyMapData()
		{
			_dicMapData.Clear();
		}
		
		public static int GetMapCount()
		{
			return _dicMapData.Count;
		}
	}
}
