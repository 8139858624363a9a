/*
 * A base tooltip window. Awake records its starting size, which later serves as the minimum
 * height. ShowTooltipWindow activates the window, cancels any pending hide, and moves it to the
 * given local position. It picks a pivot from the quadrant of that position and grows the height
 * to fit the content text. CloseTooltipWindow hides the window after a one-second delay through a
 * name-started coroutine, which a new show call stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleTooltipWindow : MonoBehaviour
{
    protected RectTransform rectTrans;

    //  인포우인도우 사이즈
    protected Vector2 originalWindowSize;

    //  인포우인도우 위치 체크
    public enum PivotType
    {
        RightTop,
        LeftTop,
        LeftBottom,
        RightBottom,
        Center,
    }

    public Text content;

    public virtual void ShowSkillInfoTooltip(Vector3 _uiLocalPosition, SkillBase _skill)
    {

    }

    protected void Awake()
    {
        rectTrans = transform.GetComponent<RectTransform>();

        originalWindowSize.x = rectTrans.sizeDelta.x;
        originalWindowSize.y = rectTrans.sizeDelta.y;
    }

    /// <summary>
    /// Picks the pivot from the signs of x and y. For example, (120, -40) gives RightBottom. A
    /// point with x or y exactly 0 stays Center. As a side effect, the window is moved to the given
    /// position.
    /// </summary>
    public PivotType CheckTooltipPosition(Vector3 _uiLocalPosition)
    {
        PivotType pivot = PivotType.Center;

        Vector3 newPos = _uiLocalPosition;

        if (_uiLocalPosition.x > 0)
        {
            if (_uiLocalPosition.y > 0)
            {
                pivot = PivotType.RightTop;
            }
            else if (_uiLocalPosition.y < 0)
            {
                pivot = PivotType.RightBottom;
            }
        }
        else if (_uiLocalPosition.x < 0)
        {
            if (_uiLocalPosition.y > 0)
            {
                pivot = PivotType.LeftTop;
            }
            else if (_uiLocalPosition.y < 0)
            {
                pivot = PivotType.LeftBottom;
            }
        }

        this.transform.localPosition = newPos;

        return pivot;
    }

    public void ShowTooltipWindow(Vector3 _position)
    {
        // The window is activated before the null check, so that Awake has run on its first
        // activation and rectTrans is filled.
        gameObject.SetActive(true);

        if (rectTrans == null)
        {
            return;
        }

        // The name must match the StartCoroutine string. Stopping it keeps a tooltip that is
        // reopened within the delay visible.
        StopCoroutine("CloseTooltipWindowCoroutine");

        PivotType pivot = CheckTooltipPosition(_position);

        // A pivot of (1,1) puts the top-right corner at the position, so the window extends left
        // and down, toward the origin.
        if (pivot == PivotType.RightTop)
        {
            rectTrans.pivot = new Vector2(1f, 1f);
        }
        else if (pivot == PivotType.LeftTop)
        {
            rectTrans.pivot = new Vector2(0f, 1f);
        }
        else if (pivot == PivotType.LeftBottom)
        {
            rectTrans.pivot = new Vector2(0f, 0f);
        }
        else if (pivot == PivotType.RightBottom)
        {
            rectTrans.pivot = new Vector2(1f, 0f);
        }
        else //  PivotType.Center
        {
            rectTrans.pivot = new Vector2(0.5f, 0.5f);
        }

        // The padding is the text's preferred height, plus the text rect's absolute sizeDelta.y,
        // plus 10. For example, 80 + |-20| + 10 = 110. Clamping to an original height of 150 then
        // gives 150.
        float infoWindowHeight = content.preferredHeight + Mathf.Abs(content.rectTransform.sizeDelta.y) + 10f;

        infoWindowHeight = Mathf.Max(infoWindowHeight, originalWindowSize.y);

        rectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, infoWindowHeight);
    }

    public void CloseTooltipWindow()
    {
        // Unity cannot start a coroutine on an inactive object, so the hide is started only while
        // the window is active.
        if (gameObject.activeSelf)
        {
            StartCoroutine("CloseTooltipWindowCoroutine");
        }
    }

    private IEnumerator CloseTooltipWindowCoroutine()
    {
        yield return new WaitForSeconds(1.0f);

        gameObject.SetActive(false);
    }
}
