/*
 * Asks the CinematicWithPlayMaker instance, when one exists, to end the cinematic, and finishes
 * the state right away in either case.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("시나리오 종료")]
    public class CinematicEnd : FsmStateAction
    {
        public CinematicEnd()
        {

        }

        public override void OnEnter()
        {
            if (CinematicWithPlayMaker.Instance != null)
            {
                CinematicWithPlayMaker.Instance.EndCinematic();
            }
            Finish();
        }
    }
}
