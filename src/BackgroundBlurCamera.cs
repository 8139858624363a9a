/*
 * Image effect that blurs its camera's frame into the texture given by SetRenderTexture, then runs
 * the stored callback once at the end of that frame.
 */
using UnityEngine;
using System.Collections;

public class BackgroundBlurCamera : MonoBehaviour
{
	public void SetRenderTexture(RenderTexture _rt)
	{
		rt = _rt;
	}

	public void SetMaterial(Material _mat)
	{
		mat = _mat;
	}

	public void SetCallBack(ClientGameDefine.CallFunc callBack)
	{
		postRender = callBack;
	}

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		mat.SetFloat("_BlurSize", 1.1f);

		RenderTexture tmp = RenderTexture.GetTemporary(rt.width, rt.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);

		// Pass 0 copies the full-size source into the smaller rt. Three rounds of pass 1 into tmp
		// and pass 2 back then leave the result in rt; destination is not written.
		Graphics.Blit(source, rt, mat, 0);

		const int Loop = 3;
		for(int i = 0; i < Loop; ++i)
		{
			tmp.DiscardContents();
			Graphics.Blit(rt, tmp, mat, 1);
			rt.DiscardContents();
			Graphics.Blit(tmp, rt, mat, 2);
		}
		RenderTexture.ReleaseTemporary(tmp);

		if ( postRender != null )
		{
			StartCoroutine( WaitForMakeBlur() );	
		}
	}


	IEnumerator WaitForMakeBlur()
	{
		yield return new WaitForEndOfFrame();
		postRender();

		// Clearing it after the call makes the callback fire only once per SetCallBack.
		postRender = null;
	}

	private RenderTexture	rt;
	private Material		mat;
    private ClientGameDefine.CallFunc   postRender = null;
}
