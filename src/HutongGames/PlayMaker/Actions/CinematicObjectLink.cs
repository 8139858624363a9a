/*
 * Parents the owner under a named child of targetObject, or detaches it to the scene root when
 * link is false, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("오브젝트 링크")]
    public class CinematicObjectLink : FsmStateAction
    {
        public bool link;

        public FsmOwnerDefault ownerObject;

        public GameObject targetObject;

        public ClientGameDefine.LinkNode targetLinkNode;

        public override void OnEnter()
        {
            GameObject ownerGameObject = Fsm.GetOwnerDefaultTarget(ownerObject);

            if (ownerGameObject == null)
            {
                // If the owner does not resolve, or link is set with no targetObject, the action
                // returns without calling Finish.
                return;
            }

            if (link)
            {
                if (targetObject == null)
                {
                    return;
                }

                // The child is looked up by the ToString name of targetLinkNode.
                Transform linkTransform = ClientGameDefine.FindChildTransform(targetObject.transform, targetLinkNode.ToString());
                ownerGameObject.transform.parent = linkTransform;
            }
            else
            {
                ownerGameObject.transform.parent = null;
            }

            Finish();
        }
    }
}
