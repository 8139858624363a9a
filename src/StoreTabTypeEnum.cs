/*
 * Marks a GameObject with one store tab value set in the inspector, with no behavior of its own.
 */
using UnityEngine;

public class StoreTabTypeEnum : MonoBehaviour {
	public TypeSTORETAB.STORE_TAB type_;
}
