using UnityEngine;
using System.Collections;

/// <summary>
/// Runs a coroutine for code that has no MonoBehaviour of its own, such as ClientGameDefine's
/// icon loading. The coroutines live on one singleton object, so they outlast the page that
/// asked for them and stop only with the singletons at logout.
/// </summary>
public class StaticCoroutine : ISingletonDontDestroy<StaticCoroutine>
{
	public static Coroutine DoCoroutine(IEnumerator _routine)
	{
		return Instance.StartCoroutine(_routine);
	}

	protected override void OnDestroy()
	{
	}
}
