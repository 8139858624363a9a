/*
 * PlayMaker action that makes the player press one item of an NGUI table or grid. It picks the
 * child at index and lifts it under the TutorialManager on the UI_Tutorial layer, with the
 * background and a pointing mark, pinning it at an offset each frame. The item's onClick gets
 * TutorialManager.OnTouch, which calls back this action's OnTouch and Finish. OnExit then restores
 * the saved parent and layer.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
    /// 튜토리얼에서 유니티의 UI를 누르도록 하게 하는 시스템
    /// 리스트는 index 번째만 제어할 수 있다
    /// UI의 클리핑 기능을 못쓰게 합니다
	/// </summary>
	[ActionCategory(ActionCategory.Camera)]
	[Tooltip("튜토리얼 UI 터치")]
	public class TutorialTouchUIListItem : FsmStateAction
	{
        public TouchMarkDirection touchMarkDirection;
        public GameObject touchUIList;
        public int index;
        public int adjustPositionX;
        public int adjustPositionY;

        private GameObject touchUI;
        private GameObject parent;
        private int layer;
        private UIButton uiButton;
        private Vector3 adjustPosition;

        public override void OnEnter()
        {
            if (touchUIList == null)
            {
                Finish();
                return;
            }

            List<Transform> childs = null;
            // UITable wins when both components are present. With neither, childs stays null and
            // the action finishes.
            UITable table = touchUIList.GetComponent<UITable>();
            UIGrid grid = touchUIList.GetComponent<UIGrid>();
            if (table != null)
                childs = table.GetChildList();
            else if (grid != null)
                childs = grid.GetChildList();

            // Index follows GetChildList order: index 2 in a five-item list takes the third child.
            // A negative or too-large index finishes the action.
            if (childs != null && index >= 0 && index < childs.Count)
                touchUI = childs[index].gameObject;

            if (touchUI == null)
            {
                Finish();
                return;
            }

            parent = touchUI.transform.parent.gameObject;
            layer = touchUI.layer;

            if (TutorialManager.Instance != null)
            {
                // Offset from the TutorialManager's origin, applied as localPosition once the item
                // is its child.
                adjustPosition = new Vector3(adjustPositionX, adjustPositionY, 0);
                // 튜토리얼 UI 레이어는 리스트 클리핑 기능을 무시할수있기에 오픈
                touchUI.transform.SetParent(TutorialManager.Instance.gameObject.transform, true);
                TutorialManager.Instance.SetBackground(true);
                TutorialManager.Instance.SetStateAction(this);
                TutorialManager.Instance.SetTouchMarkDirection(touchMarkDirection, touchUI);
                touchUI.layer = LayerMask.NameToLayer("UI_Tutorial");

                uiButton = touchUI.GetComponent<UIButton>();
                if (uiButton == null)
                    uiButton = touchUI.GetComponentInChildren<UIButton>();
                // Same by-name hookup as for a single button: a UIButton must be on the item or a
                // child, and touchUI is passed as the GameObject argument.
                EventDelegate eventDelegate = new EventDelegate(TutorialManager.Instance.gameObject.GetComponent<TutorialManager>(), "OnTouch");
                eventDelegate.parameters[0] = ClientUtilityDefine.MakeParameter(touchUI, typeof(GameObject));
                EventDelegate.Add(uiButton.onClick, eventDelegate);
                touchUI.SetActive(false);
                touchUI.SetActive(true);
            }
        }

        private bool DoRaycast() {
            Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition); 
            Ray2D mouseRay = new Ray2D(mousePos, Vector2.zero); 
            RaycastHit2D hit = Physics2D.Raycast(mouseRay.origin, mouseRay.direction);
            if (hit.collider != null && hit.transform.gameObject == touchUI)
                return true;

            return false;
        }

        public override void OnUpdate()
        {
            // Re-applied every frame, so anything that moves the item while the state runs is
            // overridden.
            if (touchUI != null)
                touchUI.transform.localPosition = adjustPosition;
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
