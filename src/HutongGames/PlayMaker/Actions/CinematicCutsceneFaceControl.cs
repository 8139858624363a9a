/*
 * Applies one animation, chosen by type, to the portrait in slotIndex of the cinematic cutscene
 * UI, and passes this action along with it. OnEnter looks up the UI and finishes at once when
 * there is none. Otherwise Play dispatches to a helper that forwards the matching fields, and the
 * action does not finish itself. Which fields matter depends on type: destSlotIndex only for
 * MoveTo, direction for the slides, shakeAmount for Shake, flickeringColor for Flickering and
 * emoticon for Emoticon, while playTime goes to all.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Camera)]
    [Tooltip("시나리오 연출 컷씬 초상화 출력")]
    public class CinematicCutsceneFaceControl : FsmStateAction
    {
        /// <summary>
        /// Each value from FadeIn through Emoticon has its own branch in Play.
        /// </summary>
        public enum ControlType
        {
            FadeIn = 0,
            FadeOut,
            SlideIn,
            SlideOut,
            MoveTo,
            DownUp,
            UpDown,
            Expansion,
            Shake,
            Flickering,
            Emoticon,
        }
        public ControlType type = ControlType.FadeIn;

        [Tooltip("초상화 슬롯 인덱스")]
        public int slotIndex = 0;

        /// <summary>
        /// Read only by MoveTo, as the slot the portrait moves to.
        /// </summary>
        [Tooltip("이동 목적지 슬롯 인덱스")]
        public int destSlotIndex = 0;

        [Tooltip("슬라이드 방향")]
        public ClientGameDefine.SlideDirection direction;

        [Tooltip("이모티콘")]
        public ClientGameDefine.Emoticon emoticon;

        private CinematicUICutscene cutsceneUI = null;
        

        [Tooltip("PlayTime")]
        public float playTime = 0.5f;
        [Tooltip("점멸 컬러")]
        public Color flickeringColor = Color.red;

        [Tooltip("Shake 강도")]
        public float shakeAmount = 5.0f;

        public override void OnEnter()
        {
            Initialize();

            if (cutsceneUI == null)
            {
                Finish();
                return;
            }

            Play();
        }
        void Initialize()
        {
            // Only the cinematic UI is used here, not the tutorial fallback. Without it the
            // action finishes at once without playing.
            if (CinematicUI.Instance == null)
            {
                cutsceneUI = null;
                return;
            }

            cutsceneUI = CinematicUI.Instance.cutsceneUI;
        }
        void Play()
        {
            // Paired types share one UI call: FadeIn and FadeOut pass true and false to FadeFace,
            // and SlideIn and SlideOut do the same with SlideFace.
            if (type == ControlType.FadeIn)
            {
                PlayFadeIn();
            }
            else if (type == ControlType.FadeOut)
            {
                PlayFadeOut();
            }
            else if (type == ControlType.SlideIn || type == ControlType.SlideOut)
            {
                PlaySlide(type);
            }
            else if (type == ControlType.MoveTo)
            {
                PlayMoveTo();
            }
            else if (type == ControlType.DownUp)
            {
                PlayDownUp();
            }
            else if (type == ControlType.UpDown)
            {
                PlayUpDown();
            }
            else if (type == ControlType.Expansion)
            {
                PlayExpansion();
            }
            else if (type == ControlType.Shake)
            {
                PlayShake();
            }
            else if (type == ControlType.Flickering)
            {
                PlayFlickering();
            }
            else if (type == ControlType.Emoticon)
            {
                PlayEmoticon();
            }
        }
        void PlayFadeIn()
        {
            if (cutsceneUI != null)
            {
                cutsceneUI.FadeFace(this, slotIndex, true, playTime);
            }
        }
        void PlayFadeOut()
        {
            if (cutsceneUI != null)
            {
                cutsceneUI.FadeFace(this, slotIndex, false, playTime);
            }
        }
        void PlaySlide(ControlType _type)
        {
            if (cutsceneUI != null)
            {
                if (type == ControlType.SlideIn)
                {
                    cutsceneUI.SlideFace(this, direction, slotIndex, true, playTime);
                }
                else if (type == ControlType.SlideOut)
                {
                    cutsceneUI.SlideFace(this, direction, slotIndex, false, playTime);
                }
            }
        }
        void PlayMoveTo()
        {
            if (cutsceneUI != null)
            {
                cutsceneUI.MoveFace(this, slotIndex, destSlotIndex, playTime);
            }
        }
        void PlayExpansion()
        {
            if (cutsceneUI != null)
            {
                cutsceneUI.ExpansionFace(this, slotIndex, playTime);
            }
        }
        void PlayShake()
        {
            if (cutsceneUI != null)
            {
                cutsceneUI.ShakeFace(this, slotIndex, shakeAmount, playTime);
            }
        }
        /// <summary>
        /// DownUp passes true and UpUp's counterpart UpDown passes false to the same DownUpFace
        /// call.
        /// </summary>
        void PlayDownUp()
        {
            if (cutsceneUI != null)
            {
                cutsceneUI.DownUpFace(this, slotIndex, true, playTime);
            }
        }
        void PlayUpDown()
        {
            if (cutsceneUI != null)
            {
                cutsceneUI.DownUpFace(this, slotIndex, false, playTime);
            }
        }
        void PlayFlickering()
        {
            if (cutsceneUI != null)
            {
                cutsceneUI.FlickeringFace(this, slotIndex, flickeringColor, playTime);
            }
        }
        /// <summary>
        /// Sends the chosen emoticon for slotIndex, with playTime as its length.
        /// </summary>
        void PlayEmoticon()
        {
            if (cutsceneUI != null)
            {
                cutsceneUI.DisplayEmoticon(this, slotIndex, emoticon, playTime);
            }
        }
    }
}
