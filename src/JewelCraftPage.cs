/*
 * A ProfessionSkillBase subclass whose Start and Update perform no work.
 */
using UnityEngine;

public class JewelCraftPage : ProfessionSkillBase
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
