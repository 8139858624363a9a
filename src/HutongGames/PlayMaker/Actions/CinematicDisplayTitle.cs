/*
 * Passes chapter, title, scene, the isEnd flag and playTime, with this action itself, to
 * CinematicUI's titleUI to play; with no CinematicUI the action finishes at once and shows
 * nothing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 제목 표시
	/// </summary>
	[Tooltip("제목 표시")]
	[ActionCategory(ActionCategory.ScriptControl)]
	public class CinematicDisplayTitle : FsmStateAction
	{
		#region Variable

		public string chapter;
		public string title;
		public string scene;
		public bool isEnd;
		public float playTime = 3.0f;

		private CinematicUITitle titleUI;
		#endregion


		public override void OnEnter()
		{

			Initialize();
			Play();
		}

		private void Initialize()
		{
			// Without a CinematicUI the action ends, and Play then does nothing.
			if (CinematicUI.Instance == null)
			{
				Finish();
				return;
			}

			titleUI = CinematicUI.Instance.titleUI;
		}

		private void Play()
		{
			if (CinematicUI.Instance == null)
			{
				return;
			}

			// Play checks Instance again because Initialize's early Finish does not stop OnEnter
			// from calling Play.
			titleUI.Play(this, chapter, title, scene, isEnd, playTime);
		}
	}
}
