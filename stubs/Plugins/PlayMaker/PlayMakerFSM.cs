// Stand-in for PlayMaker: PlayMakerFSM, the component that holds an Fsm and runs it — started on Start,
// stepped on Update and LateUpdate while the component is enabled.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	[SerializeField]
	Fsm fsm = new Fsm();

	public Fsm Fsm
	{
		get
		{
			Adopt();
			return fsm;
		}
	}

	public string FsmName
	{
		get { return Fsm.Name; }
		set { Fsm.Name = value; }
	}

	public FsmState[] FsmStates { get { return Fsm.States; } }

	public string ActiveStateName { get { return Fsm.ActiveStateName; } }

	public void SendEvent(string eventName)
	{
		Fsm.Event(eventName);
	}

	// A copied component may still share the original's Fsm or its states; it then takes its own copy.
	void Adopt()
	{
		if (fsm == null) fsm = new Fsm();
		if (!fsm.CanAdopt(this)) fsm = fsm.Copy();
		fsm.Init(this);
	}

	void Awake()
	{
		Adopt();
	}

	void Start()
	{
		Fsm.Start();
	}

	void Update()
	{
		Fsm.Update();
	}

	void LateUpdate()
	{
		Fsm.LateUpdate();
	}

	void OnDestroy()
	{
		if (fsm != null && ReferenceEquals(fsm.Owner, this)) fsm.Release();
	}
}
