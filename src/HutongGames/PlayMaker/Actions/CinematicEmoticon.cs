/*
 * A PlayMaker state action that shows an emoticon effect above a speaker for a set time. OnEnter
 * takes the position of the speaker's Link_Top child and converts it to screen coordinates,
 * through the UI camera's CameraPerspectiveEditor or else the main camera. It maps that point into
 * the cinematic UI root's space, plays the effect there and parents it under the CinematicUI
 * object. OnLateUpdate then counts down and finishes once the timer drops below zero. If the
 * speaker, Link_Top, the UI root, the effect or the UI camera is missing, the state finishes at
 * once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {

	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip("이모티콘")]
	public class CinematicEmoticon : FsmStateAction
    {
        /// <summary>
        /// Each value maps to one effect name and one bundle path through the two lookup methods
        /// below. Any value outside the listed ones yields an empty string.
        /// </summary>
        public enum EmoticonType
        {
            Surprise,
            Chaos,
            Agnoise,
            Anger,
            Joy,
            Question,
        }

        public EmoticonType type;

        public FsmOwnerDefault speaker;

        public float playTime = 2;

        public Vector3 offset = new Vector3(0, 0, 0);

        private float playTimer;

        #region Emoticon Effect

        /// <summary>
        /// Returns the name passed to CinematicWithPlayMaker.GetEffect; Agnoise maps to SC_Agonize.
        /// </summary>
        public string GetEmoticonEffectName(EmoticonType _type)
        {
            if (_type == EmoticonType.Surprise)
            {
                return "SC_Surprise";
            }
            else if (_type == EmoticonType.Chaos)
            {
                return "SC_Chaos";
            }
            else if (_type == EmoticonType.Agnoise)
            {
                return "SC_Agonize";
            }
            else if (_type == EmoticonType.Anger)
            {
                return "SC_Anger";
            }
            else if (_type == EmoticonType.Joy)
            {
                return "SC_Joy";
            }
            else if (_type == EmoticonType.Question)
            {
                return "SC_Question";
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the bundle path paired with each type, in the form emoticon/ followed by the
        /// effect name in lower case.
        /// </summary>
        public string GetEmoticonEffectBundleName(EmoticonType _type)
        {
            if (_type == EmoticonType.Surprise)
            {
                return "emoticon/sc_surprise";
            }
            else if (_type == EmoticonType.Chaos)
            {
                return "emoticon/sc_chaos";
            }
            else if (_type == EmoticonType.Agnoise)
            {
                return "emoticon/sc_agonize";
            }
            else if (_type == EmoticonType.Anger)
            {
                return "emoticon/sc_anger";
            }
            else if (_type == EmoticonType.Joy)
            {
                return "emoticon/sc_joy";
            }
            else if (_type == EmoticonType.Question)
            {
                return "emoticon/sc_question";
            }
            else
            {
                return string.Empty;
            }
        }  
        
        #endregion

		public override void OnEnter()
        {
            playTimer = playTime;

            GameObject speakerObj = Fsm.GetOwnerDefaultTarget(speaker);

            if (speakerObj == null)
            {
                Finish();
                return;
            }

            UIRoot uiRoot = CinematicUI.Instance.GetRoot();
            GameObject linkTop = ClientGameDefine.FindChildGameObject(speakerObj, "Link_Top");
            
            string effectName = GetEmoticonEffectName(type);
            Effect emoticonEffect = CinematicWithPlayMaker.GetEffect(effectName);

            Camera cinematicUICamera = CinematicUI.Instance.uiCamera;
            if (linkTop == null || uiRoot == null || emoticonEffect == null
               || cinematicUICamera == null)
            {
                Finish();
                return;
            }

            // The effect is placed by position rather than attached to the speaker, so it does not
            // follow the speaker afterwards.
            emoticonEffect.isLink = false;
            emoticonEffect.linkOffset = offset;

            Vector3 emoticonPos = Vector3.zero;
            CameraPerspectiveEditor curCameraEditor = cinematicUICamera.GetComponent<CameraPerspectiveEditor>();
            if(curCameraEditor != null)
            {
                emoticonPos = curCameraEditor.WorldToScreenPoint(linkTop.transform.position);
            }
            else
            {
                emoticonPos = Camera.main.WorldToScreenPoint(linkTop.transform.position);
            }

            // Shifts screen pixels so the screen centre becomes the origin, scales by
            // pixelSizeAdjustment into UI units and moves x 15 further left. For example, on a
            // 1280-wide screen with adjustment 1, x = 900 becomes (900 − 640) × 1 − 15 = 245.
            Vector3 position = new Vector3((emoticonPos.x - (Screen.width * 0.5f)) * uiRoot.pixelSizeAdjustment - 15,
                                            ((emoticonPos.y - (Screen.height * 0.5f)) * uiRoot.pixelSizeAdjustment),
                                           0);

            emoticonEffect.Play(position);

            // If Play produced no transform, the state finishes; a report is sent first when a
            // prefab was set.
            if (emoticonEffect.effectTransform == null)
            {
                if(emoticonEffect.prefab != null)
                {
                    Bugsnag.Notify( new System.InvalidOperationException(string.Format("{0} : {1}", "Dev Error Test", emoticonEffect.prefab.name)));
                }
                Finish();
                return;
            }

            if( CinematicUI.Instance.gameObject == null )
            {
                Bugsnag.Notify( new System.InvalidOperationException(string.Format("{0} : {1}", "Dev Error Test", "CinematicUI.Instance.gameObject")));
                Finish();
                return;
            }

            // Reparented under the CinematicUI object after Play, so the localPosition set next,
            // the mapped position plus offset, is in that object's space.
            emoticonEffect.effectTransform.parent = CinematicUI.Instance.gameObject.transform;
            emoticonEffect.effectTransform.localPosition = position + offset;
        }

		/// <summary>
		/// Counts down a working copy of playTime, so each entry of this state shows the icon for
		/// the full configured time.
		/// </summary>
		public override void OnLateUpdate()
        {
            playTimer -= Time.deltaTime;

            if (playTimer < 0)
            {
                Finish();
            }
        }

        public override void OnExit()
        {
        }
    }
}
