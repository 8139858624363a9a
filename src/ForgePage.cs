/*
 * A ProfessionSkillBase subclass that declares no members of its own.
 */
using UnityEngine;

public class ForgePage : ProfessionSkillBase
{
}
