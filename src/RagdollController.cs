/*
 * Switches a character between animation and ragdoll physics. Start gathers target's rigidbodies,
 * colliders, mesh filters and Weapon components, makes every body kinematic, turns child colliders
 * into triggers and records the local poses of meshes and weapons. ActiveRagdoll is driven by two
 * debug buttons in OnGUI. Turning it on disables the Animation and frees the bodies with a push
 * along direction.forward; turning it off restores the recorded poses and hands control back to
 * the Animation.
 */
using UnityEngine;

public class RagdollController : MonoBehaviour
{
    public GameObject target;
    public float force = 1000.0f;
    Rigidbody[] rigidBodies;
    Collider[] colliders;
    Animation ani;
    Transform[] staticMeshes;
    Vector3[] oldPos;
    Quaternion[] oldRot;
    Weapon[] weapons;
    Vector3[] oldPosWeapon;
    Quaternion[] oldRotWeapon;
    public Transform direction;
    Transform pelvis;

    /// <summary>
    /// One flag per rigidbody, in rigidBodies order: true when that body also carries a MeshFilter
    /// or a Weapon.
    /// </summary>
    bool[] isWeapon;

    // Use this for initialization
    void Start()
    {
        rigidBodies = target.GetComponentsInChildren<Rigidbody>();
        colliders = target.GetComponentsInChildren<Collider>();
        MeshFilter[] meshes = target.GetComponentsInChildren<MeshFilter>();
        weapons = target.GetComponentsInChildren<Weapon>();

        foreach (Rigidbody rb in rigidBodies)
        {
            rb.isKinematic = true;
            if (rb.name.Contains("Pelvis"))
            {
                pelvis = rb.transform;
            }
        }

        // Allocated only when there are bodies; the loop that fills it below runs only in that
        // case too.
        if (rigidBodies.Length > 0)
            isWeapon = new bool[rigidBodies.Length];

        foreach (Collider c in colliders)
        {
            // The target's own collider is skipped here and in ActiveRagdoll, so it keeps its
            // settings in both modes.
            if (c.transform == target.transform)
            {
                continue;
            }
            c.isTrigger = true;
        }

        if (meshes.Length > 0)
        {
            staticMeshes = new Transform[meshes.Length];
            oldPos = new Vector3[meshes.Length];
            oldRot = new Quaternion[meshes.Length];

            for (int i = 0; i < meshes.Length; i++)
            {
                MeshFilter mf = meshes[i];
                staticMeshes[i] = mf.transform;
                oldPos[i] = mf.transform.localPosition;
                oldRot[i] = mf.transform.localRotation;
            }
        }

        if (weapons.Length > 0)
        {
            oldPosWeapon = new Vector3[weapons.Length];
            oldRotWeapon = new Quaternion[weapons.Length];
            for (int i = 0; i < weapons.Length; i++)
            {
                oldPosWeapon[i] = weapons[i].transform.localPosition;
                oldRotWeapon[i] = weapons[i].transform.localRotation;
            }
        }

        for (int i = 0; i < rigidBodies.Length; ++i)
        {
            Rigidbody rb = rigidBodies[i];
            rb.isKinematic = true;
            MeshFilter mf = rb.GetComponent<MeshFilter>();
			isWeapon[i] = mf != null;
            Weapon wp = rb.GetComponent<Weapon>();
			isWeapon[i] |= wp != null;
        }

        ani = target.GetComponent<Animation>();
    }

    void OnGUI()
    {
        if (UnityEngine.GUI.Button(new Rect(10, 10, 100, 30), "ragdoll on"))
        {
            ActiveRagdoll(true);
        }

        if (UnityEngine.GUI.Button(new Rect(10, 50, 100, 30), "ragdoll off"))
        {
            ActiveRagdoll(false);
        }
    }

    void ActiveRagdoll(bool on)
    {
        ani.enabled = !on;

        foreach (Rigidbody rb in rigidBodies)
        {
            rb.isKinematic = !on;
        }

        if (on)
        {
            Vector3 f = direction.forward;
            for (int i = 0; i < rigidBodies.Length; ++i)
            {
                Rigidbody rb = rigidBodies[i];
                // Mesh and weapon bodies get a plain continuous force, so heavier ones move less.
                // Bone bodies get an impulse of force times mass, so each gains the same velocity
                // change of force along forward, 1000 units per second by default, whatever its
                // mass.
                if (isWeapon[i])
                {
                    rb.AddForce(f * force);
                }
                else
                {
                    rb.AddForce(f * force * rb.mass, ForceMode.Impulse);
                }
            }
        }
        else
        {
            // Only mesh and weapon children are put back to their recorded poses; bone poses are
            // left to the re-enabled Animation.
            if (weapons != null)
            {
                for (int i = 0; i < weapons.Length; i++)
                {
                    Transform mf = weapons[i].transform;
                    mf.localPosition = oldPosWeapon[i];
                    mf.localRotation = oldRotWeapon[i];
                }
            }

            if (staticMeshes != null)
            {
                for (int i = 0; i < staticMeshes.Length; i++)
                {
                    Transform mf = staticMeshes[i];
                    mf.localPosition = oldPos[i];
                    mf.localRotation = oldRot[i];
                }
            }
        }

        foreach (Collider c in colliders)
        {
            if (c.transform == target.transform)
            {
                continue;
            }
            // Colliders are solid only while the ragdoll is on, and they revert to triggers when
            // it is off.
            c.enabled = on;
            c.isTrigger = !on;
        }
    }
}
