/*
 * Plays a whole-screen effect in the cutscene UI: either a shake of shakeAmount or a flicker in
 * flickeringColor, each lasting playTime seconds. OnEnter fetches the cinematic UI's cutscene
 * view, shows it, and hands the effect together with this action to it. The action itself never
 * calls Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Camera)]
    [Tooltip("시나리오 연출 컷씬 초상화 출력")]
    public class CinematicCutsceneEffect : FsmStateAction
    {
        public enum EffectType
        {
            Shake = 0,
            Flickering,
        }
        public EffectType type = EffectType.Shake;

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

            Play();
        }
        void Initialize()
        {
            if (CinematicUI.Instance == null)
            {
                return;
            }

            // Without a cinematic UI this returns early and keeps any cutscene UI held from an
            // earlier entry.
            cutsceneUI = CinematicUI.Instance.cutsceneUI;
            cutsceneUI.gameObject.SetActive(true);
        }
        void Play()
        {
            if (type == EffectType.Shake)
            {
                PlayShake();
            }
            else if (type == EffectType.Flickering)
            {
                PlayFlickering();
            }
        }
        void PlayShake()
        {
            // A null cutscene UI plays nothing.
            if (cutsceneUI != null)
            {
                cutsceneUI.ShakeScreen(this, shakeAmount, playTime);
            }
        }
        void PlayFlickering()
        {
            if (cutsceneUI != null)
            {
                cutsceneUI.FlickeringScreen(this, flickeringColor, playTime);
            }
        }
    }
}
