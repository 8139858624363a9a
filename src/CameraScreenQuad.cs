/*
 * Puts a material on a screen quad's renderer. Start picks the source: a new material built from
 * _linkShader, otherwise one loaded asynchronously from the named asset bundle, otherwise
 * _linkMaterial. Callers can later swap the material or the _MainTex texture.
 */
using UnityEngine;
using System;

public class CameraScreenQuad : MonoBehaviour
{
    public MeshFilter _meshFilter;
    public MeshRenderer _meshRenderer;
    public Camera _cam;

    public Shader _linkShader;
    Texture _linkTexture = null;
    public Material _linkMaterial;

    Vector2 _screenSize = Vector2.zero;

    public string _backBundleName = string.Empty;
    public string _backMaterialName = string.Empty;
	
	public bool SetMaterial( Material mat )
	{
		if ( _meshRenderer )
		{// _meshRenderer 는 Null 일수 없다.
			_meshRenderer.sharedMaterial = mat;
			if ( mat != null )
			{
				_meshRenderer.enabled = true;
			}
			else
			{
				_meshRenderer.enabled = false;
			}
			
			return true;
		}
		else
		{// 호출순간 작업이 실패가 되었으면 false 리턴
			Init( mat );
			return false;
		}		
	}

    public void SetTexture(Texture tex)
    {
        // The texture is stored even when there is no material yet, so Start's _linkShader branch
        // can apply it later.
        _linkTexture = tex;
        if (_meshRenderer.sharedMaterial == null)
            return;

        _meshRenderer.sharedMaterial.SetTexture("_MainTex", tex);
    }

    public Texture GetLinkTexture()
    {
        return _linkTexture;
    }

    // Use this for initialization
    void Start()
    {
        if (_linkShader != null)
        {
            Material mat = new Material(_linkShader);
            Init(mat);


            if (_linkTexture != null)
            {
                _meshRenderer.sharedMaterial.SetTexture("_MainTex", _linkTexture);
            }
        }
        else if (_backBundleName != null && _backBundleName != string.Empty && _backMaterialName != null && _backMaterialName != string.Empty)
        {
            // The material arrives later through the InstanceBackground callback, so the quad
            // keeps its current state until loading finishes.
            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_backBundleName, _backMaterialName, InstanceBackground, SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Lobby));
        }
        else
        {
            Init(_linkMaterial);
        }
    }

    private bool InstanceBackground(UnityEngine.Object obj, string abName)
    {
        // A loaded asset that is not a Material becomes null, and Init ignores it.
        Material mat = obj as Material;
        Init(mat);

        return true;
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// A null material leaves the renderer untouched, whereas SetMaterial hides the renderer for
    /// null.
    /// </summary>
    private void Init( Material mat )
    {
		if ( mat == null )
		{
			return;
		}
		
		if ( mat )
		{
	        _meshRenderer.sharedMaterial = mat;
	        _meshRenderer.enabled = true;
		}
		else
		{
			_meshRenderer.enabled = false;
		}
    }
}
