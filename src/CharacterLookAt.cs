/*
 * Leans a character's spine toward a target by inserting a pivot object between the spine and its
 * old parent, then rotating that pivot in each LateUpdate. The pivot is built by Init, which runs
 * two frames after LateUpdate first sees the battle phase. ChangeLink moves weapons onto hands,
 * and RevertLink puts them back and clears the target. OnDisable removes the pivot and restores
 * the spine's local pose saved in Start.
 */
using UnityEngine;
using System.Collections;

public class CharacterLookAt : MonoBehaviour
{
	public Transform target = null;
	
	[System.Serializable]
	public class LinkInfo
	{
		public Transform hand = null;
		public Transform weapon = null;
		[HideInInspector] public Transform oldParent = null;
		[HideInInspector] public Quaternion oldRot;
		[HideInInspector] public Vector3 oldPos;
	}
	public LinkInfo[] linkInfo;
	
	public Transform spine = null;
	private Transform mTrans = null;
	
	bool init = false;
	
	/// <summary>
	/// Blend factor for the lean. LateUpdate clamps it to 0..1, and a magnitude of 0.001 or less
	/// snaps the pivot back to identity.
	/// </summary>
	float interpolate = 0.5f;
	
	Quaternion defaultRot;
	
	GameObject lookatObject;

	Vector3 oldScale;
	Quaternion oldRot;
	Vector3 oldPos;
	
	void Start()
	{
		if(spine != null)
		{
			oldScale = spine.localScale;
			oldRot = spine.localRotation;
			oldPos = spine.localPosition;
		}
	}
	
	public void Init()
	{
		if(init == true)
			return;
		
		if(spine == null)
			return;
		
		lookatObject = new GameObject("lookat");
		lookatObject.layer = gameObject.layer;
		// The pivot takes the spine's place under the old parent at zero offset, so rotating the
		// pivot swings the spine about that parent's origin.
		lookatObject.transform.parent = spine.parent;
		mTrans = lookatObject.transform;
		mTrans.localPosition = Vector3.zero;
		mTrans.localRotation = Quaternion.identity;
		mTrans.localScale = Vector3.one;
		spine.parent = mTrans;
		
		foreach(LinkInfo info in linkInfo)
		{
			// Saves each weapon's parent and local pose for RevertLink, so every entry needs a
			// weapon here.
			info.oldParent = info.weapon.parent;
			info.oldRot = info.weapon.localRotation;
			info.oldPos = info.weapon.localPosition;
		}
		
		defaultRot = Quaternion.Euler(0, 0, -90f);
		init = true;
	}
	
	public void ChangeLink()
	{
		foreach(LinkInfo info in linkInfo)
		{
			if(info.hand != null)
				info.weapon.parent = info.hand;
		}
	}
	
	public void RevertLink()
	{
		foreach(LinkInfo info in linkInfo)
		{
			if(info.hand != null)
			{
				info.weapon.parent = info.oldParent;
				info.weapon.localRotation = info.oldRot;
				info.weapon.localPosition = info.oldPos;
			}
		}
		target = null;
	}
	
	public void SetInterpolate(float _f)
	{
		interpolate = _f;
	}
	
	void LateUpdate()
	{
		if(init == true)
		{
			if(target != null &&
			   Mathf.Abs(interpolate) > 0.001f)
			{
				Vector3 targetDir = target.position - mTrans.position;
				float dist = targetDir.magnitude;
				if(dist > 0.001f)
				{					
					Vector3 dir1 = targetDir;
					dir1.y = 0;
					
					targetDir.Normalize();
					dir1.Normalize();
					
					// Vector3.Angle is unsigned, so the sign of the vertical part marks above or
					// below. For example, a target 1 up and 1 ahead gives 45, and with interpolate
					// 0.5 the pivot's local Y angle becomes -22.5.
					float upVec = (targetDir.y < 0) ? -1 : 1;
					float newCos = Vector3.Angle(targetDir, dir1) * upVec;
					
					mTrans.localRotation = Quaternion.Euler(0, 
					                                        Mathf.Lerp(0, -newCos, Mathf.Clamp01(interpolate)), 
					                                        0);
				}
			}
			else
			{
				mTrans.localRotation = Quaternion.identity;
			}
		}
		else
		{
			// Until Init has run, each battle-phase frame starts Init2. The init checks keep later
			// runs from building a second pivot.
			if(BattleController.Phase >= BattlePhase.Battle)
			{
				StartCoroutine(Init2());
			}
		}
	}
	
	private IEnumerator Init2()
	{
		yield return null;
		yield return null;
		
		if(init == false)
			Init();
	}
	
	void OnDisable()
	{
		if(init == true)
		{
			mTrans = lookatObject.transform;
			// The spine is moved back out before Destroy, because destroying the pivot would also
			// destroy its children.
			spine.parent = lookatObject.transform.parent;
			spine.localPosition = oldPos;
			spine.localRotation = oldRot;
			spine.localScale = oldScale;

			Destroy(lookatObject);
			lookatObject = null;
			init = false;
		}
	}
}
