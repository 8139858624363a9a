/*
 * When the pointer leaves, it restores the selection look of the HelpLeftButtonController on the
 * same object.
 */
using UnityEngine;

public class HelpButtonEx : UIButtonEX {
    protected override void OnDragOut()
    {
        base.OnDragOut();
        Debug.Log("OnDragOut");
    }
    protected override void OnHover(bool isOver)
    {
        base.OnHover(isOver);

        if (!isOver)
        {
            GetComponent<HelpLeftButtonController>().HoverOffCall();
        }
    }
}
