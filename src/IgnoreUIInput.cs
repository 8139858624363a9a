/*
 * Pointer handler that sets BattleUI's ignoreActionInput flag when a press lands on its object.
 * The enter, up and exit handlers do nothing, and nothing here clears the flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IgnoreUIInput : UIBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    #region 이벤트
    public void OnPointerEnter(PointerEventData _eventData)
    {
    }

    public void OnPointerDown(PointerEventData _eventData)
    {
		BattleUI.Instance.ignoreActionInput = true;
    }

    public void OnPointerUp(PointerEventData _eventData)
    {
    }

    public void OnPointerExit(PointerEventData _eventData)
    {
    }
    #endregion
}
