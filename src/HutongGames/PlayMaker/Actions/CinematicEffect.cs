/*
 * A PlayMaker state action that plays or stops a named effect taken from
 * CinematicWithPlayMaker.GetEffect. The effect goes on the owner, on a named child node of the
 * owner, or on the screen-effect camera, or it plays while the owner flies toward a target.
 * Looping effects are recorded in a static dictionary keyed by the owner's name and shared by
 * every instance, so a later Stop action with the same owner and effect name can find and stop
 * them. Unless OnEnter returns early, every type except MoveToTarget finishes at the end of
 * OnEnter. MoveToTarget keeps running, moving the owner each OnUpdate until it is within one unit
 * of the target, then applies the reaction and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("이펙트")]
    public class CinematicEffect : FsmStateAction
    {
        public string name;

        public string bundleName = "common";

        public CinematicEffectType type;

        public FsmOwnerDefault gameObject;

        /// <summary>
        /// Resolved from gameObject on each entry. If it is null, OnEnter returns without calling
        /// Finish.
        /// </summary>
        private GameObject linkNode;

        public ClientGameDefine.LinkNode unitLinkNode;

        public bool isLink;

        public Vector3 offset = Vector3.zero;

        public bool drawGizmo = true;

        /// <summary>
        /// Applied to the target's UnitCinematic when a MoveToTarget move ends: Damage calls
        /// OnDamage and Dead calls OnDead.
        /// </summary>
        public CinematicUnitReaction reaction;

        public FsmEventTarget targetObject;

        /// <summary>
        /// Resolved from targetObject in OnEnter. MoveToTarget steers toward it, and when it is
        /// null the distance check reports 0, so the move ends on the first update.
        /// </summary>
        private GameObject targetGameObject;

        public FsmEvent sendEvent;

        
        // Move Setting
        public float speed = 1;
        /// <summary>
        /// When set, ending a move stops the effect and deactivates the owner GameObject.
        /// </summary>
        public bool autoRemove = true;

        private Effect effect;

        /// <summary>
        /// Set by StartMoveEffect; OnUpdate does nothing until it is true.
        /// </summary>
        private bool moveEffectPlay;

        /// <summary>
        /// Static, so it is shared by all instances and outlives any single state. The key is the
        /// owner's name and the value is the looping effect started on it, so only one effect per
        /// owner name is held.
        /// </summary>
        static Dictionary<string, Effect> effectList = new Dictionary<string, Effect>();

        public override void OnEnter()
        {
            linkNode = Fsm.GetOwnerDefaultTarget(gameObject);
            if (linkNode == null)
            {
                return;
            }
            if (targetObject != null)
            {   
                targetGameObject = Fsm.GetOwnerDefaultTarget(targetObject.gameObject);
            }

            // Stop looks for an entry whose key is the owner's name and whose effect prefab has
            // the configured name. It stops that effect and removes its key; if nothing matches,
            // nothing is stopped.
            if (type == CinematicEffectType.Stop)
            {
                string effectKey = string.Empty;
                foreach (KeyValuePair<string, Effect> pair in effectList)
                {
                    if (pair.Key == linkNode.name
                        && pair.Value.prefab.name == name)
                    {
                        pair.Value.Stop();
                        effectKey = linkNode.name;
                        break;
                    }
                }
                effectList.Remove(effectKey);
            }
            else
            {
                // Effect 설정

                effect = CinematicWithPlayMaker.GetEffect(name);
                
                if (effect == null)
                {
                    return;
                }

                // Only looping effects are recorded for a later Stop. The first looping effect
                // registered for an owner name is kept; later ones still play but are not
                // recorded.
                if (effect.IsLoop() && effectList.ContainsKey(linkNode.name) == false)
                {
                    effectList.Add(linkNode.name, effect);
                }

                // Link plays on the owner's own transform, using the configured offset and link
                // flag.
                if (type == CinematicEffectType.Link
				    && linkNode != null)
                {
                    effect.linkOffset = offset;
                    effect.isLink = isLink;
                    effect.Play(linkNode.transform);
                }
                else if (type == CinematicEffectType.Unit
                    )
                {
                    if (linkNode == null)
                    {
                        return;
                    }

                    // Unit looks for a child named after the unitLinkNode value's ToString. When
                    // no such child is found, it falls back to the owner's transform.
                    Transform linkTransform = ClientGameDefine.FindChildTransform(linkNode.transform, unitLinkNode.ToString());
                    effect.isLink = isLink;
                    effect.linkOffset = offset;

                    if (linkTransform != null)
                    {
                        effect.Play(linkTransform);
                    }
                    else
                    {
                        effect.Play(linkNode.transform);
                    }
                }
                else if (type == CinematicEffectType.Screen)
                {
                    // Screen plays on the shared screen-effect camera. If that camera is null the
                    // effect is not played, but the action still finishes below.
                    if (CinematicWithPlayMaker.sceenEffectCamera != null)
                    {
                        effect.Play(CinematicWithPlayMaker.sceenEffectCamera.transform);
                    }
                }
                else if (type == CinematicEffectType.MoveToTarget)
                {
                    // MoveToTarget starts the effect on the owner and arms the per-frame move;
                    // finishing is left to OnMoveEnd.
                    effect.Play(linkNode.transform);
                    StartMoveEffect();
                }
            }            

            if (type != CinematicEffectType.MoveToTarget)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (type != CinematicEffectType.MoveToTarget || !moveEffectPlay)
            {
                return;
            }

            UpdateMoveEffect();
        }

        void StartMoveEffect()
        {
            // A zero speed would leave the owner in place, so it is replaced by 1. The field
            // itself is overwritten, so it stays 1 on later entries; negative values are kept.
            if (speed == 0)
            {
                speed = 1;
            }

            moveEffectPlay = true;
        }

        void UpdateMoveEffect()
        {
            float distance = CalculateDistanceToDestination();

            // Compares squared distance, so the threshold is 1 unit in true distance as well; the
            // move step below still runs on the frame that ends it when a target exists.
            if (distance < 1)
            {
                OnMoveEnd();
                if (targetGameObject == null)
                {
                    return;
                }
            }

            // Steps along the normalized direction by speed × deltaTime. For example, speed 3 at a
            // deltaTime of 0.02 moves 0.06 units this frame.
            Vector3 ownerPos = Owner.transform.position;
            Vector3 destinationPos = targetGameObject.transform.position;
            Vector3 directionVector = destinationPos - ownerPos;
            directionVector.Normalize();

            Owner.transform.localPosition = ownerPos + (directionVector * Time.deltaTime * speed);

            // Turns the owner to face the target after each step.
            Owner.transform.LookAt(targetGameObject.transform.position);
        }

        /// <summary>
        /// Returns the squared distance, or 0 when the target is missing, so the caller treats the
        /// move as ended.
        /// </summary>
        float CalculateDistanceToDestination()
        {
            if (Owner.transform == null
                || targetGameObject == null
                || targetGameObject.transform == null)
            {
                return 0;
            }

            Vector3 ownerPos = Owner.transform.position;
            Vector3 destinationPos = targetGameObject.transform.position;

            float sqrDistance = (ownerPos - destinationPos).sqrMagnitude;

            return sqrDistance;
        }

        /// <summary>
        /// Runs the target reaction first, then optionally stops the effect and hides the owner,
        /// then finishes the state.
        /// </summary>
        void OnMoveEnd()
        {
            ProcessTargetReaction();

            if (autoRemove)
            {
                if (effect != null)
                {
                    effect.Stop();
                }
                Owner.SetActive(false);
            }

            Finish();
        }

        /// <summary>
        /// Needs both the target reference and a UnitCinematic under the target; without either,
        /// neither the event nor the reaction is sent. The event is sent before the damage or death
        /// call.
        /// </summary>
        void ProcessTargetReaction()
        {
            if (targetObject == null || targetGameObject == null)
            {
                return;
            }

            UnitCinematic unitCinematic = targetGameObject.GetComponentInChildren<UnitCinematic>();

            if (unitCinematic == null)
            {
                return;
            }

            if (sendEvent != null)
            {
                Fsm.Event(targetObject, sendEvent);
            }

            if (reaction == CinematicUnitReaction.Damage)
            {
                unitCinematic.OnDamage();
            }
            else if (reaction == CinematicUnitReaction.Dead)
            {
                unitCinematic.OnDead();
            }
        }
    }
}
