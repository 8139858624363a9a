/*
 * Fades a CanvasGroup, or failing that a CanvasRenderer, from `from` to `to` along animationCurve
 * after a delay. When the fade completes, it fires a callback and toggles the listed objects.
 * ReversePlay restarts the timer and runs the curve backwards. OnEnable also restarts it, so
 * re-enabling the object replays the fade.
 */
using UnityEngine;

public class UGUIAlphaTween : MonoBehaviour {

    private CanvasGroup _currentCanvasGroup;
    private CanvasRenderer _currentCanvasRenderer;
    public float delay;
    [Range(0.0f, 1.0f)]
    public float from = 1.0f;
    [Range(0.0f, 1.0f)]
    public float to = 1.0f;
    
    /// <summary>
    /// Called once when a play finishes, receiving the integer stored by SetFinished.
    /// </summary>
    public delegate void OnFinished(int value);
    private OnFinished _onFinish;
    private int _finishValue;

    public float duration = 1.0f;
    /// <summary>
    /// The default curve eases from 0 to 1 across normalized time 0 to 1.
    /// </summary>
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

    public GameObject[] FinishActiveObject;
    public GameObject[] FinishDeactiveObject;
    public bool autoFinish;
    
    public void SetFinished(OnFinished cb, int value)
    {
        _onFinish = cb;
        _finishValue = value;
    }

    private float _currentTimer = 0;
    private bool _reversePlay = false;

    public bool IsReversePlay()
    {
        return _reversePlay;
    }

    void Awake(){
        // A CanvasGroup takes priority; the renderer is looked up only when there is no group.
        _currentCanvasGroup = gameObject.GetComponent<CanvasGroup>();
        if (_currentCanvasGroup == null)
        {
            _currentCanvasRenderer = gameObject.GetComponent<CanvasRenderer>();
        }
    }

    void OnEnable()
    {
        this._currentTimer = 0f;
        if(_currentCanvasGroup != null)
            _currentCanvasGroup.alpha = animationCurve.Evaluate(from);
        else if (_currentCanvasRenderer != null)
            _currentCanvasRenderer.SetAlpha(from);
    }

    // Use this for initialization
    void Start () {
        if (_currentCanvasGroup != null)
                _currentCanvasGroup.alpha = animationCurve.Evaluate(from);
        else if (_currentCanvasRenderer != null)
            _currentCanvasRenderer.SetAlpha(from);
    }
	
	// Update is called once per frame
	void Update () {
        // Once the timer passes delay plus duration, Update does nothing until ReversePlay or
        // OnEnable resets it.
        if (_currentTimer < (delay+duration))
        {
            this._currentTimer += Time.deltaTime;
            if ((this._currentTimer - delay) != 0f)
            {
                // Example: with delay 0.5 and duration 1, a timer of 1.0 gives 0.5; a timer of 1.6
                // gives 1.1, which is clamped to 1.
                float normFactor = (this._currentTimer - delay) / duration;
                if (normFactor > 1f)
                {
                    normFactor = 1f;
                }
                if (this._reversePlay)
                {
                    // A reversed play maps progress back from 1 to 0, so alpha runs from `to` back
                    // toward `from`.
                    normFactor = 1f - normFactor;
                }
                // During a forward delay the factor is negative, so alpha is left alone.
                if(normFactor >= 0)
                {
                    float alpha = Mathf.Lerp(from, to, animationCurve.Evaluate(normFactor));
                    if (_currentCanvasGroup != null)
                        _currentCanvasGroup.alpha = alpha;
                    else if (_currentCanvasRenderer != null)
                        _currentCanvasRenderer.SetAlpha(alpha);

                    // The clamp makes the final frame reach exactly 1, or 0 when reversed, and the
                    // outer timer check stops later frames, so this block runs once per play.
                    if ((this._reversePlay == false && normFactor == 1f) || (this._reversePlay == true && normFactor == 0f))
                    {
                        if (_onFinish != null)
                        {
                            _onFinish(_finishValue);
                        }
                        if (autoFinish)
                        {
                            AutoFinish();
                        }
                        for (int i = 0; i < FinishActiveObject.Length; i++)
                        {
                            FinishActiveObject[i].SetActive(true);
                        }

                        for (int d = 0; d < FinishDeactiveObject.Length; d++)
                        {
                            FinishDeactiveObject[d].SetActive(false);
                        }
                    }
                }
            }
        }
    }

    public void ReversePlay(bool flag)
    {
        // The timer reset restarts the delay as well; the current alpha is not reset.
        _reversePlay = flag;
        _currentTimer = 0f;
    }

    public void AutoFinish()
    {
        this.gameObject.SetActive(false);
    }
}
