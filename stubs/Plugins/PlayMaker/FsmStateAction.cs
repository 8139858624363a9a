// Stand-in for PlayMaker (HutongGames.PlayMaker): FsmStateAction, the base of every action a state runs.
// The FSM calls OnEnter when its state is entered, then OnUpdate / OnLateUpdate each frame until the
// action calls Finish, and OnExit when the state is left.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		Fsm fsm;
		FsmState state;
		bool finished;

		/// <summary>The FSM that runs this action (set when its state joins an FSM).</summary>
		public Fsm Fsm { get { return fsm; } }

		/// <summary>The state this action belongs to.</summary>
		public FsmState State { get { return state; } }

		/// <summary>The GameObject of the FSM's component.</summary>
		public GameObject Owner { get { return fsm == null ? null : fsm.GameObject; } }

		/// <summary>True once Finish has been called since the state was last entered.</summary>
		public bool Finished { get { return finished; } }

		internal void Attach(Fsm owner, FsmState ownerState)
		{
			fsm = owner;
			state = ownerState;
		}

		internal void Begin() { finished = false; }

		internal FsmStateAction CloneAction()
		{
			FsmStateAction copy = (FsmStateAction)MemberwiseClone();
			copy.fsm = null;
			copy.state = null;
			copy.finished = false;
			return copy;
		}

		public virtual void Reset() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnLateUpdate() { }
		public virtual void OnExit() { }

		/// <summary>
		/// Ends this action: it gets no more updates. When every action of the active state has
		/// finished, the state raises FINISHED (checked by the FSM after the call that finished it, or on
		/// its next frame when Finish came from elsewhere, e.g. a tween callback).
		/// </summary>
		public void Finish()
		{
			finished = true;
		}
	}
}
