/*
 * Types a localized subtitle into CinematicUI's subtitleText one character every typingPerFrame
 * frames, then fades it out with the label's TweenAlpha and finishes the state when the fade ends.
 * A single-finger touch either completes the typing at once or, if it is already complete, starts
 * the fade. Unlike the dialogue action the text is shown by plain Substring, with no colour markup
 * handling.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 부제 표시
	/// </summary>
	[Tooltip("부제 표시")]
	[ActionCategory(ActionCategory.ScriptControl)]
	public class CinematicDisplaySubtitle : FsmStateAction
	{
		#region Variable

		/// <summary>
		/// 글자가 타이핑되는 속도(n프레임 당 1글자)
		/// </summary>
		[Tooltip("글자가 타이핑되는 속도(n프레임 당 1글자)")]
		public int typingPerFrame = 20;

		public string text;

		/// <summary>
		/// UILabel
		/// </summary>
		private UILabel label;
		/// <summary>
		/// Alpha Tween
		/// </summary>
		private TweenAlpha alphaTween;

		/// <summary>
		/// 그려진 글자 수
		/// </summary>
		private int textSize = 0;
		private int displayedTextCount = 0;

		private string updateText = null;

		#endregion

		public override void OnEnter()
		{
			Initialize();
		}

		public override void OnUpdate()
		{
			// One character per typingPerFrame frames; e.g. 20 types on every 20th frame.
			if (Time.frameCount % typingPerFrame == 0)
			{
				UpdateText();
			}

			// 터치
			if (Input.touchCount == 1)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					OnTouch();
				}
			}
		}

		#region Set

		/// <summary>
		/// 초기화
		/// </summary>
		private void Initialize()
		{
			if (CinematicUI.Instance != null)
			{
				label = CinematicUI.Instance.subtitleText;
			}

			if (label == null)
			{
				return;
			}

			// text is overwritten with its localized string, and textSize and the label restart
			// from it.
			text = Localization.Get(text);
			textSize = text.Length;
			displayedTextCount = 0;
			label.text = string.Empty;
			label.gameObject.SetActive(true);
			label.gameObject.transform.position = Vector3.zero;

			alphaTween = label.gameObject.GetComponent<TweenAlpha>();
			if (alphaTween != null)
			{
				alphaTween.value = 1.0f;
			}

			// Without a TweenAlpha no callback is added; PlayTweenAlpha then finishes directly.
			if (alphaTween != null && alphaTween.onFinished.Count == 0)
			{
				EventDelegate.Add(alphaTween.onFinished, OnEndTweenAlpha, true);
			}
		}

		#endregion

		private void OnTouch()
		{
			// A touch on finished text starts the fade; a touch during typing only completes the
			// text.
			if (IsEnd() == true)
			{
				PlayTweenAlpha();
			}
			else
			{
				EndUpdateText();
			}
		}

		#region Update

		/// <summary>
		/// 대사를 업데이트한다.
		/// </summary>
		private void UpdateText()
		{
			if (label == null || displayedTextCount == text.Length)
			{
				return;
			}

			// The shown prefix grows by one character per call; e.g. "Hello" shows "H", "He" and
			// so on.
			updateText = text.Substring(0, displayedTextCount + 1);
			label.text = updateText;
			displayedTextCount++;

			if (IsEnd() == true)
			{
				// The fade starts as soon as the last character is typed, without waiting for a
				// touch.
				PlayTweenAlpha();
			}
		}

		/// <summary>
		/// 마지막 글자까지 텍스트가 업데이트 되었는가
		/// </summary>
		/// <returns></returns>
		public bool IsEnd()
		{
			if (displayedTextCount == text.Length)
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
			if (text == null || label == null)
			{
				return;
			}

			// While the fade is running a touch leaves the text unchanged.
			if (alphaTween != null && alphaTween.isActiveAndEnabled == true)
			{
				return;
			}

			// Completing the text does not start the fade; the next touch does, since IsEnd is
			// then true.
			displayedTextCount = text.Length;
			label.text = text;
		}

		#endregion


		/// <summary>
		/// 텐 알파 플레이
		/// </summary>
		public void PlayTweenAlpha()
		{
			// With no alpha tween the state finishes at once.
			if (alphaTween == null)
			{
				Finish();
				return;
			}

			// A running fade is not restarted, so repeated touches or the typing end cannot reset
			// its alpha.
			if (alphaTween.isActiveAndEnabled == true)
			{
				return;
			}

			alphaTween.enabled = true;

			alphaTween.ResetToBeginning();
			alphaTween.PlayForward();
		}

		public void OnEndTweenAlpha()
		{
			Finish();
		}

	}
}
