/*
 * Holds the scene references for the cinematic dialog UI: speech bubbles and touch marks for the
 * top and bottom positions, narration, chapter and subtitle labels, the Auto toggle, and the
 * cutscene and title sub-panels. It also caches actor face textures by name. Other code reaches it
 * through the static Instance, which is set in Start, so it stays null until this component has
 * started. The Auto toggle is unchecked each time the object is enabled, and a click copies its
 * state into CinematicWithPlayMaker.autoDialog. Skip closes every bubble and then ends the running
 * cinematic.
 */
using System.Collections.Generic;
using UnityEngine;

public class CinematicUI : MonoBehaviour
{
    public GameObject dialogTopSpeechBubbleNormal; // 일반 대화창
    public GameObject dialogTopSpeechBubbleShout; // 외치기 대화창
    public GameObject dialogTopSpeechBubbleMonolog; // 주인공 독백
    public GameObject dialogTopSpeechBubbleUnknown; // 미확인
    public UISprite dialogTopTouchMark;             // 터치 마크
    /// <summary>
    /// Unity Color takes channels from 0 to 1, so each byte value is divided by 255; for example 91
    /// / 255 is about 0.357.
    /// </summary>
    public Color dialogActorNameColor = new Color(255.0f / 255.0f, 91.0f / 255.0f, 64.0f / 255.0f, 255.0f / 255.0f);  // 대화창 대사자 이름 색
    [Tooltip("대화창 타이핑 속도")]
    public float dialogTypingSpeed = 1.0f;          // 대화창 타이핑 속도

    public GameObject dialogBottomSpeechBubbleNormal; // 일반 대화창
    public GameObject dialogBottomSpeechBubbleShout; // 외치기 대화창
    public GameObject dialogBottomSpeechBubbleMonolog; // 주인공 독백
    public GameObject dialogBottomSpeechBubbleUnknown; // 미확인
    public UISprite dialogBottomTouchMark;             // 터치 마크

    public UILabel touchScreenText;      // 화면 터치 가이드 텍스트

    public UILabel narrationText;	                            // 나레이션
    [Tooltip("나레이션 타이핑 되는 주기 (단위 : 글자/초)")]
    public float narrationTypingInterval = 0.1f;				// 나레이션 타이핑 되는 주기 (단위 : 글자/초)

    public UILabel chapterText; // 화면 (우측 상단 스토리 챕터 텍스트)
    public UILabel subtitleText;	                            // 화면 (하단 정중앙, 나레이션 스킵 문구)

    public UIToggle autoToggle;	                                // (Auto) 체크 버튼 Checkbox
    [Tooltip("대화창 자동으로 넘어가는 시간(단위 : 초)")]
    public float autoDialogSkipTime = 2.0f;		            // 대화 건너 뛰는 시간(단위 : 초)

    public Camera uiCamera;

    // 액터 이미지
    private Dictionary<string, Texture2D> faceImageList = new Dictionary<string, Texture2D>();

    public CinematicUICutscene cutsceneUI;
    public CinematicUITitle titleUI;

    /// <summary>
    /// Assigned in Start rather than Awake, so reads made before the first frame of this component
    /// get null.
    /// </summary>
    public static CinematicUI Instance;

    void Start()
    {
        Instance = this;
    }

    /// <summary>
    /// Only the toggle's visual state is reset here; CinematicWithPlayMaker.autoDialog is not
    /// written in this method.
    /// </summary>
    void OnEnable()
    {
        autoToggle.Set(false);
    }

    public UIRoot GetRoot()
    {
        return NGUITools.FindInParents<UIRoot>(gameObject);
    }

    /// <summary>
    /// The first texture stored under a name is kept, and later calls with the same name are
    /// ignored rather than replacing it.
    /// </summary>
    public void AddFaceImage(string _imageName, Texture2D _texture)
    {
        if (faceImageList.ContainsKey(_imageName) == false)
        {
            faceImageList.Add(_imageName, _texture);
        }
    }

    /// <summary>
    /// Returns null for a name that was never added, so callers must handle a missing face.
    /// </summary>
    public Texture2D GetFaceImage(string _imageName)
    {
        if (faceImageList.ContainsKey(_imageName) == false)
        {
            return null;
        }

        return faceImageList[_imageName];
    }

    /// <summary>
    /// Each reference is null-checked, so bubbles left unassigned in the inspector are skipped.
    /// Position values other than Top, Bottom and All close nothing.
    /// </summary>
    public void CloseDialog(CinematicDialogPosition _position)
    {
        if (_position == CinematicDialogPosition.Top)
        {
            if (dialogTopSpeechBubbleNormal != null)
                dialogTopSpeechBubbleNormal.gameObject.SetActive(false);

            if (dialogTopSpeechBubbleShout != null)
                dialogTopSpeechBubbleShout.gameObject.SetActive(false);

            if (dialogTopSpeechBubbleMonolog != null)
                dialogTopSpeechBubbleMonolog.gameObject.SetActive(false);

            if (dialogTopSpeechBubbleUnknown != null)
                dialogTopSpeechBubbleUnknown.gameObject.SetActive(false);

            if (dialogTopTouchMark != null)
                dialogTopTouchMark.gameObject.SetActive(false);
        }
        else if (_position == CinematicDialogPosition.Bottom)
        {
            if (dialogBottomSpeechBubbleNormal != null)
                dialogBottomSpeechBubbleNormal.gameObject.SetActive(false);

            if (dialogBottomSpeechBubbleShout != null)
                dialogBottomSpeechBubbleShout.gameObject.SetActive(false);

            if (dialogBottomSpeechBubbleMonolog != null)
                dialogBottomSpeechBubbleMonolog.gameObject.SetActive(false);

            if (dialogBottomSpeechBubbleUnknown != null)
                dialogBottomSpeechBubbleUnknown.gameObject.SetActive(false);

            if (dialogBottomTouchMark != null)
                dialogBottomTouchMark.gameObject.SetActive(false);
        }
        else if (_position == CinematicDialogPosition.All)
        {
            // All is handled by recursing once for each position, so anything added to the Top or
            // Bottom branches is covered here too.
            CloseDialog(CinematicDialogPosition.Top);
            CloseDialog(CinematicDialogPosition.Bottom);
        }
    }

    /// <summary>
    /// Reads isChecked after the click, so the flag follows the toggle's new state.
    /// </summary>
    public void OnClickAutoButton()
    {
        CinematicWithPlayMaker.autoDialog = autoToggle.isChecked;
    }

    /// <summary>
    /// Bubbles are hidden before EndCinematic runs. If no cinematic instance exists, only the
    /// bubbles close.
    /// </summary>
    public void OnClickSkipButton()
    {
        CloseDialog(CinematicDialogPosition.All);

        if (CinematicWithPlayMaker.Instance != null)
            CinematicWithPlayMaker.Instance.EndCinematic();
    }
}
