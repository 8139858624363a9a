/*
 * Runs a PlayMaker action that loads a scene from an asset bundle through AssetBundleManager, with
 * an optional fade to black before the load and a fade back after it. OnEnter either starts the
 * FadeOut phase or loads at once. OnLateUpdate counts down fadeInOutTime during the two fade
 * phases. ChangePhase sets up each phase on entry. The load callback, OnCompleteAddScene, then
 * moves to FadeIn or finishes the action directly.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 맵 추가
	/// </summary>
	[ActionCategory(ActionCategory.Camera)]
	[Tooltip("맵 추가")]
	public class CinematicAddMap : FsmStateAction
	{
		// 시네마틱 씬이름
		public	string sceneName;
		// 시네마틱 씬이 속한 번들이름
		public	string bundleName;
		public	bool	useFade = true;
		public  float	fadeTime = 2.0f;

		/// <summary>
		/// Countdown for the current fade phase. It is set to half of fadeTime each time FadeOut or
		/// FadeIn begins.
		/// </summary>
		private	float	fadeInOutTime;

		enum ChangeMapPhase
		{
			None,
			FadeOut,
			Change,
			FadeIn,
			End
		}

		private	ChangeMapPhase phase;

		public override void OnEnter()
		{
			// A zero fadeTime is replaced with 3 on the field itself, so each half-fade then lasts
			// 1.5 seconds.
			if (fadeTime == 0.0f)
			{
				fadeTime = 3.0f;
			}

			if (useFade == true)
			{
				ChangePhase(ChangeMapPhase.FadeOut);
			}
			else
			{
				ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadLevelByPlayMaker(bundleName, sceneName, OnCompleteAddScene, true);
			}
		}

		/// <summary>
		/// 씬이 정상적으로 로딩됬을때 호출될 콜백 함수
		/// </summary>
		private bool	OnCompleteAddScene( Object _obj, string _bundleName )
		{
			if (useFade == false)
			{
				Finish();
			}
			else
			{
				ChangePhase(ChangeMapPhase.FadeIn);
			}
			return true;
		}

		public override void OnLateUpdate()
		{
			if(phase == ChangeMapPhase.FadeOut)
			{
				fadeInOutTime -= Time.deltaTime;
                // The Change phase has no timer here. The action waits in Change until the load
                // callback moves it on to FadeIn.
                if(fadeInOutTime < 0.0f)
                {
                    ChangePhase( ChangeMapPhase.Change );
                }
			}
			else if(phase == ChangeMapPhase.FadeIn)
			{
				fadeInOutTime -= Time.deltaTime;
				if(fadeInOutTime < 0.0f)
				{
					ChangePhase(ChangeMapPhase.End);
				}
			}
		}

		private void	ChangePhase( ChangeMapPhase _phase )
		{
			// Entering the phase it is already in does nothing, so repeated calls do not restart a
			// fade or a load.
			if (phase == _phase)
			{
				return;
			}

			phase = _phase;
			if (phase == ChangeMapPhase.FadeOut)
			{
				// Each fade takes half of fadeTime; the default of 2.0 gives 1.0 second out and
				// 1.0 second in.
				fadeInOutTime = fadeTime / 2.0f;
				Texture2D black = (Texture2D)Resources.Load("Textures/UI_Black",typeof(Texture2D));
				if(black != null) iTween.CameraFadeAdd(black,200);			//화면 전체 가드
				iTween.CameraFadeTo(1.0f, fadeInOutTime);
			}
			else if (phase == ChangeMapPhase.Change)
			{
				ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadLevelByPlayMaker(bundleName, sceneName, OnCompleteAddScene, true);
			}
			else if (phase == ChangeMapPhase.FadeIn)
			{
				fadeInOutTime = fadeTime / 2.0f;
				iTween.CameraFadeTo(0.0f, fadeInOutTime);
			}
			else if (phase == ChangeMapPhase.End)
			{
				Finish();
			}
		}
	}
}
