/*
 * Shows a localized chapter caption on CinematicUI's chapterText label and finishes after its
 * tweens: the label's TweenPosition ends in OnEndTweenPosition, which starts the TweenAlpha fade,
 * and the fade's end calls Finish. Alpha is set fully opaque on entry, and a label without an
 * alpha tween finishes as soon as the position tween ends.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 챕터 표시
	/// </summary>
	[Tooltip("챕터 표시")]
	[ActionCategory(ActionCategory.ScriptControl)]
	public class CinematicDisplayChapter : FsmStateAction
	{
		#region Variable


		public string text;

		/// <summary>
		/// UILabel
		/// </summary>
		private UILabel label;
		/// <summary>
		/// Alpha Tween
		/// </summary>
		private TweenAlpha alphaTween;



		#endregion

		public override void OnEnter()
		{
			Initialize();
		}

		#region Set

		/// <summary>
		/// 초기화
		/// </summary>
		private void Initialize()
		{
			if (CinematicUI.Instance != null)
			{
				label = CinematicUI.Instance.chapterText;
			}

			if (label == null)
			{
				return;
			}

			// text is overwritten with its localized string, so a later entry looks up that result
			// again.
			text = Localization.Get(text);
			label.text = text;
			label.gameObject.SetActive(true);
			// The label is put back at the world origin each time the chapter is shown.
			label.gameObject.transform.position = Vector3.zero;

			alphaTween = label.gameObject.GetComponent<TweenAlpha>();
			if (alphaTween != null)
			{
				alphaTween.value = 1.0f;
			}

			// If the label has no TweenAlpha, no fade callback is registered.
			if (alphaTween != null && alphaTween.onFinished.Count == 0)
			{
				EventDelegate.Add(alphaTween.onFinished, OnEndTweenAlpha, true);
			}

			TweenPosition positiontween = label.gameObject.GetComponent<TweenPosition>();
			if (positiontween.onFinished.Count == 0)
			{
				// The fade starts only from the position tween's end; this action never starts the
				// position tween itself.
				EventDelegate.Add(positiontween.onFinished, OnEndTweenPosition, true);
			}
		}

		#endregion

		public void OnEndTweenPosition()
		{
			PlayTweenAlpha();
		}

		/// <summary>
		/// 텐 알파 플레이
		/// </summary>
		public void PlayTweenAlpha()
		{
			if (alphaTween == null)
			{
				Finish();
				return;
			}

			// The tween is enabled before reset and play so the fade from the opaque value runs.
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
