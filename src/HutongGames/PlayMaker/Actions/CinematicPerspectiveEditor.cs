/*
 * Enables or disables the main camera's CameraPerspectiveEditor, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("CameraPerspectiveEditor On/Off")]
    public class CinematicPerspectiveEditor : FsmStateAction
    {
        public bool on = false;

        public override void OnEnter()
        {
            CameraPerspectiveEditor cameraPerspectiveEditor = Camera.main.gameObject.GetComponent<CameraPerspectiveEditor>();
            if ( cameraPerspectiveEditor != null )
            {
                cameraPerspectiveEditor.enabled = on;
                // Turning it on also restores the main camera's position and rotation from the
                // values held in CinematicWithPlayMaker.
                if(on)
                {
                    Camera.main.transform.position = CinematicWithPlayMaker.initCameraPos;
                    Camera.main.transform.rotation = CinematicWithPlayMaker.prevRotation;
                }
            }
            Finish();
        }
    }
}
