/*
 * Holds a shared static ID list, preallocated for ten entries, which GetFxIDList empties.
 */
using UnityEngine;
using System.Collections.Generic;

public class FxManager : ISingleton<FxManager>
{

  public static List<int> fxIDList = new List<int>(10);
  public static void GetFxIDList(int _fxID)
  {
    fxIDList.Clear();
  }
}
