/*
 * Holds strength (size) and radius (collision range) values and also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshSplatting : MonoBehaviour
{
    public float strength = 1f;	//크기
    public float radius = 1f;	//충돌범위
}
