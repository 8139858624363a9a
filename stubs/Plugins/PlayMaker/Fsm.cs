// Stand-in for PlayMaker (HutongGames.PlayMaker): Fsm, the state machine a PlayMakerFSM component runs.
// It enters its start state when started, steps the active state's unfinished actions each frame,
// raises FINISHED when all of them have finished, and on an event follows the active state's
// transition of that name: OnExit on the old state's actions, then OnEnter on the new state's.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	[Serializable]
	public class Fsm
	{
		/// <summary>State changes allowed in one frame before the FSM is taken to be looping and stops.</summary>
		const int MaxSwitchesPerFrame = 1000;

		static readonly List<Fsm> fsmList = new List<Fsm>();

		public string Name = "FSM";
		public string StartState = string.Empty;
		FsmState[] states = new FsmState[0];

		[NonSerialized] PlayMakerFSM owner;
		[NonSerialized] FsmState activeState;
		[NonSerialized] FsmState previousActiveState;
		[NonSerialized] bool started;
		[NonSerialized] bool finished;
		[NonSerialized] int switchFrame = -1;
		[NonSerialized] int switchCount;

		/// <summary>Every FSM whose component is alive.</summary>
		public static List<Fsm> FsmList { get { return fsmList; } }

		public FsmState[] States
		{
			get { return states; }
			set
			{
				states = value ?? new FsmState[0];
				AttachStates();
			}
		}

		public PlayMakerFSM Owner { get { return owner; } }

		public GameObject GameObject { get { return owner == null ? null : owner.gameObject; } }

		public FsmState ActiveState { get { return activeState; } }

		public string ActiveStateName { get { return activeState == null ? string.Empty : activeState.Name; } }

		/// <summary>The state that was active before the last state change (null before the first).</summary>
		public FsmState PreviousActiveState { get { return previousActiveState; } }

		public bool Started { get { return started; } }

		/// <summary>True once Stop has been called.</summary>
		public bool Finished { get { return finished; } }

		/// <summary>
		/// True when this FSM may be taken over by component as it is: it is already component's, or it
		/// is fresh (belongs to no other component and its states to no other FSM). A copied component
		/// can arrive holding a field-by-field copy that still shares the original's states; that one
		/// needs a Copy of its own.
		/// </summary>
		internal bool CanAdopt(PlayMakerFSM component)
		{
			if (fsmList.Contains(this) && !ReferenceEquals(owner, component)) return false;
			foreach (FsmState s in states)
			{
				if (s != null && s.Fsm != null && s.Fsm != this) return false;
			}
			return true;
		}

		internal void Init(PlayMakerFSM component)
		{
			if (ReferenceEquals(owner, component) && fsmList.Contains(this)) return;
			owner = component;
			AttachStates();
			if (!fsmList.Contains(this)) fsmList.Add(this);
		}

		internal void Release()
		{
			fsmList.Remove(this);
		}

		/// <summary>A copy with its own states and actions, for a copied component.</summary>
		internal Fsm Copy()
		{
			Fsm copy = (Fsm)MemberwiseClone();
			copy.owner = null;
			copy.activeState = null;
			copy.previousActiveState = null;
			copy.started = false;
			copy.finished = false;
			copy.states = new FsmState[states.Length];
			for (int i = 0; i < states.Length; i++)
			{
				FsmState s = states[i];
				if (s == null) continue;
				FsmState cs = new FsmState(s.Name);
				cs.Transitions = (FsmTransition[])s.Transitions.Clone();
				FsmStateAction[] actions = new FsmStateAction[s.Actions.Length];
				for (int j = 0; j < actions.Length; j++)
				{
					actions[j] = s.Actions[j] == null ? null : s.Actions[j].CloneAction();
				}
				cs.Actions = actions;
				copy.states[i] = cs;
			}
			return copy;
		}

		void AttachStates()
		{
			foreach (FsmState s in states)
			{
				if (s != null) s.Attach(this);
			}
		}

		public FsmState GetState(string stateName)
		{
			foreach (FsmState s in states)
			{
				if (s != null && s.Name == stateName) return s;
			}
			return null;
		}

		/// <summary>Enters the start state (the first state when StartState names none).</summary>
		public void Start()
		{
			if (started) return;
			started = true;
			finished = false;
			FsmState start = GetState(StartState);
			if (start == null && states.Length > 0) start = states[0];
			if (start != null) SwitchState(start);
		}

		public void Update()
		{
			FsmState state = activeState;
			if (!started || state == null) return;
			foreach (FsmStateAction action in state.Actions)
			{
				if (action == null || action.Finished) continue;
				action.OnUpdate();
				if (activeState != state) return;
			}
			CheckFinished(state);
		}

		public void LateUpdate()
		{
			FsmState state = activeState;
			if (!started || state == null) return;
			foreach (FsmStateAction action in state.Actions)
			{
				if (action == null || action.Finished) continue;
				action.OnLateUpdate();
				if (activeState != state) return;
			}
			CheckFinished(state);
		}

		/// <summary>Leaves the active state (its actions get OnExit) and runs nothing more.</summary>
		public void Stop()
		{
			FsmState state = activeState;
			activeState = null;
			finished = true;
			if (state != null)
			{
				previousActiveState = state;
				ExitState(state);
			}
		}

		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent == null) return;
			Event(fsmEvent.Name);
		}

		/// <summary>Follows the active state's transition for the named event; does nothing when it has none.</summary>
		public void Event(string eventName)
		{
			FsmState state = activeState;
			if (state == null) return;
			FsmTransition transition = state.FindTransition(eventName);
			if (transition == null) return;
			FsmState next = GetState(transition.ToState);
			if (next == null)
			{
				Debug.LogWarning("PlayMaker: " + Name + " has no state named '" + transition.ToState + "' (event " + eventName + ")");
				return;
			}
			SwitchState(next);
		}

		/// <summary>Sends the event to every PlayMakerFSM on the GameObject the target names.</summary>
		public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
		{
			if (fsmEvent == null) return;
			GameObject go = eventTarget == null ? GameObject : GetOwnerDefaultTarget(eventTarget.gameObject);
			if (go == null) return;
			foreach (PlayMakerFSM component in go.GetComponents<PlayMakerFSM>())
			{
				component.Fsm.Event(fsmEvent);
			}
		}

		/// <summary>The owner's GameObject for UseOwner, else the GameObject it names (null when none).</summary>
		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null) return null;
			if (ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner) return GameObject;
			return ownerDefault.GameObject == null ? null : ownerDefault.GameObject.Value;
		}

		/// <summary>Moves to the named state at once, as a transition would.</summary>
		public void SetState(string stateName)
		{
			FsmState next = GetState(stateName);
			if (next != null) SwitchState(next);
		}

		void SwitchState(FsmState next)
		{
			int frame = Time.frameCount;
			if (frame != switchFrame)
			{
				switchFrame = frame;
				switchCount = 0;
			}
			if (++switchCount > MaxSwitchesPerFrame)
			{
				Debug.LogError("PlayMaker: " + Name + " changed state more than " + MaxSwitchesPerFrame + " times in one frame; stopped at " + next.Name);
				Stop();
				return;
			}

			FsmState old = activeState;
			if (old != null)
			{
				activeState = null;
				ExitState(old);
				previousActiveState = old;
			}
			EnterState(next);
		}

		void ExitState(FsmState state)
		{
			foreach (FsmStateAction action in state.Actions)
			{
				if (action != null) action.OnExit();
			}
		}

		void EnterState(FsmState state)
		{
			activeState = state;
			foreach (FsmStateAction action in state.Actions)
			{
				if (action != null) action.Begin();
			}
			foreach (FsmStateAction action in state.Actions)
			{
				if (action == null) continue;
				action.OnEnter();
				if (activeState != state) return;
			}
			CheckFinished(state);
		}

		void CheckFinished(FsmState state)
		{
			if (activeState == state && state.AllActionsFinished())
			{
				Event(FsmEvent.Finished);
			}
		}
	}
}
