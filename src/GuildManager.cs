/*
 * Singleton kept across scene loads, with no behavior of its own.
 */
using UnityEngine;

public class GuildManager : ISingletonDontDestroy<GuildManager> 
{
    protected override void OnDestroy()
    {
    }
}
