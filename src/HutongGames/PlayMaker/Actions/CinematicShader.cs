/*
 * Applies or restores a named shader state on the skinned and mesh renderers under the owner, then
 * finishes. The state comes from CinematicWithPlayMaker.GetShader; if it is missing, the action
 * finishes without touching any renderer.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Linq;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("셰이더")]
    public class CinematicShader : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        public string shaderName;
        public string bundleName;
        public bool on = true;

        public override void OnEnter()
        {
            ShaderStateSinglePass ss = CinematicWithPlayMaker.GetShader(shaderName);
            if (ss == null)
            {
                Finish();
                return;
            }

            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

            Renderer[] skinned = go.GetComponentsInChildren<SkinnedMeshRenderer>();
            Renderer[] mesh = go.GetComponentsInChildren<MeshRenderer>();

            // Union joins the two arrays and drops duplicate references.
            Renderer[] renders = skinned.Union(mesh).ToArray();

            if (on)
            {
                ss.Apply(renders, go);
            }
            else
            {
                // Restore is called on the shader state itself; the renderers gathered above are
                // not passed.
                ss.Restore(true);
            }

            Finish();
        }
    }
}
