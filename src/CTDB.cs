/*
 * An empty subclass of ClientTableDataBaseDefine that adds no members.
 */
using UnityEngine;

public class CTDB : ClientTableDataBaseDefine
{
}
