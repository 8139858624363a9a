/*
 * PlayMaker action that lifts a set of UI objects onto the TutorialManager with the dim background
 * showing. It waits for a single finished touch anywhere, then puts each object back. Parent and
 * layer are saved per object in OnEnter and restored by index in OnExit.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
    /// 튜토리얼에서 강조 표시할 UI
	/// </summary>
	[Tooltip("튜토리얼 강조")]
	[ActionCategory(ActionCategory.Camera)]
	public class TutorialHighligt : FsmStateAction
	{
        public GameObject[] highlightUI;

        /// <summary>
        /// Shares its index with highlightUI. It is filled only when a TutorialManager exists, so
        /// EndProcess restores nothing otherwise.
        /// </summary>
        private List<GameObject> parentList = new List<GameObject>();
        private List<int> layerList = new List<int>();

        public override void OnEnter()
        {
            if (highlightUI == null || highlightUI.Length == 0)
            {
                Finish();
                return;
            }

            if (TutorialManager.Instance != null)
            {
                TutorialManager.Instance.SetBackground(true);
                TutorialManager.Instance.SetStateAction(this);

                for (int i = 0; i < highlightUI.Length; i++)
                {
                    // Every highlighted object needs a parent; one at scene root throws here.
                    parentList.Add(highlightUI[i].transform.parent.gameObject);
                    layerList.Add(highlightUI[i].layer);
                    highlightUI[i].transform.parent = TutorialManager.Instance.gameObject.transform;
                    highlightUI[i].SetActive(false);
                    // Toggling active makes the object run OnDisable and OnEnable again under its
                    // new parent.
                    highlightUI[i].SetActive(true);
                }
            }
        }

        public override void OnUpdate()
        {
            // Only a lone touch counts; a touch ending during multi-touch is ignored.
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    OnTouch();
            }
        }

        public void OnTouch()
        {
            Finish();
        }

        void EndProcess()
        {
            if (highlightUI != null)
            {
                for (int i = 0; i < highlightUI.Length && i < parentList.Count; i++)
                {
                    highlightUI[i].layer = layerList[i];

                    // If a saved parent was destroyed, the object stays under the TutorialManager.
                    if (parentList[i] != null)
                        highlightUI[i].transform.parent = parentList[i].transform;
                    highlightUI[i].SetActive(false);
                    highlightUI[i].SetActive(true);
                }
            }

            if (TutorialManager.Instance != null)
                TutorialManager.Instance.SetBackground(false);
        }

        public override void OnExit()
        {
            EndProcess();
        }
    }
}
