/*
 * Shows one line of scenario dialogue in a speech bubble owned by CinematicUI, types it out bit by
 * bit, and finishes the state when the bubble's closing scale tween ends. OnEnter restores the
 * inspector name and text from their first-seen copies. Initialize then picks the bubble for the
 * position and type, localizes and colours the strings, and holds back everything after the first
 * newline in dividedText as a second page. OnUpdate advances typing on a frame cadence,
 * auto-advances while autoDialog is on, and sends a single finished touch to OnTouch; OnLateUpdate
 * keeps the bubble pinned to the speaker on screen. When a page is complete, the touch or the
 * timer either swaps in the held-back page or calls CloseDialog, whose shrink tween ends in
 * OnEndTweenAlpha calling Finish.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 시나리오 연출 대사창
	/// </summary>
	[ActionCategory(ActionCategory.ScriptControl)]
	[Tooltip("시나리오 연출 대사창")]
	public class CinematicDialog : FsmStateAction
	{
		#region Variable

		private const int MaxTextLine = 3;

		/// <summary>
		/// 영웅 or 몬스터
		/// </summary>
		[Tooltip("영웅 or 몬스터")]
		public ClientGameDefine.UnitType unitType;
		/// <summary>
		/// 영웅 or 몬스터의 UniqueID
		/// </summary>
		[Tooltip("영웅 or 몬스터의 UniqueID")]
		public int uniqueID = 1;
		/// <summary>
		/// 화자의 이름
		/// </summary>
		[Tooltip("화자의 이름")]
		public string name = "Eshirite";
		/// <summary>
		/// 대사
		/// </summary>
		[Tooltip("대사")]
		public string text = "ScenarioDialog_0001";
		/// <summary>
		/// 대화창 타입
		/// </summary>
		[Tooltip("대화창 타입")]
		public SpeechBubbleType type;
		/// <summary>
		/// 대화창 색
		/// </summary>
		[Tooltip("대화창 색")]
		public Color dialogColor = Color.white;
		/// <summary>
		/// 이름 색
		/// </summary>
		[Tooltip("이름 색")]
		public Color nameColor = new Color(1.0f, 0.35686275f, 0.2509804f, 255.0f);
		/// <summary>
		/// 텍스트 색
		/// </summary>
		[Tooltip("텍스트 색")]
		public Color textColor = new Color(0.180392161f, 0.180392161f, 0.180392161f, 255.0f);
		/// <summary>
		/// 말풍선 꼬리 유무
		/// </summary>
		[Tooltip("말풍선 꼬리 유무")]
		public bool isShowSpeechBubbleTail = true;
		/// <summary>
		/// 화자의 표정
		/// </summary>
		[Tooltip("화자의 표정")]
		public FaceType faceType;
		/// <summary>
		/// 대화창 초상화 위치
		/// </summary>
		[Tooltip("대화창 초상화 위치")]
		public FacePosition facePosition;
		/// <summary>
		/// 대화창 위치
		/// </summary>
		[Tooltip("대화창 위치")]
		public CinematicDialogPosition position;
		/// <summary>
		/// 대화창이 닫히는 타입
		/// </summary>
		[Tooltip("대화창이 닫히는 타입")]
		public CinematicDialogCloseType closeType = CinematicDialogCloseType.Auto;
		/// <summary>
		/// 대사에 화자 이름 표시
		/// </summary>
		[Tooltip("대사에 화자 이름 표시")]
		public bool showName = true;
		/// <summary>
		/// 글자가 타이핑되는 속도(n프레임 당 1글자)
		/// </summary>
		[Tooltip("글자가 타이핑되는 속도(n프레임 당 1글자)")]
		public int typingPerFrame = 20;
		/// <summary>
		/// 화자
		/// </summary>
		public FsmOwnerDefault speaker;

		/// <summary>
		/// The string currently in the label, with the name prefix at its front when showName is
		/// set; IsEnd measures typing progress from its length.
		/// </summary>
		private string updateText = string.Empty;

		/// <summary>
		/// 화자 유닛
		/// </summary>
		private UnitCinematic unitCinematic;

		/// <summary>
		/// 말풍초 꼬리 GameObject
		/// </summary>
		private GameObject speechBubbleTail;
		/// <summary>
		/// 말풍선 피벗 Transform
		/// </summary>
		private Transform speechBubblePivot;

		/// <summary>
		/// 컬러 텍스트
		/// </summary>
		private ColorText colorText;
		/// <summary>
		/// 대사 텍스트
		/// </summary>
		private UILabel textLabel;
		/// <summary>
		/// 대사창 텍스트
		/// </summary>
		private int textSize = 0;
		/// <summary>
		/// 그려진 글자 수
		/// </summary>
		private int displayedTextCount = 0;
		/// <summary>
		/// 자동 넘김용 타이머
		/// </summary>
		private float autoSkipTime = 0;

		/// <summary>
		/// Text after the first newline of the localized line, shown later as a second page by
		/// ProcessDivideText; an empty string means no page is left.
		/// </summary>
		private string dividedText;
		/// <summary>
		/// Set when CloseDialog starts the hide tween so later touches and closes are ignored;
		/// OnEnter clears it.
		/// </summary>
		private bool isEndDialog = false;

		/// <summary>
		/// Direction of the last scale tween; OnEndTweenAlpha finishes the action only after a hide
		/// tween.
		/// </summary>
		private bool isShow;

		/// <summary>
		/// Copies of the inspector name and text taken on first entry, because Initialize
		/// overwrites name and text with localized, coloured strings that must not be fed back into
		/// Localization on the next entry.
		/// </summary>
		private string nameSource;
		private string textSource;

		#endregion

		public override void Reset()
		{
		}

		public override void OnEnter()
		{
			// textSource is null only on the first entry; on later entries the stored keys are
			// copied back over the strings the previous run produced.
			if (textSource == null)
			{
				nameSource = name;
				textSource = text;
			}
			name = nameSource;
			text = textSource;
			isEndDialog = false;

			// An empty line finishes the state at once, with no UI touched.
			if (text.Length == 0)
			{
				Finish();
			}
			else
			{
				Initialize();
			}
		}

		public override void OnUpdate()
		{
			// 대화 전부 그려졌을때
			// 오토이면서 
			if (CinematicWithPlayMaker.autoDialog == true && IsEnd() == true)
			{
				// The wait only counts while the page is fully typed; Initialize and
				// ProcessDivideText reset it to 0.
				autoSkipTime += Time.deltaTime;

				// After autoDialogSkipTime the same next-page-or-close choice as a touch is made,
				// but here it ignores closeType; after CloseDialog the repeated calls return early
				// on isEndDialog.
				if (autoSkipTime > CinematicUI.Instance.autoDialogSkipTime)
				{
					if (dividedText.Length > 0)
					{
						ProcessDivideText();
					}
					else
					{
						CloseDialog();
					}
				}
			}

			// Typing happens on frames where frameCount is a multiple of typingPerFrame /
			// dialogTypingSpeed; e.g. 20 with a speed of 2 types one step every 10th frame.
			if (Time.frameCount % (typingPerFrame / CinematicUI.Instance.dialogTypingSpeed) == 0)
			{
				UpdateText();
			}

			// 터치
			if (Input.touchCount == 1)
			{
				// Reacts only when exactly one finger is down and it lifts this frame; multi-touch
				// does nothing.
				if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					OnTouch();
				}
			}
		}

		public override void OnLateUpdate()
		{
			// Runs after the frame's Update so the bubble follows the speaker's link object as it
			// moved this frame.
			SetDialogPosition();
		}

		public override void OnExit()
		{
		}

		public void OnTouch()
		{
			// Once closing has begun, touches are ignored.
			if (isEndDialog == true)
			{
				return;
			}

			if (IsEnd() == true)
			{
				// With any other closeType a touch on a finished page does nothing, so the page
				// stays until the auto timer acts.
				if (closeType == CinematicDialogCloseType.Auto)
				{
					if (dividedText.Length > 0)
					{
						ProcessDivideText();
					}
					else
					{
						CloseDialog();
					}
				}
			}
			else
			{
				// A touch during typing shows the whole page at once and the touch mark with it.
				EndUpdateText();
			}
		}

		private void CloseDialog()
		{
			if (isEndDialog == true)
			{
				return;
			}

			// Only starts the shrink; Finish comes later from OnEndTweenAlpha when the tween ends.
			PlayTweenScale(false);
			SetActiveTouchMark(false);

			isEndDialog = true;
		}

		#region Set

		/// <summary>
		/// 초기화
		/// </summary>
		private void Initialize()
		{
			// Without CinematicUI nothing is set up, and textLabel stays null on a first run, so
			// UpdateText and EndUpdateText do nothing.
			if (CinematicUI.Instance == null)
			{
				return;
			}

			CinematicUI.Instance.CloseDialog(position);

			// The bubble comes from a grid of two positions by four types; any other combination
			// keeps whatever speechBubbleTail held before.
			if (position == CinematicDialogPosition.Top)
			{
				if (type == SpeechBubbleType.Normal)
				{
					speechBubbleTail = CinematicUI.Instance.dialogTopSpeechBubbleNormal;
				}
				else if (type == SpeechBubbleType.Shout)
				{
					speechBubbleTail = CinematicUI.Instance.dialogTopSpeechBubbleShout;
				}
				else if (type == SpeechBubbleType.Monolog)
				{
					speechBubbleTail = CinematicUI.Instance.dialogTopSpeechBubbleMonolog;
				}
				else if (type == SpeechBubbleType.Unknown)
				{
					speechBubbleTail = CinematicUI.Instance.dialogTopSpeechBubbleUnknown;
				}
			}
			else if (position == CinematicDialogPosition.Bottom)
			{
				if (type == SpeechBubbleType.Normal)
				{
					speechBubbleTail = CinematicUI.Instance.dialogBottomSpeechBubbleNormal;
				}
				else if (type == SpeechBubbleType.Shout)
				{
					speechBubbleTail = CinematicUI.Instance.dialogBottomSpeechBubbleShout;
				}
				else if (type == SpeechBubbleType.Monolog)
				{
					speechBubbleTail = CinematicUI.Instance.dialogBottomSpeechBubbleMonolog;
				}
				else if (type == SpeechBubbleType.Unknown)
				{
					speechBubbleTail = CinematicUI.Instance.dialogBottomSpeechBubbleUnknown;
				}
			}

			// The bubble must hold SpeechBubblePivot with a TextLabel child carrying a UILabel;
			// setup stops at the first missing link.
			speechBubblePivot = speechBubbleTail.transform.FindChild("SpeechBubblePivot");
			if (speechBubblePivot == null)
			{
				return;
			}
			Transform textLabelTransform = speechBubblePivot.FindChild("TextLabel");
			if (textLabelTransform == null)
			{
				return;
			}
			textLabel = textLabelTransform.GetComponent<UILabel>();
			if (textLabel == null)
			{
				return;
			}
			// The label tint stays white so the colour tag added to the text below sets the
			// visible colour.
			textLabel.color = Color.white;
			speechBubbleTail.SetActive(true);
			ShowTail(isShowSpeechBubbleTail);
			// Unknown bubbles always hide the tail, whatever isShowSpeechBubbleTail says.
			if (type == SpeechBubbleType.Unknown)
			{
				ShowTail(false);
			}
			// With the name shown the bubble pops in by scale tween; otherwise it appears at once
			// at full size.
			if (showName == true)
			{
				PlayTweenScale(true);
			}
			else
			{
				speechBubbleTail.transform.localScale = Vector3.one;
			}

			SetLeftRight();
			SetDialogColor();
			# region 초상화 설정
			DisplayActorFace(name, facePosition, showName);
			#endregion
			SetActiveTouchMark(false);

			// name becomes a localized, colour-tagged prefix ending in a newline, used as-is by
			// UpdateText, EndUpdateText and IsEnd.
			if (name != null && name.Length > 0 && showName == true)
			{
				name = ClientUtilityDefine.ConvertColorString(Localization.Get(name), nameColor) + "\n";
			}
			text = Localization.Get(text);

			// The split runs on the localized line before the colour tag is added, so each page
			// gets its own tag; e.g. "A\nB\nC" leaves "A" here and "B\nC" for the next page.
			CheckOverflow();

			string textColorString = ColorUtility.ToHtmlStringRGBA(textColor);
			// NGUI colour markup "[RRGGBBAA]" + line + "[-]", so text.Length counts the tags as
			// well as the visible characters.
			text = "[" + textColorString + "]" + text + "[-]";

			// Counters restart for the new page; displayedTextCount counts typing steps, not
			// visible characters.
			textSize = text.Length;
			displayedTextCount = 0;
			autoSkipTime = 0;

			if (colorText == null)
			{
				colorText = new ColorText();
			}
			// The same ColorText is reused across entries; UpdateText asks it for ever longer
			// prefixes through GetText(displayedTextCount + 1).
			colorText.ParsingText(text);

			SetDialogPosition();

			// unitCinematic is looked up again each entry in the speaker's children; if the
			// speaker resolves to nothing it keeps the previous value.
			GameObject ownerGameObject = Fsm.GetOwnerDefaultTarget(speaker);
			if (ownerGameObject != null)
			{
				unitCinematic = ownerGameObject.GetComponentInChildren<UnitCinematic>();
			}

			// The first step is shown now instead of waiting for the frame cadence.
			UpdateText();
		}

		private void ShowTail(bool _show)
		{
			if (speechBubbleTail == null)
			{
				return;
			}

			// Only the sprite on the bubble root is toggled; the background, face and text under
			// the pivot stay visible.
			var tailSprite = speechBubbleTail.GetComponent<UISprite>();
			if (tailSprite == null)
			{
				return;
			}

			tailSprite.enabled = _show;
		}

		/// <summary>
		/// 왼쪽인지 오른쪽인지 설정
		/// </summary>
		private void SetLeftRight()
		{
			// Any facePosition other than Left mirrors the pivot 180 degrees about Y, flipping
			// background and portrait to the other side.
			if (facePosition == FacePosition.Left)
			{
				speechBubblePivot.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
			}
			else
			{
				speechBubblePivot.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
			}

			// The label's world rotation is reset after the mirror so the text never reads
			// backwards.
			textLabel.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
		}

		// 컬러 설정
		private void SetDialogColor()
		{
			if (speechBubblePivot == null || speechBubbleTail == null)
			{
				return;
			}

			// dialogColor tints the tail sprite and both background sprites; without a tail sprite
			// the backgrounds are left untinted.
			UISprite tailSprite = speechBubbleTail.GetComponent<UISprite>();
			if (tailSprite == null)
			{
				return;
			}

			tailSprite.color = dialogColor;

			Transform textBGTransform = speechBubblePivot.FindChild("TextBackground");
			if (textBGTransform != null)
			{
				UISprite textBGSprite = textBGTransform.GetComponent<UISprite>();
				if (textBGSprite != null)
				{
					textBGSprite.color = dialogColor;
				}
			}

			Transform textBGTransform2 = speechBubblePivot.FindChild("TextBackground2");
			if (textBGTransform2 != null)
			{
				UISprite textBGSprite2 = textBGTransform2.GetComponent<UISprite>();
				if (textBGSprite2 != null)
				{
					textBGSprite2.color = dialogColor;
				}
			}
		}

		/// <summary>
		/// 대화창 위치 설정
		/// </summary>
		private void SetDialogPosition()
		{
			GameObject owner = Fsm.GetOwnerDefaultTarget(speaker);

			GameObject LinkObject = null;
			if (position == CinematicDialogPosition.Top)
			{
				// The anchor is a child of the speaker named Link_Top or Link_Bottom to match the
				// bubble position.
				LinkObject = ClientGameDefine.FindChildGameObject(owner, "Link_Top");
			}
			else if (position == CinematicDialogPosition.Bottom)
			{
				LinkObject = ClientGameDefine.FindChildGameObject(owner, "Link_Bottom"); 
			}

			UIRoot root = NGUITools.FindInParents<UIRoot>(textLabel.gameObject);

			if (LinkObject == null || root == null || speechBubbleTail == null)
			{
				return;
			}

			Vector3 point = Vector3.zero;
			if (Camera.main == null)
			{
				return;
			}
			CameraPerspectiveEditor cameraPerspective = Camera.main.GetComponent<CameraPerspectiveEditor>();
			// A CameraPerspectiveEditor on the main camera does the projection when present,
			// otherwise the camera itself.
			if (cameraPerspective != null)
			{
				point = cameraPerspective.WorldToScreenPoint(LinkObject.transform.position);

			}
			else
			{
				point = Camera.main.WorldToScreenPoint(LinkObject.transform.position);
			}
			// Screen point to UI local position: offset from screen centre times
			// pixelSizeAdjustment, x shifted 15 left; e.g. 1920 wide, x 1460, adjustment 0.5 gives
			// (1460 - 960) * 0.5 - 15 = 235.
			speechBubbleTail.transform.localPosition = new Vector3((point.x - Screen.width * 0.5f) * root.pixelSizeAdjustment - 15,
				(point.y - Screen.height * 0.5f) * root.pixelSizeAdjustment, 0);

			// Runs after every reposition, so the overflow correction is applied again each frame.
			AdjustOverScreen();
		}

		/// <summary>
		/// 대사창의 폭을 구한다.
		/// </summary>
		/// <returns></returns>
		private float GetWidth()
		{
			float width = 0.0f;

			// Width is the sum of the TextBackground and TextBackground2 sprite widths; a missing
			// part adds 0.
			GameObject TextBackground = ClientGameDefine.FindChildGameObject(speechBubbleTail.gameObject, "TextBackground");
			if (TextBackground != null)
			{
				UISprite TextBackgroundSprite = TextBackground.GetComponent<UISprite>();
				if (TextBackgroundSprite != null)
				{
					width = TextBackgroundSprite.width;
				}
			}
			GameObject TextBackground2 = ClientGameDefine.FindChildGameObject(speechBubbleTail.gameObject, "TextBackground2");
			if (TextBackground2 != null)
			{
				UISprite TextBackground2Sprite = TextBackground2.GetComponent<UISprite>();
				if (TextBackground2Sprite != null)
				{
					width += TextBackground2Sprite.width;
				}
			}

			return width;
		}

		/// <summary>
		/// 대사창의 높이를 구한다
		/// </summary>
		/// <returns></returns>
		private float GetHeight()
		{
			float height = 0.0f;

			// Height is the sum of both background sprite heights, each missing part counting 0,
			// as in GetWidth.
			GameObject TextBackground = ClientGameDefine.FindChildGameObject(speechBubbleTail.gameObject, "TextBackground");
			if (TextBackground != null)
			{
				UISprite TextBackgroundSprite = TextBackground.GetComponent<UISprite>();
				if (TextBackgroundSprite != null)
				{
					height = TextBackgroundSprite.height;
				}
			}
			GameObject TextBackground2 = ClientGameDefine.FindChildGameObject(speechBubbleTail.gameObject, "TextBackground2");
			if (TextBackground2 != null)
			{
				UISprite TextBackground2Sprite = TextBackground2.GetComponent<UISprite>();
				if (TextBackground2Sprite != null)
				{
					height += TextBackground2Sprite.height;
				}
			}

			return height;
		}

		private void AdjustOverScreen()
		{
			if (textLabel == null)
			{
				return;
			}

			UIRoot root = NGUITools.FindInParents<UIRoot>(speechBubbleTail.gameObject);
			UIPanel panel = NGUITools.FindInParents<UIPanel>(speechBubbleTail.gameObject);
			if (root == null || panel == null)
			{
				return;
			}

			// 폭 검사
			float width = GetWidth();

			// The furthest x the bubble may sit from centre; e.g. manualWidth 1280 and width 400
			// give 640 - 200 = 440.
			float maxWidth = root.manualWidth / 2 - width / 2;

			Vector3 tailLocalPosition = speechBubbleTail.transform.localPosition;
			// Horizontal overflow moves only the pivot by 100 toward the centre, so the tail on
			// the root still points at the speaker.
			if (tailLocalPosition.x > maxWidth)
			{
				Vector3 localPosition = speechBubblePivot.localPosition;
				localPosition.x = -100;
				speechBubblePivot.localPosition = localPosition;
			}
			else if (tailLocalPosition.x < -maxWidth)
			{
				Vector3 localPosition = speechBubblePivot.localPosition;
				localPosition.x = 100;
				speechBubblePivot.localPosition = localPosition;
			}


			// 높이 검사
			float height = GetHeight();

			float maxHeight = root.manualHeight / 2 - height / 2;

			// Vertical overflow snaps the whole bubble to y 300 above or y -220 below, checked
			// against the position read before the pivot moved.
			if (tailLocalPosition.y > maxHeight)
			{
				Vector3 localPosition = speechBubbleTail.transform.localPosition;
				localPosition.y = 300;
				speechBubbleTail.transform.localPosition = localPosition;
			}
			else if (tailLocalPosition.y < -maxHeight)
			{
				Vector3 localPosition = speechBubbleTail.transform.localPosition;
				localPosition.y = -220;
				speechBubbleTail.transform.localPosition = localPosition;
			}
		}

		/// <summary>
		/// 보이스에 맞추어 대사창의 타이핑 속도 조절
		/// </summary>
		private float CalculateTextTypingInterval(float _voiceLength)
		{
			float interval = 0.1f;

			if (CinematicUI.Instance != null)
			{
				interval = CinematicUI.Instance.dialogTypingSpeed;
			}

			if (_voiceLength == 0 || textSize == 0)
			{
				return interval;
			}

			return _voiceLength / textSize;
		}

		/// <summary>
		/// 초상화를 비활성화/활성화한다.
		/// </summary>
		/// <param name="_actorName">액터 이름</param>
		/// <param name="_type">초상화 위치(FacePosition)</param>
		/// <param name="_showName">이름 표시</param>
		public void DisplayActorFace(string _actorName, FacePosition _type, bool _showName)
		{
			if (textLabel == null)
			{
				return;
			}

			// The portrait is the ActorFaceSprite UITexture under the pivot; the method stops
			// quietly if it is missing.
			Transform spriteTransform = speechBubblePivot.FindChild("ActorFaceSprite");
			if (spriteTransform == null)
			{
				return;
			}

			UITexture tex = spriteTransform.GetComponent<UITexture>();
			if (tex == null)
			{
				return;
			}

			// Unit types other than Hero and Monster leave the base icon name empty before the
			// face-type name is built from it.
			string faceIconName = string.Empty;
			// 유닛 초상화
			if (unitType == ClientGameDefine.UnitType.Hero)
			{
				faceIconName = ClientGameDefine.GetHeroIconName(uniqueID);
			}
			else if (unitType == ClientGameDefine.UnitType.Monster)
			{
				faceIconName = ClientGameDefine.GetMonsterIconName(uniqueID);
			}

			faceIconName = ClientGameDefine.GetUnitFaceTypeImageName(faceIconName, faceType);

			if (CinematicUI.Instance != null)
			{
				tex.mainTexture = CinematicUI.Instance.GetFaceImage(faceIconName);
			}

			// FacePosition.None hides the portrait even though a texture was assigned above.
			if (_type == FacePosition.None)
			{
				tex.gameObject.SetActive(false);
			}
			else
			{
				tex.gameObject.SetActive(true);
			}
		}

		public void SetActiveTouchMark(bool _active)
		{
			// CinematicUI keeps one touch mark per position, shared by all dialogue actions.
			UISprite touchMark = null;
			if (position == CinematicDialogPosition.Top)
			{
				touchMark = CinematicUI.Instance.dialogTopTouchMark;
			}
			else if (position == CinematicDialogPosition.Bottom)
			{
				touchMark = CinematicUI.Instance.dialogBottomTouchMark;
			}

			if (textLabel == null || touchMark == null)
			{
				return;
			}

			if (_active == true)
			{
				// When shown, the mark is moved under the label's TouchMarkLink child with its
				// transform reset, so it sits at the current label; hiding only deactivates it.
				GameObject touchMarkLink = ClientGameDefine.FindChildGameObject(textLabel.gameObject, "TouchMarkLink");
				if (touchMarkLink != null)
				{
					touchMark.gameObject.transform.parent = touchMarkLink.transform;
					ClientGameDefine.ResetTransform(touchMark.gameObject.transform);
				}
			}

			touchMark.gameObject.SetActive(_active);
		}

		/// <summary>
		/// 문자열의 크기를 구함
		/// 문자열 길이에 따라 Label(유니코이드로 바꾸어서 직접 입력해봄)의 높이를 강제로 맞추어준다.
		/// </summary>
		private void CalculateSize(UILabel _label, string _actorName, string _text)
		{
			if (textLabel == null)
			{
				return;
			}

			textLabel.overflowMethod = UILabel.Overflow.ResizeFreely;

			if (_actorName != null && _actorName.Length > 0)
			{
				textLabel.text = _actorName + "\n" + _text;
			}
			else
			{
				textLabel.text = _text;
			}
			int textCount = ClientUtilityDefine.GetTextLineCount(textLabel.text);
			if (textCount < 3)
			{
				for (int i = 0; i < 3 - textCount; ++i)
				{
					textLabel.text += "\n";
				}
			}

			textLabel.overflowMethod = UILabel.Overflow.ClampContent;

			textLabel.text = string.Empty;
		}

		#endregion

		#region Update

		/// <summary>
		/// 대사를 업데이트한다.
		/// </summary>
		private void UpdateText()
		{
			// Stops once displayedTextCount reaches text.Length; EndUpdateText sets that count to
			// end typing early.
			if (textLabel == null || displayedTextCount == text.Length)
			{
				return;
			}

			updateText = string.Empty;

			if (name != null && name.Length > 0 && showName == true)
			{
				updateText = name;
			}
			// The name prefix goes first and the page prefix from ColorText follows, one step
			// longer on each call.
			updateText += colorText.GetText(displayedTextCount + 1);

			// The built string is fitted to the label's maxLineCount before it is shown.
			ClientUtilityDefine.ArrangeTextByMaxLineCount(ref updateText, (textLabel.maxLineCount));
			textLabel.text = updateText;
			displayedTextCount++;

			// As soon as the page is complete it is shown whole and the touch mark appears, with
			// no wait for a touch.
			if (IsEnd() == true)
			{
				EndUpdateText();
			}
		}

		/// <summary>
		/// 마지막 글자까지 텍스트가 업데이트 되었는가
		/// </summary>
		/// <returns></returns>
		public bool IsEnd()
		{
			int length = 0;

			if (showName == true)
			{
				// Visible page length is updateText minus the name prefix plus one, compared with
				// text including tags; e.g. a 20-character prefix and 40-character text report
				// true once updateText reaches 59 characters.
				length = updateText.Length - name.Length + 1;
			}
			else
			{
				length = updateText.Length;
			}

			if (text != null && text.Length <= length)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// 텍스트 업데이트를 끝냄
		/// </summary>
		public void EndUpdateText()
		{
			if (text == null || textLabel == null)
			{
				return;
			}

			// Setting the count to text.Length makes later UpdateText calls return at once.
			displayedTextCount = text.Length;

			// text itself is rearranged in place, so later IsEnd checks compare against the
			// arranged page.
			ClientUtilityDefine.ArrangeTextByMaxLineCount(ref text, (textLabel.maxLineCount));

			if (showName == true)
			{
				textLabel.text = name + text;
				updateText = name + text;
			}
			else
			{
				textLabel.text = text;
				updateText = text;
			}

			// Touch mark shown and label forced active at unit scale so the finished page is
			// visible even mid-tween.
			SetActiveTouchMark(true);
			textLabel.gameObject.SetActive(true);
			textLabel.gameObject.transform.localScale = Vector3.one;
			textLabel.transform.localScale = Vector3.one;
		}

		#endregion

		/// <summary>
		/// 화자가 화면 밖에 있는가
		/// </summary>
		/// <returns></returns>
		private bool IsOwnerOutOfCameraSight()
		{
			if (unitCinematic == null)
			{
				return false;
			}

			return unitCinematic.IsOutOfCameraSight();
		}

		// 대사의 오버플로우 체크하여 초기화.
		private void CheckOverflow()
		{
			// Only the first newline splits; ProcessDivideText never splits again, so the second
			// page holds all remaining lines.
			dividedText = string.Empty;
			int lastIndex = text.IndexOf("\n");
			if (lastIndex != -1)
			{
				dividedText = text.Remove(0, lastIndex + 1);
				text = text.Remove(lastIndex);
			}
		}

		/// <summary>
		/// 나누어진 텍스트를 세팅
		/// </summary>
		private void ProcessDivideText()
		{
			// The held-back page replaces the current one and gets the same colour tag, counter
			// reset and ColorText parse as in Initialize, keeping the name prefix.
			text = dividedText;
			dividedText = string.Empty;

			string textColorString = ColorUtility.ToHtmlStringRGBA(textColor);
			text = "[" + textColorString + "]" + text + "[-]";

			textSize = text.Length;
			displayedTextCount = 0;
			autoSkipTime = 0;

			colorText.ParsingText(text);

			// The first step of the new page appears at once.
			UpdateText();
		}

		/// <summary>
		/// 대화창 나타남/사라짐 텐 스케일 플레이
		/// </summary>
		/// <param name="_show"> true : 나타나기, false : 사라지기</param>
		public void PlayTweenScale(bool _show)
		{
			if (speechBubbleTail == null)
			{
				return;
			}

			TweenScale scaleTween = speechBubbleTail.gameObject.GetComponent<TweenScale>();
			if (scaleTween == null)
			{
				return;
			}

			// The callback is added only when the list is empty; with the oneShot flag it is
			// removed after firing, so each show or hide run adds it again.
			if (scaleTween.onFinished.Count == 0)
			{
				EventDelegate.Add(scaleTween.onFinished, OnEndTweenAlpha, true);
			}

			// Recorded before playing so OnEndTweenAlpha knows which direction just ended.
			isShow = _show;
			if (_show == true)
			{
				// Show grows from 0.4 to full scale, hide shrinks from full to zero;
				// ResetToBeginning first so each run starts at its from value.
				scaleTween.from = new Vector3(0.4f, 0.4f, 1);
				scaleTween.to = Vector3.one;

				scaleTween.ResetToBeginning();
				scaleTween.PlayForward();
			}
			else
			{
				scaleTween.from = Vector3.one;
				scaleTween.to = Vector3.zero;

				scaleTween.ResetToBeginning();
				scaleTween.PlayForward();
			}
		}

		public void OnEndTweenAlpha()
		{
			// The end of a show tween does nothing; after a hide the label is cleared and the
			// state finishes.
			if (isShow == false)
			{
				textLabel.text = string.Empty;
				Finish();
			}
		}
	}
}
