/*
 * PlayMaker action that forces the player to press one UI button. OnEnter saves the button's
 * parent and layer, moves it under the TutorialManager, and shows the background and a pointing
 * mark. It then registers itself as the current action and adds TutorialManager.OnTouch to the
 * button's onClick. A press reaches TutorialManager.OnTouch, which calls this action's OnTouch and
 * Finish; PlayMaker then runs OnExit, which restores parent and layer.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
    /// 튜토리얼에서 유니티의 UI를 누르도록 하게 하는 시스템
    /// UI의 클리핑 기능을 못쓰게 합니다
	/// </summary>
	[Tooltip("튜토리얼 UI 터치")]
	[ActionCategory(ActionCategory.Camera)]
	public class TutorialTouchUI : FsmStateAction
	{
        public TouchMarkDirection touchMarkDirection;
        public GameObject touchUI;

        private GameObject parent;
        private int layer;
        private UIButton uiButton;

        public override void OnEnter()
        {
            if (touchUI == null)
            {
                Finish();
                return;
            }

            // Saved before re-parenting so EndProcess can put the button back; touchUI must not
            // sit at scene root.
            parent = touchUI.transform.parent.gameObject;
            layer = touchUI.layer;



            if (TutorialManager.Instance != null)
            {
                // 튜토리얼 UI 레이어는 리스트 클리핑 기능을 무시할수있기에 오픈
                touchUI.transform.parent = TutorialManager.Instance.gameObject.transform;
                TutorialManager.Instance.SetBackground(true);
                // Registering here is what lets TutorialManager.OnTouch route the click back to
                // this action.
                TutorialManager.Instance.SetStateAction(this);
                TutorialManager.Instance.SetTouchMarkDirection(touchMarkDirection, touchUI);

                uiButton = touchUI.GetComponent<UIButton>();
                if (uiButton == null)
                    uiButton = touchUI.GetComponentInChildren<UIButton>();
                // NGUI looks the method up by name on the TutorialManager and passes touchUI as
                // its single GameObject argument.
                EventDelegate eventDelegate = new EventDelegate(TutorialManager.Instance.gameObject.GetComponent<TutorialManager>(), "OnTouch");
                eventDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(touchUI, typeof(GameObject));
                // A UIButton must exist on touchUI or on one of its children.
                EventDelegate.Add(uiButton.onClick, eventDelegate);
                touchUI.SetActive(false);
                touchUI.SetActive(true);
            }
        }

        private bool DoRaycast()
        {
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Ray2D mouseRay = new Ray2D(mousePos, Vector2.zero);
            RaycastHit2D hit = Physics2D.Raycast(mouseRay.origin, mouseRay.direction);
            if (hit.collider != null && hit.transform.gameObject == touchUI)
                return true;

            return false;
        }

        public override void OnUpdate()
        {
            // Set every frame rather than once, so the button stays on the UI_Tutorial layer for
            // as long as the state runs.
            touchUI.layer = LayerMask.NameToLayer("UI_Tutorial");
        }

        public void OnTouch()
        {
            Finish();
        }

        void EndProcess()
        {
            if (touchUI != null)
            {
                touchUI.layer = layer;
                if (parent != null)
                    touchUI.transform.parent = parent.transform;
                touchUI.SetActive(false);
                touchUI.SetActive(true);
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
