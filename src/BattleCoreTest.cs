/*
 * Holds a process-wide BattleCore instance and two test helpers: one loads test turn-table data
 * and starts the first hero's turn, and the other copies a structure's marshaled bytes into an
 * array.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using BattleCoreDll;

public class DllBattleCore
{
     public static BattleCore Core = new BattleCore();
}
	
public class BattleCoreTest : MonoBehaviour
{
	public static void StaticTurnTable()
	{
		TestBattleController.RecvBattleTurnTableInfoTestTool();
		DllBattleCore.Core.StartTurn(DllBattleCore.Core.GetTurnTableHeroUniqueId(0));
	}
	
    public static byte[] StructureToByte(object obj)
    {
        // This is the marshaled size, which can differ from the managed layout.
        int _size = Marshal.SizeOf(obj);
        IntPtr _structPtr = Marshal.AllocHGlobal(_size);

        //将结构体拷到分配好的内存空间
        Marshal.StructureToPtr(obj, _structPtr, false);

        //创建byte数组
        byte[] _bytes = new byte[_size];

        //复制结构体到byte数组
        Marshal.Copy(_structPtr, _bytes, 0, _size);

        //释放内存
        Marshal.FreeHGlobal(_structPtr);

        return _bytes;
    }
}
