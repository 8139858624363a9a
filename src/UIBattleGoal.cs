/*
 * Runs the battle-start goal banner as a chain of three alpha fades. OnShow plays all three
 * forward. When readyForBattleContent finishes, OnFinishedStart reverses every fade after a 2 s
 * hold. When goalContent's reverse finishes, OnFinishedEnd hides the banner and turns off the LDR
 * layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleGoal : MonoBehaviour
{
    public UGUIAlphaTween goal;
    public UGUIAlphaTween goalContent;
    public UGUIAlphaTween readyForBattleContent;

    private float goalDelay;
    private float goalContentDelay;
    private float readyForBattleContentDelay;

    /// <summary>
    /// The designer's delays are cached because OnFinishedStart overwrites each delay with the hold
    /// time, and OnShow puts the cached values back.
    /// </summary>
    void Awake()
    {
        if (goalContent != null)
        {
            goalContentDelay = goalContent.delay;
        }

        if (goal != null)
        {
            goalDelay = goal.delay;
        }

        if (readyForBattleContent != null)
        {
            readyForBattleContentDelay = readyForBattleContent.delay;
        }
    }

    public void OnShow()
    {
        this.gameObject.SetActive(true);

        if (goalContent != null)
        {
            // Clearing the callback stops goalContent's forward finish from calling OnFinishedEnd
            // left over from a previous show.
            goalContent.SetFinished(null, 0);
            // goalContent moves to the LDR canvas with its world position kept, and its scale is
            // reset to 1.
            goalContent.transform.SetParent(BattleUI.Instance.GetLayerLDRCanvasTransform(), true);
            goalContent.transform.localScale = Vector3.one;
            goalContent.delay = goalContentDelay;
            goalContent.ReversePlay(false);
        }

        if (goal != null)
        {
            goal.delay = goalDelay;
            goal.ReversePlay(false);
        }

        if (readyForBattleContent != null)
        {
            // The value 2 comes back as the hold, in seconds, before the fade-out.
            readyForBattleContent.SetFinished(this.OnFinishedStart, 2);
            readyForBattleContent.delay = readyForBattleContentDelay;
            readyForBattleContent.ReversePlay(false);
        }
    }

    public void SetGoalContent(string _text)
    {
        if (goalContent != null)
        {
            Text text = goalContent.GetComponent<Text>();
            text.text = _text;
        }
    }

    public void OnFinishedStart(int _showDuration)
    {
        float duration = 1.0f;
        // Every reverse waits the hold time and uses goal's duration, or 1 second when goal is
        // missing.
        float delay = _showDuration;
        if (goal != null)
        {
            duration = goal.duration;
            goal.delay = delay;
            goal.ReversePlay(true);
        }

        if (goalContent != null)
        {
            goalContent.duration = duration;
            goalContent.delay = delay;
            goalContent.ReversePlay(true);
            // goalContent's reverse finish is what closes the banner, so without goalContent
            // OnFinishedEnd never runs.
            goalContent.SetFinished(this.OnFinishedEnd, 0);
        }

        if (readyForBattleContent != null)
        {
            readyForBattleContent.duration = duration;
            readyForBattleContent.delay = delay;
            readyForBattleContent.ReversePlay(true);
        }
    }

    public void OnFinishedEnd(int _nouse)
    {
        this.gameObject.SetActive(false);
        BattleUI.Instance.OnEnableLDR(false);
    }
}
