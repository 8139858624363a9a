/*
 * A PlayMaker state action that shows a timed series of subtitles in the CinematicUI narration
 * label, optionally playing a screen effect on entry. Each frame, OnUpdate first counts down how
 * long the current subtitle stays visible. It then advances an elapsed clock and starts at most
 * one unplayed subtitle whose playTime has been reached. Each subtitle fades in through the
 * label's TweenAlpha, and the tween's end callback then sets its display time. When that countdown
 * runs out a fade-out starts, and the fade-out of the last subtitle in the array finishes the
 * state. isTweening blocks a new fade while one is running.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("나레이션")]
    public class CinematicNarration : FsmStateAction
	{
        public enum SubtitlePosition
        {
            Bottom,
            Center,
        }

        /// <summary>
        /// playTime is counted in seconds from the state's entry. Once isPlayed is set,
        /// CheckPlayTime skips the subtitle.
        /// </summary>
        public class Subtitle
        {
            public string text;
            public float playTime;

            [Tooltip("글자가 유지되는 시간(초)")]
            public float durationTime = 4f;

            private bool isPlayed = false;

            public void SetPlayed(bool _played)
            {
                isPlayed = _played;
            }

            public bool GetPlayed()
            {
                return isPlayed;
            }
        }

        public Subtitle[] subtitle;

        public SubtitlePosition subtitlePosition;

        private UILabel label;
        private TweenAlpha alphaTween;

        /// <summary>
        /// Index of the subtitle started most recently. OnEndTweenAlpha compares it with the last
        /// index to decide when to finish.
        /// </summary>
        private int currentIndex;
        private float currentPlayTime;
        /// <summary>
        /// Seconds left before the current subtitle fades out; 0 means no countdown is running.
        /// Initialize sets it to 5, PlaySubtitle clears it, and the fade-in callback sets it to the
        /// subtitle's durationTime.
        /// </summary>
        private float endTime;
        private string text = string.Empty;
        private string updateText;

        public bool localize = true;

        private bool isTweening;
        private bool isFadeOut;

        public string effectName = string.Empty;

        public string effectBundleName = "common";

        #region Play Action

        public override void OnEnter()
        {
            Initialize();
            PlayEffect();
        }

        public override void OnUpdate()
        {
            UpdateText();
            CheckPlayTime();
        }

        #endregion Play Action

        #region Initialize

        private void Initialize()
        {
            endTime = 5;
            currentPlayTime = 0;
        }

        #endregion Initialize

        #region Play Time

        private void CheckPlayTime()
        {
            currentPlayTime += Time.deltaTime;

            // Subtitles are checked in array order, and the loop returns after starting one. For
            // example, two subtitles with playTime 0 start on the first and the second update.
            for (int i = 0; i < subtitle.Length; ++i)
            {
                if (subtitle[i].GetPlayed())
                {
                    continue;
                }

                if (subtitle[i].playTime <= currentPlayTime)
                {
                    subtitle[i].SetPlayed(true);
                    PlaySubtitle(i);

                    return;
                }
            }
        }

        #endregion Play Time

        #region Subtitle

        private void PlaySubtitle(int _subtitleIndex)
        {
            if (_subtitleIndex >= subtitle.Length)
            {
                return;
            }

            // Cleared so that the FadeIn at the end is not blocked by a fade still running for the
            // previous subtitle.
            isTweening = false;

            currentIndex = _subtitleIndex;
            // Stops any pending fade-out countdown; it restarts when the fade-in callback sets
            // durationTime.
            endTime = 0;

            if (currentIndex >= subtitle.Length)
            {
                return;
            }

            if (CinematicUI.Instance != null)
            {
                label = CinematicUI.Instance.narrationText;
            }

            if (label == null)
            {
                return;
            }
            
            if (localize)
            {
                label.text = Localization.Get(subtitle[currentIndex].text);
            }
            else
            {
                label.text = subtitle[currentIndex].text;
            }

            label.gameObject.SetActive(true);

            if (subtitlePosition == SubtitlePosition.Bottom)
            {
                // Bottom places the label by local position; Center puts it at the world origin.
                label.gameObject.transform.localPosition = new Vector3(0, -300);
            }
            else if (subtitlePosition == SubtitlePosition.Center)
            {
                label.gameObject.transform.position = Vector3.zero;
            }

            alphaTween = label.gameObject.GetComponent<TweenAlpha>();

            // Added as a one-shot delegate, so it is removed after it fires; FadeOut adds it again
            // when the list is empty.
            if (alphaTween.onFinished.Count == 0)
            {
                EventDelegate.Add(alphaTween.onFinished, OnEndTweenAlpha, true);
            }

            FadeIn();
        }

        #endregion Subtitle

        #region Play Effect

        void PlayEffect()
        {
            if( effectName == string.Empty)
            {
                return;
            }

            Effect effect = CinematicWithPlayMaker.GetEffect(effectName);
            if (effect == null)
            {
                return;
            }

            if (CinematicWithPlayMaker.sceenEffectCamera != null)
            {
                effect.Play(CinematicWithPlayMaker.sceenEffectCamera.transform);
            }
        }

        #endregion Play Effect

        #region Update Text

        private void UpdateText()
        {
            // 0 means no subtitle is waiting to fade out.
            if (endTime == 0)
            {
                return;
            }

            endTime -= Time.deltaTime;
       
            // Pinned to 0 when the time runs out, so FadeOut is requested only once.
            if (endTime < 0)
            {
                endTime = 0;
                FadeOut();
            }
        }

        #endregion Update Text

        #region Fade

        public void FadeIn()
        {   
            if (alphaTween == null || isTweening)
            {
                return;
            }

            isTweening = true;
            isFadeOut = false;

            alphaTween.from = 0;
            alphaTween.to = 1;
            alphaTween.enabled = true;
            alphaTween.ResetToBeginning();
            alphaTween.PlayForward();
        }

        public void FadeOut()
        {
            if (alphaTween == null || isTweening)
            {
                return;
            }

            isTweening = true;
            isFadeOut = true;

            if (alphaTween.onFinished.Count == 0)
            {
                EventDelegate.Add(alphaTween.onFinished, OnEndTweenAlpha, true);
            }

            alphaTween.from = 1;
            alphaTween.to = 0;
            alphaTween.enabled = true;
            alphaTween.ResetToBeginning();
            alphaTween.PlayForward();
        }

        /// <summary>
        /// The end of a fade-in starts the display countdown from durationTime. The end of a
        /// fade-out finishes the state only if the subtitle just shown is the last one. For
        /// example, with three subtitles of durationTime 4, each stays fully visible for about 4 s
        /// and the state finishes after index 2 fades out.
        /// </summary>
        private void OnEndTweenAlpha()
        {
            if (isFadeOut)
            {
                // 모든 글자들이 보여진 경우.
                if (currentIndex == subtitle.Length - 1)
                {
                    Finish();
                }
            }
            else
            {
                endTime = subtitle[currentIndex].durationTime;
            }

            isTweening = false;
        }

        #endregion Fade
    }
}
