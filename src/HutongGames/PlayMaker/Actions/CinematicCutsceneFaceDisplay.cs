/*
 * Puts a speaker portrait into a slot of the cutscene UI in one step. OnEnter picks the cinematic
 * UI's cutscene view, or the tutorial manager's when there is no cinematic UI, and shows it. It
 * then passes the slot, unit, face type and side to SetFaceIcon and finishes right away.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Camera)]
    [Tooltip("시나리오 연출 컷씬 초상화 컨트롤")]
    public class CinematicCutsceneFaceDisplay : FsmStateAction
    {
        [Tooltip("초상화 슬롯 인덱스")]
        public int slotIndex = 0;

        [Tooltip("대화창 초상화 위치")]
        public FacePosition facePosition = FacePosition.Left;

        [Tooltip("화자의 표정")]
        public FaceType faceType;

        [Tooltip("영웅 or 몬스터 타입")]
        public ClientGameDefine.UnitType unitType = ClientGameDefine.UnitType.Hero;

        [Tooltip("영웅 or 몬스터의 UniqueID")]
        public int uniqueID = 1;

        private CinematicUICutscene cutsceneUI = null;

        public override void OnEnter()
        {
            Initialize();

            DisplayFace();
        }
        void Initialize()
        {
            if (CinematicUI.Instance != null)
            {
                cutsceneUI = CinematicUI.Instance.cutsceneUI;
            }
            else if (TutorialManager.Instance != null)
            {
                cutsceneUI = TutorialManager.Instance.cutsceneUI;
            }

            if (cutsceneUI != null)
            {
                cutsceneUI.gameObject.SetActive(true);
            }
        }
        public void DisplayFace()
        {
            if (cutsceneUI != null)
            {
                cutsceneUI.SetFaceIcon(slotIndex, uniqueID, faceType, unitType, facePosition);
            }

            // Finish is called even without a cutscene UI, so the state never stalls here.
            Finish();
        }
    }
}
