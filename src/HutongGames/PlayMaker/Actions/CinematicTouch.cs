/*
 * Waits for a single-finger tap, then finishes. Screen mode shows the CinematicUI tap prompt on
 * entry, accepts a tap ending anywhere and hides the prompt. Object mode casts a ray from the main
 * camera through the tap point and accepts the tap only when the first hit within 1000 units is
 * one of touchObjectList.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("터치 이벤트")]
    public class CinematicTouch : FsmStateAction
    {
        [Tooltip("터치 타입")]
        public TouchType type;
        
        /// <summary>
        /// The objects whose tap finishes the state in Object mode, as the state's action sets them.
        /// </summary>
        public GameObject[] touchObjectList;

        void Initialize()
        {
            if (type == TouchType.Screen && CinematicUI.Instance.touchScreenText != null)
            {
                CinematicUI.Instance.touchScreenText.gameObject.SetActive(true);
            }
        }

        public override void OnEnter()
        {
            Initialize();
        }

        public override void OnUpdate()
        {
            if ( type == TouchType.Screen)
            {
                // Only a single touch in the Ended phase counts, so the tap is taken on release
                // and multi-finger touches are ignored.
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        OnTouch();
                    }
                }
            }
            else if (type == TouchType.Object)
            {
                // The raycast runs once per listed object in the same frame.
                for (int i = 0; i < touchObjectList.Length; ++i)
                {
                    TouchCheckObject(touchObjectList[i]);
                }
            }
        }

        void TouchCheckObject(GameObject _touchObject)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    Touch touch = Input.GetTouch(0);
                    Ray ray = Camera.main.ScreenPointToRay(touch.position);
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit, 1000))
                    {
                        // The hit is compared by exact GameObject, so a collider on a child of a
                        // listed object does not count.
                        if (hit.transform.gameObject == _touchObject)
                        {
                            OnTouch();
                        }
                    }
                }
            }
        }
        void OnTouch()
        {
            // The prompt is hidden only in Screen mode, the only mode in which Initialize shows
            // it.
            if ( type == TouchType.Screen && CinematicUI.Instance.touchScreenText != null )
            {
                CinematicUI.Instance.touchScreenText.gameObject.SetActive(false);
            }

            Finish();
        }
    }
}
