/*
 * Moves a cinematic unit to a target point in one of three ways and keeps the PlayMaker state
 * unfinished until it arrives. OnEnter resolves the owner and its UnitCinematic, snaps the target
 * to the ground below it, and starts the chosen move. Normal and Jump hand the motion to iTween
 * and play animations, while Teleport hides the object and shows it again later. OnLateUpdate
 * polls for arrival each frame, then counts down the stop or landing clip before OnEndMove plays
 * the idle clip and finishes. The isArrived, jumpStart and timer fields carry this state from one
 * frame to the next.
 */
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Events)]
	[Tooltip("유닛 이동")]
	public class CinematicUnitMove : FsmStateAction
	{
		/// <summary>
		/// Compared against squared horizontal distance, so arrival happens within about 0.316
		/// units.
		/// </summary>
		private const float stopDistance = 0.1f;
		
		public FsmOwnerDefault gameObject;
		
		private GameObject go;
		public GameObject targetObject;
		
		public string moveMotion = "run01";
		public string stopMotion = "run02";
		public string idleMotion = "battlestand";

		public float speed;
		
		public ClientGameDefine.MoveType moveType;

		public iTween.EaseType easeType = iTween.EaseType.spring;
		
		private UnitCinematic unit;
		
		private bool isArrived;
		
		[Tooltip("텔레포트 이펙트")]
		public string startEffectName;
		[Tooltip("텔레포트 시간")]
		public float teleportTime = 1.0f;
		public string endEffectName;
		
		private bool jumpStart = false;
		
		public string startEffectBundleName = "common";
		public string endEffectBundleName = "common";
		
		private Vector3 targetPos = Vector3.zero;
		
		public bool drawGizmo = true;
		
		private RaycastHit hit = new RaycastHit();
		
		private float stopMotionTime;
		private float landingMotionTime;
		private float jumpHeight;
		private bool isJumpToUp;
		private float readyJumpMotionTime;
		private float jumpMotionTime;
		private float teleportTimer;
		
		/// <summary>
		/// Caches the owner on first call, so later calls skip the FSM lookup.
		/// </summary>
		public GameObject GetGameObject()
		{
			if(go == null)
			{
				go = Fsm.GetOwnerDefaultTarget(gameObject);
			}
			
			return go;
		}
		
		/// <summary>
		/// Scans every state of the owner's PlayMakerFSM for CinematicUnitSpawn actions; the last
		/// one found gives the name, and the result is empty when there is none.
		/// </summary>
		public string GetModelName()
		{
			string modelName = string.Empty;
			
			GameObject target = GetGameObject();
			
			if(target != null)
			{
				PlayMakerFSM fsm = go.GetComponent<PlayMakerFSM>();
				
				if(fsm != null)
				{
					for(int i=0;i<fsm.FsmStates.Length;i++)
					{
						FsmState state = fsm.FsmStates[i];
						
						if(state != null)
						{
							for(int j=0;j<state.Actions.Length;j++)
							{
								FsmStateAction action = state.Actions[j];
								
								if(action != null)
								{
									CinematicUnitSpawn spawn = action as CinematicUnitSpawn;
									if(spawn != null)
									{
										modelName = spawn.GetName();
									}
								}
							}
						}
					}
				}
			}
			
			return modelName;
		}
		
		/// <summary>
		/// Returns early, leaving the state unfinished, when there is no owner or no UnitCinematic
		/// in its children.
		/// </summary>
		public override void OnEnter()
		{
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			
			if(go == null)
			{
				return;
			}
			
			unit = go.GetComponentInChildren<UnitCinematic>();
			
			if(unit == null)
			{
				return;
			}
			
			if(targetObject != null)
			{
				targetPos = targetObject.transform.position;

				Vector3 p = targetObject.transform.position;

				// Uses the ground within 10 units below the target object; if nothing is hit, the
				// raw target position stays.
				if(Physics.Raycast(p, Vector3.down, out hit, 10.0f))
				{
					p.y = hit.point.y;
					targetPos = p;
				}
			}
			
			// Resets the arrival flags so that re-entering the state starts a fresh move.
			isArrived = false;
			stopMotionTime = 0f;
			landingMotionTime = 0f;

			if(moveType == ClientGameDefine.MoveType.Normal)
			{
				StartMove();
			}
			else if(moveType == ClientGameDefine.MoveType.Jump)
			{
				StartJump();
			}
			else if(moveType == ClientGameDefine.MoveType.Teleport)
			{
				StartTeleport();
			}
		}
		
		public override void OnLateUpdate()
		{
			if(isArrived == false)
			{
				if(moveType == ClientGameDefine.MoveType.Normal)
				{
					UpdateMove();
					UpdateHeight();
				}
				else if(moveType == ClientGameDefine.MoveType.Jump)
				{
					UpdateJump();
				}
				else if(moveType == ClientGameDefine.MoveType.Teleport)
				{
					UpdateTeleport();
				}
			}
			else
			{
				// After arrival, only one of the two timers is ever set, and its countdown delays
				// OnEndMove until the stop or landing clip has played.
				if(stopMotionTime > 0f)
				{
					stopMotionTime -= Time.deltaTime;
					
					if(stopMotionTime <= 0f)
					{
						OnEndMove();
					}
				}
				else if(landingMotionTime > 0f)
				{
					landingMotionTime -= Time.deltaTime;
					
					if(landingMotionTime <= 0f)
					{
						OnEndMove();
					}
				}
			}
		}
		
		/// <summary>
		/// Ignores height on both points so that ground snapping and jump arcs cannot block
		/// arrival. For example, an offset of (0.3, 5, 0.1) gives 0.09 + 0.01 = 0.1, which counts
		/// as arrived.
		/// </summary>
		private float CalculateDistanceToDestination()
		{
			Vector3 dir = go.transform.position;	
			dir.y = 0f;
			
			Vector3 dest = targetPos;
			dest.y = 0f;
			
			return (dir - dest).sqrMagnitude;
		}
		
		private void UpdateMove()
		{
			float dist = CalculateDistanceToDestination();
			
			// iTween drives the position, so this only checks for arrival, and the stop clip is
			// started once.
			if(unit != null && dist <= stopDistance)
			{
				if(moveType == ClientGameDefine.MoveType.Normal)
				{
					if(unit.CurrentAnimation != stopMotion)
					{
						PlayStopMotion();
					}
				}
				else if(moveType == ClientGameDefine.MoveType.Jump)
				{
					if(unit.CurrentAnimation != "jump04")
					{
						PlayLandingMotion();
					}
				}
				else
				{
					OnEndMove();
				}
			}
		}
		
		private void PlayStopMotion()
		{
			if(unit == null)
			{
				return;
			}
			
			isArrived = true;
			// Falls back to 0.3 seconds when the clip reports no length.
			stopMotionTime = unit.PlayAnimation(stopMotion, stopDistance);
			
			if(stopMotionTime <= 0f)
			{
				stopMotionTime = 0.3f;
			}
			
			// A looping stop clip would never end, so the move finishes at once.
			if(unit.modelAnimation[stopMotion].wrapMode == WrapMode.Loop)
			{
				OnEndMove();
			}
		}
		
		/// <summary>
		/// Steps through jump01 (ready), jump02 (for its clip length), jump03 (until within
		/// stopDistance), and then the landing clip. The current animation name holds the phase,
		/// and each phase is timed by its clip length.
		/// </summary>
		private void UpdateJump()
		{
			if(unit == null || jumpStart == false)
			{
				return;
			}
			
			if(unit.CurrentAnimation == "jump01")
			{
				readyJumpMotionTime -= Time.deltaTime;
				
				if(readyJumpMotionTime < 0f)
				{
					if(unit.CurrentAnimation != "jump02")
					{
						jumpMotionTime = unit.PlayAnimation("jump02");
					}
				}
			}
			else if(unit.CurrentAnimation == "jump02")
			{
				jumpMotionTime -= Time.deltaTime;

				if(jumpMotionTime < 0f)
				{
					if(unit.CurrentAnimation != "jump03")
					{
						unit.PlayAnimation("jump03");
					}
				}
			}
			else if(unit.CurrentAnimation == "jump03")
			{
				float dist = CalculateDistanceToDestination();
				
				if(dist <= stopDistance)
				{
					if(unit.CurrentAnimation != "jump04")
					{
						jumpStart = false;
						PlayLandingMotion();
					}
				}
			}
		}
		
		private void PlayLandingMotion()
		{
			if(unit == null)
			{
				return;
			}
			
			isArrived = true;
			landingMotionTime = unit.PlayAnimation("jump04", stopDistance);
			
			if(landingMotionTime <= 0f)
			{
				landingMotionTime = 0.3f;
			}
		}
		
		/// <summary>
		/// Casts from the current position, so the ground has to lie within 10 units below the
		/// pivot.
		/// </summary>
		private void UpdateHeight()
		{
			Vector3 p = go.transform.position;

			if(Physics.Raycast(p, Vector3.down, out hit, 10.0f))
			{
				p.y = hit.point.y;
				go.transform.position = p;
			}			
		}
		
		/// <summary>
		/// iTween moves the object at speed units per second along the ease curve. The look point
		/// is flattened to the unit's own height so that the object turns without tilting.
		/// </summary>
		private void StartMove()
		{
			Hashtable hash = new Hashtable();
			hash.Add("position", targetPos);
			hash.Add("easetype", easeType);
			hash.Add("speed", speed);
			
			unit.PlayAnimation(moveMotion);
			
			//look to the destination
			Vector3 p = targetPos;
			p.y = go.transform.position.y;
			go.transform.LookAt(p);
			
			iTween.MoveTo(go, hash);
		}
		
		private void StartJump()
		{
			if(unit == null)
			{
				return;
			}
			
			Vector3 startPos = Vector3.zero;
			
			startPos = targetPos;
			startPos.y = unit.transform.position.y;
			
			unit.transform.LookAt(startPos);
			
			float dist = Vector3.Distance(unit.transform.position, targetPos);
			
			Vector3[] pos = new Vector3[3];
			
			pos[0] = unit.transform.position;
			pos[2] = targetPos;
			// The midpoint is half the straight-line distance along the line, and it becomes the
			// apex of the three-point iTween path.
			pos[1] = Vector3.MoveTowards(pos[0], pos[2], dist * 0.5f);
			
			// When the target is higher, the apex rises by the height difference. For example,
			// start y 0 and target y 2 put the apex at the owner's y + 2. Otherwise a fixed 0.7 is
			// used.
			jumpHeight = targetPos.y - unit.transform.position.y;
			
			if(jumpHeight > 0f)
			{
				isJumpToUp = true;
			}
			else
			{
				jumpHeight = 0.7f;	
			}
			
			Hashtable hash = new Hashtable();
			
			hash.Add("speed", speed);
			hash.Add("onupdatetarget", gameObject);
			
			readyJumpMotionTime = unit.PlayAnimation("jump01");
			
			//jump height
			pos[1].y = go.transform.position.y + jumpHeight;
			
			hash.Add("path", pos);
			hash.Add("easetype", easeType);
			
			iTween.MoveTo(go, hash);
			
			jumpStart = true;
		}
		
		/// <summary>
		/// Deactivates the owner for teleportTime seconds. OnLateUpdate keeps running because the
		/// action belongs to the FSM.
		/// </summary>
		private void StartTeleport()
		{
			Vector3 p = targetPos;
			p.y = go.transform.position.y;
			
			go.transform.LookAt(p);
			
			if(startEffectName.Length != 0)
			{
				Effect effect = CinematicWithPlayMaker.GetEffect(startEffectName);
				
				if(effect != null)
				{
					effect.Play(go.transform.position, true);
				}
			}
			
			teleportTimer = teleportTime;
			go.SetActive(false);
		}
		
		private void UpdateTeleport()
		{
			// A working copy of teleportTime is counted down, so each entry of this state waits
			// the full configured time.
			teleportTimer -= Time.deltaTime;
			
			if(teleportTimer < 0f)
			{
				go.transform.position = targetPos;
				go.SetActive(true);
				
				if(endEffectName.Length != 0)
				{
					Effect effect = CinematicWithPlayMaker.GetEffect(endEffectName);
					
					if(effect != null)
					{
						effect.Play(go.transform.position, true);
					}
				}
				
				OnEndMove();
			}
		}
		
		/// <summary>
		/// Snaps to the ground one last time before Finish lets the FSM move on.
		/// </summary>
		private void OnEndMove()
		{
			if(unit != null)
			{
				unit.PlayAnimation(idleMotion, stopDistance);
			}
			
			UpdateHeight();
			Finish();
		}		
	}
}
