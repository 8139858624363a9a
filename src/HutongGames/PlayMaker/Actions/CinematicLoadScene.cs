/*
 * Stores sceneName in StageManager.CinematicName, shows the loading screen in its Cinematic mode
 * and finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("씬 로드")]
    public class CinematicLoadScene : FsmStateAction
    {
        public string sceneName;

        public override void OnEnter()
        {
            // 씬 로드
            StageManager.CinematicName = sceneName;
            LoadingScreen.Instance.Show(LoadingType.Cinematic);
            Finish();
        }
    }
}
