/*
 * Runs the battle result background. On Awake it gathers the child tweens and spawns a result
 * effect under this object, which plays idle and then cross-fades to stand. Hide reverses the
 * tweens, spawns an optional hide effect at the origin and deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class BattleResultBGEffect : MonoBehaviour
{
	public UITweener[] uiTweeners;
	public UGUIAlphaTween[] uguiAlphaTweens;
	public GameObject resultFxPrefab;
	public GameObject hideFx;
	
	void Awake()
	{
		// Tweener
		uiTweeners = this.transform.GetComponentsInChildren<UITweener>();

		// UGUIAlphaTween
		uguiAlphaTweens = this.transform.GetComponentsInChildren<UGUIAlphaTween>();

		// FX
		if(resultFxPrefab)
		{
			GameObject fx = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(resultFxPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
			if(fx)
			{
				// Keeps the world position while reparenting, then copies the prefab's local
				// rotation and scale.
				fx.transform.SetParent(this.transform,true);
				fx.transform.localRotation = resultFxPrefab.transform.localRotation;
				fx.transform.localScale = resultFxPrefab.transform.localScale;
				StartCoroutine(PlayAnimation(fx));
			}
		}
	}

	public IEnumerator PlayAnimation(GameObject go)
	{
		Animation _anim = go.GetComponentInChildren<Animation>(true);
        if (_anim)
        {
				_anim.Play("idle");
            // Waits the full length of the idle clip before the cross-fade.
            yield return new WaitForSeconds(_anim["idle"].length);

				_anim.CrossFade("stand");
        }
	}

	public void PlayReverse()
	{
		for(int i=0; i<uiTweeners.Length; i++)
		{
			uiTweeners[i].PlayReverse();
		}
		for(int i=0; i<uguiAlphaTweens.Length; i++)
		{
			uguiAlphaTweens[i].ReversePlay(true);
		}
	}

	public void Hide()
	{
		PlayReverse();

		if(hideFx)
			SpawnPool.Spawn(hideFx, Vector3.zero, Quaternion.identity);

		this.gameObject.SetActive(false);
	}
}
