/*
 * A PlayMaker state action that turns a post effect on or off on the main camera. Grayscale goes
 * through MainActorEffect, using settings held in a static MainActorEffectInfo shared by all
 * instances, and pushes the target units' renderers as main actors. It finishes in OnEnter once a
 * MainActorEffect is found. SepiaTone sets an AmplifyColorEffect lookup texture, then ramps
 * BlendAmount over playTime in OnUpdate before finishing. A static list records which effect types
 * are currently on, across all instances.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Post 이펙트")]
    public class CinematicPostEffect : FsmStateAction
    {
        public CinematicPostEffectType effectType;      // 후처리 효과 종류
        public OnOff onOff;
        public bool allLayer;
        public GameObject[] targetObject; // 필터 적용 대상
        AmplifyColorEffect amplifyColorEffect;

        float elapseTime;   // 경과시간

        // grayscale
        public float playTime = 3;
        public float maxStrength = 0.94f;
        public float fadeFrame = 30;
        public float brightness = 0.3f;

        // effect List
        static List<CinematicPostEffectType> effectList = new List<CinematicPostEffectType>();
        /// <summary>
        /// Static, so an Off action stops the effect with the same info object that an earlier On
        /// action filled.
        /// </summary>
        static MainActorEffectInfo mainActorEffectInfo = new MainActorEffectInfo();
        
        void Initialize()
        {
            elapseTime = 0;

            // 후처리 라이브러리 이펙트
            if (effectType == CinematicPostEffectType.SepiaTone)
            {   
                InitializeSepiatone(onOff);
            }
            else if(effectType == CinematicPostEffectType.Grayscale)
            {
                InitializeGrayscale(onOff);
            } 

            // The list is updated after the effect-specific setup, so InitializeGrayscale still
            // sees the list as it was before this action.
            if ( onOff == OnOff.On )
            {
                effectList.Add(effectType);
            }
            else
            {
                effectList.RemoveAll(e => e == effectType);
            }
        }

        #region InitializeEffect

        void InitializeGrayscale(OnOff _onOff)
        {
            MainActorEffect mainActorEffect = Camera.main.GetComponent<MainActorEffect>();
            if (mainActorEffect == null)
            {
                return;
            }

            if (_onOff == OnOff.On)
            {
                mainActorEffectInfo.mainActorEffectType = MainActorEffect.MainActorEffectType.GRAYSCALE;
                mainActorEffectInfo.maxStrength = this.maxStrength;
                mainActorEffectInfo.fadeFrame = this.fadeFrame;
                mainActorEffectInfo.brightness = this.brightness;
                mainActorEffectInfo.allLayer = this.allLayer;

                // A second Grayscale On finds Grayscale already listed and does not restart the
                // effect, but still pushes its own targets.
                if ( !effectList.Contains(CinematicPostEffectType.Grayscale) )
                {
                    mainActorEffect.StartEffect(mainActorEffectInfo);
                }

                // Elements are dereferenced without a null check, so each must be set. Both body
                // and weapon renderers of each unit are registered.
                for (int i = 0; i < targetObject.Length; ++i)
                {
                    UnitCinematic unitCinematic = targetObject[i].GetComponentInChildren<UnitCinematic>();

                    if (unitCinematic == null)
                    {
                        continue;
                    }

                    if (unitCinematic.renderNodes != null)
                    {
                        Renderer[] unitRenderers = unitCinematic.renderNodes;

                        foreach (Renderer renderer in unitRenderers)
                        {
                            mainActorEffect.PushMainActor(renderer.gameObject);
                        }
                    }

                    if (unitCinematic.weaponRenderNodes != null)
                    {
                        Renderer[] weaponRenderers = unitCinematic.weaponRenderNodes;

                        foreach (Renderer renderer in weaponRenderers)
                        {
                            mainActorEffect.PushMainActor(renderer.gameObject);
                        }
                    }
                }
            }
            else
            {
                mainActorEffect.StopEffect(mainActorEffectInfo);           
            }

            Finish();
        }

        void InitializeSepiatone(OnOff _onOff)
        {
            if (_onOff == OnOff.On)
            {
                // Adds the component when the camera has none.
                amplifyColorEffect = Camera.main.gameObject.GetComponent<AmplifyColorEffect>();
                if (amplifyColorEffect == null)
                {
                    amplifyColorEffect = Camera.main.gameObject.AddComponent<AmplifyColorEffect>();
                }

                if (amplifyColorEffect == null)
                {
                    return;
                }

                amplifyColorEffect.enabled = true;
                // The texture is loaded from Resources each time the effect is turned on.
                amplifyColorEffect.LutTexture = Resources.Load("Textures/sepiatone") as Texture2D;
                amplifyColorEffect.BlendAmount = 1f;
            }
            else
            {
                // For Off, an instance that did not turn the effect on looks the component up on
                // the camera.
                if (amplifyColorEffect == null)
                {
                    amplifyColorEffect = Camera.main.gameObject.GetComponent<AmplifyColorEffect>();
                }

                if (amplifyColorEffect != null)
                {
                    amplifyColorEffect.BlendAmount = 0f;
                }
            }
        }

        #endregion

        #region MonoBehaviour

        public override void OnEnter()
        {
            Initialize();
        }

        public override void OnUpdate()
        {
            if ( effectType == CinematicPostEffectType.SepiaTone)
            {
                UpdateBlendAmount();
            }
        }

        void UpdateBlendAmount()
        {
            // Stops updating once the elapsed time passes playTime, or when no component is held.
            if (elapseTime > playTime || amplifyColorEffect == null)
            {
                return;
            }

            elapseTime += Time.deltaTime;

            float per = 1f;

            // On ramps BlendAmount down from 1 and Off ramps it up from 0. For example, with
            // playTime 3, at 1 s On gives about 0.667 and Off about 0.333.
            if (elapseTime < playTime)
            {
                per = elapseTime / playTime;
            }
            else
            {   
                // At the end, On leaves BlendAmount at 0 and Off disables the component; the state
                // then finishes.
                if (onOff == OnOff.On)
                {
                    amplifyColorEffect.BlendAmount = 0f;
                }
                else
                {
                   amplifyColorEffect.enabled = false;
                }           

                Finish();
                return;
            }

            if(onOff == OnOff.On)
            {
                amplifyColorEffect.BlendAmount = 1 - per; 
            }
            else
            {
               amplifyColorEffect.BlendAmount = per;
            }
        }

        #endregion MonoBehaviour
    }
}
