using UnityEngine;
using Belvilix;

/// <summary>
/// Table database type that adds nothing to its library base.
/// </summary>
public class CTDB : ClientTableDataBaseDefine
{
}
