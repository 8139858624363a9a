/*
 * Makes the cinematic unit on the owner object either play an animation or attack a target unit,
 * then lets the state end when that animation's length has passed. OnEnter finds the
 * UnitCinematic, gives it the animation event list and the send/hit events, and stores the length
 * returned by PlayAnimation. OnLateUpdate counts that length down by frame time and calls Finish
 * when it reaches zero or below. GetModelName and GetAttackTargetModelName search the owner's or
 * target's PlayMakerFSM for a CinematicUnitSpawn action to report its name.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [Tooltip("유닛 액션")]
    [ActionCategory(ActionCategory.Script)]
    public class CinematicUnitAction : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        /// <summary>
        /// Cached owner object; GetGameObject fills it lazily and OnEnter refreshes it on every
        /// entry.
        /// </summary>
        GameObject go;

        public GameObject targetObject;
        public string attackAnimation;
        [Tooltip("공격 시 타겟의 리액션")]
        public CinematicUnitReaction reaction;
        [Tooltip("공격 시 카메라 셰이크 여부")]
        public bool cameraShake;
        public CinematicUnitActionType type = CinematicUnitActionType.Animation;
        public string unitAnimation = "battlestand";
        public string idleMotion = "battlestand";
        public FsmEvent sendEvent;
        public FsmEvent hitEvent;

        public CinematicAniEventInfo[] eventList;

        private UnitCinematic unit;
        /// <summary>
        /// Seconds left in the current animation. Zero or a negative value means this action will
        /// not call Finish itself.
        /// </summary>
        private float actionTime;

        public GameObject GetGameObject()
        {
            if (go == null)
            {
                go = Fsm.GetOwnerDefaultTarget(gameObject);
            }

            return go;
        }

        public override void OnEnter()
        {
            go = Fsm.GetOwnerDefaultTarget(gameObject);

            if (go == null)
            {
                return;
            }

            unit = go.GetComponentInChildren<UnitCinematic>();
            if (unit == null)
            {
                return;
            }

            // Passed by ref, so the unit gets this action's array before the animation starts and
            // can fire its events.
            unit.SetCinematicAnimationEvent(ref eventList);

            // A type other than Attack or Animation leaves actionTime unchanged from the previous
            // entry.
            if (type == CinematicUnitActionType.Attack)
            {
                actionTime = Attack();
            }
            else if (type == CinematicUnitActionType.Animation)
            {
                actionTime = Animation(unitAnimation);
            }

            unit.SendEvent = sendEvent;
            unit.HitEvent = hitEvent;
        }

        public override void OnLateUpdate()
        {
            // A missing unit or a failed start leaves actionTime at 0, so the state stays until
            // something else moves the FSM on.
            if (unit == null || actionTime == 0.0f)
                return;

            if (actionTime > 0.0f)
            {
                // Example: a 1.2-second animation at 60 fps finishes after about 72 frames, when
                // the remaining time first drops to zero or below.
                actionTime -= Time.deltaTime;
                if (actionTime <= 0.0f)
                    Finish();
            }
        }

        float Emoticon()
        {
            if (unit == null)
            {
                return 0.0f;
            }

            return 0.0f;
        }

        float Attack()
        {
            // Any missing piece returns 0, so the state does not finish by itself.
            if (unit == null || go == null || targetObject == null || CinematicWithPlayMaker.Instance == null)
            {
                return 0.0f;
            }

            UnitCinematic targetUnit = targetObject.GetComponentInChildren<UnitCinematic>();

            if (targetUnit == null)
            {
                return 0.0f;
            }

            // The target's reaction is set before the attack plays, so it is in place when the
            // unit's hit handling reads it.
            unit.IsAttackCameraShake = cameraShake;
            targetUnit.Reaction = reaction;

            // Turns the attacker toward the target before the attack animation starts.
            ClientUtilityDefine.LookAtTarget(go.transform, targetObject.transform);
            unit.TargetUnit = targetUnit;

            return unit.PlayAnimation(attackAnimation, 0.0f, idleMotion);
        }

        float Animation(string _animationName)
        {
            if (unit == null)
            {
                return 0.0f;
            }

            return unit.PlayAnimation(_animationName, 0.0f, idleMotion);
        }

        public string GetModelName()
        {
            string _modelName = string.Empty;

            GameObject _go = GetGameObject();
            if (_go != null)
            {
                PlayMakerFSM _fsm = _go.GetComponent<PlayMakerFSM>();
                if (_fsm != null)
                {
                    // Every action in every state is checked, so if several CinematicUnitSpawn
                    // actions exist, the name of the last one found is returned. The result is
                    // empty when none exists.
                    for (int i = 0; i < _fsm.FsmStates.Length; ++i)
                    {
                        FsmState _state = _fsm.FsmStates[i];

                        if (_state == null)
                            continue;

                        for (int j = 0; j < _state.Actions.Length; ++j)
                        {
                            FsmStateAction _action = _state.Actions[j];
                            if (_action == null)
                                continue;

                            CinematicUnitSpawn u = _action as CinematicUnitSpawn;
                            if (u == null)
                                continue;

                            _modelName = u.GetName();
                        }
                    }
                }
            }

            return _modelName;
        }

        public string GetAttackTargetModelName()
        {
            string _modelName = string.Empty;

            // A missed attack or a missing target reports no model name, so nothing is looked up
            // for the target.
            if (targetObject == null || reaction == CinematicUnitReaction.Miss)
            {
                return _modelName;
            }

            PlayMakerFSM _fsm = targetObject.GetComponent<PlayMakerFSM>();
            if (_fsm != null)
            {
                for (int i = 0; i < _fsm.FsmStates.Length; ++i)
                {
                    FsmState _state = _fsm.FsmStates[i];

                    if (_state == null)
                        continue;

                    for (int j = 0; j < _state.Actions.Length; ++j)
                    {
                        FsmStateAction _action = _state.Actions[j];
                        if (_action == null)
                            continue;

                        CinematicUnitSpawn u = _action as CinematicUnitSpawn;
                        if (u == null)
                            continue;

                        _modelName = u.GetName();
                    }
                }
            }

            return _modelName;
        }
    }
}
