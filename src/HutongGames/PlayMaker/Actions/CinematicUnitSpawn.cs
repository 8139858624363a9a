/*
 * Spawns a cinematic unit that already exists under the FSM owner. It looks up names for a hero or
 * monster by uniqueID in the client tables, activates and faces the object, loads animations,
 * plays an effect, and snaps the unit to the ground. CinematicUnitMove reads GetName through this
 * action to find a model name. Initialize fills the cached name, model and bundle fields that
 * GetModelName and GetBundleName return.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Events)]
	[Tooltip("유닛 스폰")]
	public class CinematicUnitSpawn : FsmStateAction
	{
		public FsmOwnerDefault ownerGameObject;
		
		[Tooltip("영웅 or 몬스터")]
		public ClientGameDefine.UnitType unitType;
		
		[Tooltip("영웅 or 몬스터의 UniqueID")]
		public int uniqueID;
		
		[Tooltip("바라볼 오브젝트")]
		public GameObject lookAtObject;
		
		[Tooltip("스폰 상태 - Idle / Dead")]
		public ClientGameDefine.SpawnState state;
		
		[Tooltip("스폰 이펙트 이름")]
		public string effectName;
		
		public string effectBundleName = "common";
		
		private GameObject gameObject;
		
		private string name;
		private string bundleName;
		private string aniBundleName;
		
		private string modelName;
		
		public bool isWeaponHide = false;
		public bool drawGizmo = true;
		
		/// <summary>
		/// Only the Hero and Monster types fill the fields. For any other type, earlier values
		/// stay, or null if none were set.
		/// </summary>
		public void Initialize()
		{
			if(unitType == ClientGameDefine.UnitType.Hero)
			{
				name = ClientTableDataBaseDefine.Hero.GetStringColumn(uniqueID, FieldHero.FIELD.RESOURCENAME);
				modelName = ClientTableDataBaseDefine.Hero.GetStringColumn(uniqueID, FieldHero.FIELD.MODELNAME);
				bundleName = ClientTableDataBaseDefine.Hero.GetStringColumn(uniqueID, FieldHero.FIELD.BUNDLENAME);
			}
			else if(unitType == ClientGameDefine.UnitType.Monster)
			{
				name = ClientTableDataBaseDefine.Monster.GetStringColumn(uniqueID, FieldMonster.FIELD.NAME);
				modelName = ClientTableDataBaseDefine.Monster.GetStringColumn(uniqueID, FieldMonster.FIELD.RESOURCENAME);
				bundleName = ClientTableDataBaseDefine.Monster.GetStringColumn(uniqueID, FieldMonster.FIELD.BUNDLENAME);
			}
		}
		
		/// <summary>
		/// Heroes are named from RESOURCENAME and monsters from NAME, the same columns Initialize
		/// uses.
		/// </summary>
		public string GetName()
		{
			if(unitType == ClientGameDefine.UnitType.Hero)
			{
				name = ClientTableDataBaseDefine.Hero.GetStringColumn(uniqueID, FieldHero.FIELD.RESOURCENAME);
			}
			else if(unitType == ClientGameDefine.UnitType.Monster)
			{
				name = ClientTableDataBaseDefine.Monster.GetStringColumn(uniqueID, FieldMonster.FIELD.NAME);
			}
			
			return name;
		}
		
		/// <summary>
		/// Reads the table on every call, unlike GetBundleName, which returns the value from
		/// Initialize.
		/// </summary>
		public string GetAniBundleName()
		{
			if(unitType == ClientGameDefine.UnitType.Hero)
			{
				aniBundleName = ClientTableDataBaseDefine.Hero.GetStringColumn(uniqueID, FieldHero.FIELD.ANIMATIONBUNDLENAME);
			}
			else if(unitType == ClientGameDefine.UnitType.Monster)
			{
				aniBundleName = ClientTableDataBaseDefine.Monster.GetStringColumn(uniqueID, FieldMonster.FIELD.ANIMATIONBUNDLENAME);
			}
			
			return aniBundleName;
		}
		
		public string GetBundleName()
		{
			return bundleName;
		}
		
		public string GetModelName()
		{
			return modelName;
		}
		
		public GameObject GetGameObject()
		{
			if(gameObject == null)
			{
				gameObject = Fsm.GetOwnerDefaultTarget(ownerGameObject);	
			}
			
			return gameObject;
		}
		
		/// <summary>
		/// Finish runs first, so the state completes in the same frame while the setup below still
		/// runs.
		/// </summary>
		public override void OnEnter()
		{			
			Finish();
			
			// The target is known only after GetGameObject has cached it. Otherwise nothing is
			// spawned.
			if(gameObject == null)
			{
				return;
			}
			
			//activate
			gameObject.SetActiveRecursively(true);
			
			//look at
			if(lookAtObject != null)
			{
				Vector3 p = lookAtObject.transform.position;
				p.y = 0f;
				
				Vector3 p2 = gameObject.transform.position;
				p2.y = 0f;
				
				// Both points are flattened to y = 0, so the unit only turns about the vertical
				// axis.
				gameObject.transform.rotation = Quaternion.LookRotation(p - p2);
			}
			
			//play animation
			UnitCinematic unit = gameObject.GetComponentInChildren<UnitCinematic>();
			
			if(unit == null)
			{
				return;
			}
			
			string name = this.GetName();
			
			// Keeps the text before the first underscore, so "abc_01" becomes "abc" as the key for
			// AddAnimationToUnit.
			int index = name.IndexOf("_");
			
			if(index != -1)
			{
				name = name.Substring(0, index);	
			}
			
			CinematicWithPlayMaker.AddAnimationToUnit(name, ref unit);
			
			// A Dead spawn is posed with the dead clip instead of the default animation.
			if(state == ClientGameDefine.SpawnState.Dead)
			{
				unit.SetAnimationTime("dead", unit.GetAnimationTime("dead"));
			}
			else
			{
				unit.PlayAnimation();
			}
			
			//play effect
			if(effectName.Length > 0)
			{
				Effect effect = CinematicWithPlayMaker.GetEffect(effectName);
				
				if(effect != null)
				{
					effect.Play(gameObject.transform.position, true);
				}
			}
			
			//height
			Vector3 p3 = gameObject.transform.position;
			RaycastHit hit = new RaycastHit();
			
			// Moves the unit to the ground within 10 units below it, in the same way
			// CinematicUnitMove does.
			if(Physics.Raycast(p3, Vector3.down, out hit, 10.0f))
			{
				p3.y = hit.point.y;
				gameObject.transform.position = p3;
			}
			
			if(isWeaponHide)
			{
				unit.HideWeapon(true);
			}
		}		
	}
}
