/*
 * Singleton type for skills that declares no members beyond what ISingleton provides.
 */
using UnityEngine;

public class SkillManager: ISingleton<SkillManager>
{
}
