/*
 * Holds light-probe layout values and draws a green wire box of the given size around this object
 * in the editor.
 */
using UnityEngine;

public class SetupLightProbe : MonoBehaviour
{
    #region const

    #endregion

    public float[] heights;
    public Vector3 size = new Vector3(10f, 10f, 10f);

    public float interval = 2f;
	
	void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position, size);
    }
}
