/*
 * Plays or stops cinematic sound through SoundManager and finishes in OnEnter. BGM plays by name
 * with the loop flag. Effect and Voice play as one-shot clips from the bundle path
 * sound/<bundleName>.abd, so bundleName "npc" gives "sound/npc.abd".
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("시나리오 연출 사운드")]
    public class CinematicSound : FsmStateAction
    {
        public CinematicSoundType type;
        public CinematicSoundAction action;

        public string soundName;

        public string bundleName;

        /// <summary>
        /// Used only when a BGM is played.
        /// </summary>
        public bool isLoop;

        public override void OnEnter()
        {
            if ( action == CinematicSoundAction.Stop)
            {
                // Only BGM is stopped; for the Effect and Voice types, Stop just finishes.
                if (type == CinematicSoundType.BGM)
                {
                    SoundManager.Instance.StopBGM();
                }
                // Stop finishes here without playing anything.
                Finish();
                return;
            }

            if (type == CinematicSoundType.BGM)
            {
                SoundManager.Instance.PlayBGM(soundName, isLoop);
            }
            else if (type == CinematicSoundType.Effect)
            {
                SoundManager.Instance.PlayOneShotByAB("sound/" + bundleName + ".abd", soundName, SoundManager.SoundType.Effect);
            }
            else if (type == CinematicSoundType.Voice)
            {
                SoundManager.Instance.PlayOneShotByAB("sound/" + bundleName + ".abd", soundName, SoundManager.SoundType.Voice);
            }

            Finish();
        }
    }
}
