/*
 * A RevertiblePage that adds no members, so it behaves exactly like its base class.
 */
using UnityEngine;

public class AbyssRuinsPage : RevertiblePage
{
}
