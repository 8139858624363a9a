// Stand-in for PlayMaker (HutongGames.PlayMaker): FsmState (a named state holding its actions and the
// transitions that leave it on an event) and FsmTransition.
using System;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Holds a state's actions and event-named transitions; Attach binds it and its actions to an
	/// Fsm, FindTransition takes the first name match, and AllActionsFinished skips null actions.
	/// </summary>
	[Serializable]
	public class FsmTransition
	{
		public FsmEvent FsmEvent;
		public string ToState;

		public FsmTransition() { }

		public FsmTransition(string eventName, string toState)
		{
			FsmEvent = new FsmEvent(eventName);
			ToState = toState;
		}

		public string EventName { get { return FsmEvent == null ? string.Empty : FsmEvent.Name; } }
	}

	[Serializable]
	public class FsmState
	{
		public string Name;
		FsmStateAction[] actions = new FsmStateAction[0];
		public FsmTransition[] Transitions = new FsmTransition[0];

		[NonSerialized]
		Fsm fsm;

		public FsmState() { Name = string.Empty; }

		public FsmState(string name, params FsmStateAction[] actions)
		{
			Name = name ?? string.Empty;
			Actions = actions;
		}

		public Fsm Fsm { get { return fsm; } }

		public FsmStateAction[] Actions
		{
			get { return actions; }
			set
			{
				actions = value ?? new FsmStateAction[0];
				if (fsm != null) Attach(fsm);
			}
		}

		/// <summary>Adds a transition: on the event named eventName, go to the state named toState.</summary>
		public FsmState AddTransition(string eventName, string toState)
		{
			FsmTransition[] grown = new FsmTransition[Transitions.Length + 1];
			Array.Copy(Transitions, grown, Transitions.Length);
			grown[Transitions.Length] = new FsmTransition(eventName, toState);
			Transitions = grown;
			return this;
		}

		internal void Attach(Fsm owner)
		{
			fsm = owner;
			foreach (FsmStateAction action in actions)
			{
				if (action != null) action.Attach(owner, this);
			}
		}

		internal FsmTransition FindTransition(string eventName)
		{
			foreach (FsmTransition t in Transitions)
			{
				if (t != null && t.EventName == eventName) return t;
			}
			return null;
		}

		internal bool AllActionsFinished()
		{
			foreach (FsmStateAction action in actions)
			{
				if (action != null && !action.Finished) return false;
			}
			return true;
		}

		public override string ToString() { return Name; }
	}
}
