/*
 * Runs once at Start and moves each of the model's renderers two queue steps earlier; reading
 * materials instances them, so only this object is affected.
 */
using UnityEngine;

public class ChangeBossRenderQueue : MonoBehaviour
{
    private GameModel gm;
	// Use this for initialization
	void Start ()
    {
        gm = this.GetComponent<GameModel>();

        for (int i = 0; i < gm.renderNodesAll.Length; i++)
        {
            Renderer r = gm.renderNodesAll[i];
            for (int j = 0; j < r.materials.Length; j++)
            {
                Material m = r.materials[j];
                m.renderQueue -= 2;
            }
        }
	}
}
