/// <summary>
/// Battle controller whose initialization just runs the base coroutine; it holds an enumerator over
/// PVP turn data and static unit collections.
/// </summary>
public class ReplayBattleController : BattleController
{
  public static bool camp;
  private System.Collections.Generic.List<PVPBattle_Data.PVPBATTLETURNDATA>.Enumerator _currentPlayIter;
  /// <summary>
  /// Static, so every instance shares it; 20 is only the starting capacity, and the queue grows
  /// past it.
  /// </summary>
  private static System.Collections.Generic.Queue<byte> duelAllUnitIndices = new System.Collections.Generic.Queue<byte>(20);
  private static System.Collections.Generic.Dictionary<int, UnitBase> duelAllUnits = new System.Collections.Generic.Dictionary<int, UnitBase>(20);

  public override System.Collections.IEnumerator BattleInitialize() => base.BattleInitialize();
}
