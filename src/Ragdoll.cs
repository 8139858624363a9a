/*
 * Turns an animated model into a physics ragdoll and back. Start caches the child rigidbodies, the
 * solid colliders and the local poses of every mesh and weapon transform. It then leaves the
 * bodies kinematic and the colliders disabled. ActiveRagdoll(true) hands the bodies to physics and
 * pushes them. ActiveRagdoll(false) puts the cached poses back. Start must have run before
 * ActiveRagdoll is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ragdoll : MonoBehaviour {
	private Rigidbody[] rigidBodies;
	private Collider[] colliders;
	private Transform[] staticMeshes;
	private Vector3[] oldPos;
	private Quaternion[] oldRot;
	private Animation ani;

	private bool[] isWeapon;
	private Weapon[] weapons;
	private Vector3[] oldPosWeapon;
	private Quaternion[] oldRotWeapon;

	void Start() {
		ani = GetComponent<Animation>();

		rigidBodies = GetComponentsInChildren<Rigidbody>();
		// isWeapon stays null when there are no rigidbodies; the loops that read it then run zero
		// times.
		if (rigidBodies.Length > 0) {
			isWeapon = new bool[rigidBodies.Length];
		}

		colliders = GetComponentsInChildren<Collider>();
		List<Collider> colArr = new List<Collider>();
		foreach (Collider col in colliders) {
			// Trigger colliders are left out, so toggling never touches them.
			if (!col.isTrigger)
				colArr.Add(col);
		}
		colliders = colArr.ToArray();

		MeshFilter[] statics = GetComponentsInChildren<MeshFilter>();

		for (int i = 0; i < rigidBodies.Length; i++) {
			Rigidbody rb = rigidBodies[i];
			rb.isKinematic = true;

			MeshFilter mf = rb.GetComponent<MeshFilter>();
			// A body counts as a weapon if it carries a MeshFilter or a Weapon component.
			isWeapon[i] = mf != null;

			Weapon w = rb.GetComponent<Weapon>();
			isWeapon[i] |= w != null;
		}

		// While animated, the solid colliders are disabled triggers so they cannot collide.
		foreach (Collider col in colliders) {
			col.isTrigger = true;
			col.enabled = false;
		}

		if (statics.Length > 0) {
			staticMeshes = new Transform[statics.Length];
			oldPos = new Vector3[statics.Length];
			oldRot = new Quaternion[statics.Length];
			for (int j = 0; j < statics.Length; j++) {
				MeshFilter mf = statics[j];
				staticMeshes[j] = mf.transform;
				oldPos[j] = mf.transform.localPosition;
				oldRot[j] = mf.transform.localRotation;
			}
		}

		weapons = GetComponentsInChildren<Weapon>();
		if (weapons != null && weapons.Length > 0) {
			oldPosWeapon = new Vector3[weapons.Length];
			oldRotWeapon = new Quaternion[weapons.Length];
			for (int j = 0; j < weapons.Length; j++) {
				oldPosWeapon[j] = weapons[j].transform.localPosition;
				oldRotWeapon[j] = weapons[j].transform.localRotation;
			}
		}
	}

	public void ActiveRagdoll(bool on, Vector3 force) {
		ani.enabled = !on;
		foreach (Rigidbody rb in rigidBodies) {
			rb.isKinematic = !on;
		}

		if (on) {
			Vector3 pos = transform.position;
			// The root is lifted one unit before the push.
			pos.y += 1f;
			transform.position = pos;
			for (int i = 0; i < rigidBodies.Length; i++) {
				Rigidbody rb = rigidBodies[i];
				if (isWeapon[i]) {
					// Weapons get a plain force, divided by mass: a force of (0,10,0) on mass 2
					// gives acceleration 5.
					rb.AddForce(force);
				} else {
					// Acceleration mode ignores mass, so multiplying by mass makes heavier limbs
					// speed up more: mass 2 gets acceleration 20.
					rb.AddForce(force * rb.mass, ForceMode.Acceleration);
				}
			}
		} else {
			if (weapons != null) {
				for (int i = 0; i < weapons.Length; i++) {
					Transform tr = weapons[i].transform;
					tr.localPosition = oldPosWeapon[i];
					tr.localRotation = oldRotWeapon[i];
				}
			}

			// Every child MeshFilter pose is restored, so a weapon mesh may be reset twice.
			if (staticMeshes != null) {
				for (int i = 0; i < staticMeshes.Length; i++) {
					Transform tr = staticMeshes[i];
					tr.localPosition = oldPos[i];
					tr.localRotation = oldRot[i];
				}
			}
		}

		foreach (Collider col in colliders) {
			col.isTrigger = !on;
			col.enabled = on;
		}
	}
}
