/*
 * Drives one portrait slot of a turn-order bar. Awake finds the border image on this object and
 * the portrait, background and gauge images among its children by GameObject name. The show flag
 * records whether the slot is on screen and gates the tween calls: a side move runs only when the
 * flag changes, and an up/down move runs only while the slot is shown. The scale variants add a
 * grow or shrink tween on top of a successful move, and hide or restore the background and gauge
 * while doing so.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnTableAnimation : MonoBehaviour
{
    private const string blueTeamColor = "#006198";
    private const string purpleTeamColor = "#631aa1";

    /// <summary>
    /// Both tweens must be on this same GameObject; each move sets their value to a start point
    /// before Begin, so a tween runs from the given start and not from wherever the slot currently
    /// is.
    /// </summary>
    private TweenPosition tp;
    private TweenScale ts;
    /// <summary>
    /// True while the slot is slid into view; only PlaySideMove changes it.
    /// </summary>
    public bool show { get; set; }
    public UnitBase ownerUnit { get; set; }
    public Image portraitBorder { get; set; }
    public Image unitPortraitBG { get; set; }
    public Image unitPortrait { get; set; }
    public Image actionGauge { get; set; }

    #region Unity_Functions
    void Awake()
    {
        tp = this.GetComponent<TweenPosition>();
        ts = this.GetComponent<TweenScale>();

        portraitBorder = this.GetComponent<Image>();
        // Passing true also finds inactive children; a later child with the same name overwrites
        // an earlier match, and a missing name leaves that field null.
        Image[] images = this.GetComponentsInChildren<Image>(true);
        for (int i = 0; i < images.Length; i++)
        {
            if(images[i].gameObject.name == "unit")
            {
                unitPortrait = images[i];
            }
            else if(images[i].gameObject.name == "bg")
            {
                unitPortraitBG = images[i];
            }
            else if(images[i].gameObject.name == "gauge")
            {
                actionGauge = images[i];
            }
        }
    }

    public void UpdateActionGauge()
    {
        if(ownerUnit)
        {
            // Fill is action points over 1500, so 750 points gives a half-full gauge (0.5).
            actionGauge.fillAmount = (float)ownerUnit.actionPoint / 1500f;
        }
    }

    public void SetPVPTeamColor(bool enemy)
    {
        if (unitPortraitBG)
        {
            string teamColor = blueTeamColor;
            // Enemy slots get the purple constant and every other slot gets the blue one.
            if (enemy == true)
            {
                teamColor = purpleTeamColor;
            }

            Color color = new Color(1f, 1f, 1f, 0f);
            // If parsing fails, the background keeps its current color; on success alpha is forced
            // to 1 so the background is opaque.
            if (ColorUtility.TryParseHtmlString(teamColor, out color))
            {
                color.a = 1f;
                if (unitPortraitBG)
                {
                    unitPortraitBG.color = color;
                }
            }
        }
    }
#endregion


    #region Public_Functions
    public void SetPortraitBorderSprite(Sprite _img)
    {
        portraitBorder.sprite = _img;
    }

    public bool PlaySideMove(Vector3 startPos, Vector3 endPos, bool _show, float _duration = 0.2f)
    {
        // Asking for the state the slot is already in returns false and starts no tween, which
        // also stops the scale variant from running.
        if (_show == show)
            return false;
        show = _show;
        tp.value = startPos;
        TweenPosition.Begin(this.gameObject, _duration, endPos);
        return true;
    }

    public bool PlayUpDownMove(Vector3 startPos, Vector3 endPos, float _duration = 0.2f)
    {
        // Up/down moves reorder slots that are already visible, so a hidden slot ignores them and
        // reports false.
        if (!show)
        {
            return false;
        }
        tp.value = startPos;
        TweenPosition.Begin(this.gameObject, _duration, endPos);
        return true;
    }

    public void PlaySideMoveWithScale(Vector3 startPos, Vector3 endPos, bool _show, float _duration = 0.2f)
    {
        // The position tween always lasts 0.2 s here; _duration times only the scale tween.
        if (PlaySideMove(startPos, endPos, _show, 0.2f))
        {
            if (_show)
            {
                // When growing, the border drops to near-zero alpha (0.005), the background and
                // the gauge's parent object are hidden, and the slot scales from 1 to 1.939.
                Color color = portraitBorder.color;
                color.a = 0.005f;
                portraitBorder.color = color;

                // The gauge container is toggled only when a background was found, so both appear
                // and disappear together.
                if (unitPortraitBG)
                {
                    unitPortraitBG.enabled = false;
                    actionGauge.transform.parent.gameObject.SetActive(false);
                }
                ts.value = Vector3.one;
                TweenScale.Begin(this.gameObject, _duration, new Vector3(1.939f, 1.939f, 1f));
            }
            else
            {
                // When shrinking, the border returns to opaque white, the background and gauge
                // come back, and the scale runs from 2 down to 1.
                portraitBorder.color = Color.white;
                if (unitPortraitBG)
                {
                    unitPortraitBG.enabled = true;
                    actionGauge.transform.parent.gameObject.SetActive(true);
                }
                ts.value = new Vector3(2f, 2f, 1f);
                TweenScale.Begin(this.gameObject, _duration, Vector3.one);
            }
        }
    }

    public void PlayUpDownMoveWithScale(Vector3 startPos, Vector3 endPos, bool scaleUP, float _duration = 0.1f)
    {
        // The position tween runs for 0.2 s, while the scale uses _duration (0.1 s by default);
        // nothing happens unless the slot is shown.
        if (PlayUpDownMove(startPos, endPos, 0.2f))
        {
            if (scaleUP)
            {
                Color color = portraitBorder.color;
                color.a = 0.005f;
                portraitBorder.color = color;

                if (unitPortraitBG)
                {
                    unitPortraitBG.enabled = false;
                    actionGauge.transform.parent.gameObject.SetActive(false);
                }
                ts.value = Vector3.one;
                TweenScale.Begin(this.gameObject, _duration, new Vector3(1.939f, 1.939f, 1f));
            }
            else
            {
                portraitBorder.color = Color.white;
                if (unitPortraitBG)
                {
                    unitPortraitBG.enabled = true;
                    actionGauge.transform.parent.gameObject.SetActive(true);
                }
                ts.value = new Vector3(2f, 2f, 1f);
                TweenScale.Begin(this.gameObject, _duration, Vector3.one);
            }
        }
    }

    public void OnFocus()
    {
        // The UI click check runs first; the camera focus then targets the owner's damage link
        // node, and is skipped when the slot has no owner.
        BattleUI.Instance.UIClickCheck();
        if(ownerUnit)
        {
            BattleController.PlayFocus(ownerUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Damage).position, false);
        }
    }
    #endregion
}
