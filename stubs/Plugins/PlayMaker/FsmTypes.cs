// Stand-in for PlayMaker (HutongGames.PlayMaker): the value holders an action's fields use — events,
// event targets, the owner-or-other GameObject choice, a GameObject variable and an animation curve.
using System;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// A named event. Transitions match events by name, so two FsmEvent objects with the same name
	/// are the same event to a state.
	/// </summary>
	[Serializable]
	public class FsmEvent
	{
		/// <summary>The event a state raises when every one of its actions has called Finish.</summary>
		public static readonly FsmEvent Finished = new FsmEvent("FINISHED");

		public string Name;

		public FsmEvent() { Name = string.Empty; }
		public FsmEvent(string name) { Name = name ?? string.Empty; }

		public override string ToString() { return Name; }
	}

	/// <summary>A GameObject held by an FSM variable.</summary>
	[Serializable]
	public class FsmGameObject
	{
		public string Name = string.Empty;
		public GameObject Value;

		public FsmGameObject() { }
		public FsmGameObject(GameObject value) { Value = value; }
	}

	public enum OwnerDefaultOption
	{
		UseOwner,
		SpecifyGameObject
	}

	/// <summary>
	/// Either the FSM's own GameObject (UseOwner) or the one it names (SpecifyGameObject); see
	/// Fsm.GetOwnerDefaultTarget.
	/// </summary>
	[Serializable]
	public class FsmOwnerDefault
	{
		public OwnerDefaultOption OwnerOption = OwnerDefaultOption.UseOwner;
		public FsmGameObject GameObject = new FsmGameObject();

		public FsmOwnerDefault() { }

		public FsmOwnerDefault(GameObject specified)
		{
			OwnerOption = OwnerDefaultOption.SpecifyGameObject;
			GameObject = new FsmGameObject(specified);
		}
	}

	/// <summary>
	/// Where Fsm.Event(FsmEventTarget, FsmEvent) sends an event: to every PlayMakerFSM on the
	/// GameObject that gameObject resolves to (the owner itself by default).
	/// </summary>
	[Serializable]
	public class FsmEventTarget
	{
		public FsmOwnerDefault gameObject = new FsmOwnerDefault();
	}

	[Serializable]
	public class FsmAnimationCurve
	{
		public AnimationCurve curve = new AnimationCurve();
	}
}
