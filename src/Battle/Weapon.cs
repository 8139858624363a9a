using UnityEngine;

/// <summary>
/// Marks a weapon body inside a unit model. Ragdoll and RagdollController push such bodies with a
/// plain force and put them back in their hand when the ragdoll is switched off.
/// </summary>
public class Weapon : MonoBehaviour
{
}
