/*
 * Plays a flipbook animation over an m_uvTileX by m_uvTileY texture grid. Awake builds one
 * UV-adjusted mesh copy per tile and calls ResetSprite, which clears the stopped flag, so playback
 * starts without a Play call. Update turns elapsed time into a tile index and keeps the renderer
 * hidden until the start delay passes. It then passes each new index to SetSprite, which either
 * shifts the material's texture offset or swaps in that tile's mesh. When the index wraps, Once
 * stops, ClampForaver freezes and Loop continues.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[AddComponentMenu("LOW/Effect/Add Sprite Animation")]
public class SpriteAnimation : MonoBehaviour
{
    public enum AnimationType
    {
        Once,
        ClampForaver,
        Loop
    }

    public AnimationType m_AniType;

    /// <summary>
    /// Speed multiplier on a base rate of 30 tiles per second, so 1 gives 30 and 0.5 gives 15.
    /// </summary>
    public float m_TimeGap = 1f;

    /// <summary>
    /// Number of tiles to wait before the sprite is first shown. Awake wraps values at or past the
    /// tile count, so 18 on a 4x4 grid becomes 2.
    /// </summary>
    public int m_FirstStartFrame;

    public bool useUVAnimation;

    public int m_uvTileX = 1;
    public int m_uvTileY = 1;

    public bool randomAngle;
    public float minAngleValue;
    public float maxAngleValue;

    public bool randomScale;
    public float minScaleValue = 1f;
    public float maxScaleValue = 1f;

    private int _delayFrame;
    private Vector2 _tileSize;
    private int _tileIndex = 0;
    /// <summary>
    /// Last tile applied. It is reset to -1 so that tile 0 still counts as a new tile after a
    /// reset.
    /// </summary>
    private int _oldTileIndex = -1;
    private float _accumTime;
    private int _totalFrameCount;
    private bool _spriteLoop = true;
    private bool _isStopped = true;

    // Set reference variable for optimization
    private Transform _transform;
    private Vector3 _originalScale;
    [NonSerialized]
    private Mesh[] _meshes;
    private MeshFilter _meshFilter;
    private MeshRenderer _meshRenderer;
    private Mesh _mesh;

    void Awake()
    {
        _transform = transform;
        _originalScale = _transform.localScale;

        _totalFrameCount = m_uvTileX * m_uvTileY;
        // cal size and index
        _tileSize = new Vector2(1.0f / m_uvTileX, 1.0f / m_uvTileY);
        _totalFrameCount = m_uvTileX * m_uvTileY;
        if (m_FirstStartFrame >= _totalFrameCount)
        {
            m_FirstStartFrame %= _totalFrameCount;
        }
        _delayFrame = m_FirstStartFrame;

        if (_meshFilter == null)
            _meshFilter = gameObject.GetComponent<MeshFilter>();

        DuplicateCloneMesh(_totalFrameCount);

        ResetSprite();
    }

    /// <summary>
    /// Copies the current mesh once per tile and gives each copy UVs covering one tile, with rows
    /// counted from the top of the texture. For 4 columns and 2 rows, tile 5 is column 1, row 1,
    /// offset (0.25, 0). The four UVs are written lower-left, lower-right, upper-left, upper-right,
    /// so a four-vertex quad in that order is expected.
    /// </summary>
    private void DuplicateCloneMesh(int meshCount)
    {
        _meshes = new Mesh[meshCount];

        for (int i = 0; i < meshCount; i++)
        {
            Mesh mesh = (Mesh)Instantiate(_meshFilter.mesh);

            Vector2[] newUVs = new Vector2[4];

            int a = i % m_uvTileX;
            int b = i / m_uvTileX;

            Vector2 offset = new Vector2(a * _tileSize.x, 1 - _tileSize.y - b * _tileSize.y);

            newUVs[0] = new Vector2(offset.x, offset.y);
            newUVs[1] = new Vector2(offset.x + _tileSize.x, offset.y);
            newUVs[2] = new Vector2(offset.x, offset.y + _tileSize.y);
            newUVs[3] = new Vector2(offset.x + _tileSize.x, offset.y + _tileSize.y);

            mesh.uv = newUVs;
            _meshes[i] = mesh;
        }
    }

    /// <summary>
    /// The per-tile meshes were instantiated by this component, so it destroys them itself.
    /// </summary>
    void OnDestroy()
    {
        if (_meshes != null)
        {
            foreach (var mesh in _meshes)
            {
                Destroy(mesh);
            }
            _meshes = null;
        }
    }

    /// <summary>
    /// reset animation and replay
    /// </summary>
    public void Play()
    {
        if (!enabled)
        {
            enabled = true;
        }

        _isStopped = false;
        ResetSprite();
    }
    /// <summary>
    /// hide sprite and disable this component
    /// </summary>
    public void Stop()
    {
        if (GetComponent<Renderer>().enabled)
        {
            GetComponent<Renderer>().enabled = false;
        }

        if (enabled)
        {
            enabled = false;
        }

        _isStopped = true;
    }

    public bool IsStopped()
    {
        return _isStopped;
    }

    private void SetSpriteSheet(int _iIndex)
    {
        int a = _iIndex % m_uvTileX;
        int b = _iIndex / m_uvTileX;
        Vector2 offset = new Vector2(Mathf.Clamp01(a * _tileSize.x), Mathf.Clamp01(1 - _tileSize.y - b * _tileSize.y));
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        GetComponent<Renderer>().material.SetTextureScale("_MainTex", _tileSize);
    }

    private void SetSprite(bool bClampForaver)
    {
        // An index smaller than the previous one means the timer wrapped past the last tile. Once
        // hides the sprite and disables the component, while ClampForaver leaves the last tile
        // shown. Both then stop advancing.
        if (_oldTileIndex > _tileIndex && m_AniType != AnimationType.Loop)
        { //stop loop
            if (!bClampForaver)
            {
                Stop();
            }
            _spriteLoop = false;
            return;
        }

        if (useUVAnimation)
            SetSpriteSheet(_tileIndex);
        else
            _meshFilter.mesh = _meshes[_tileIndex];
    }

    /// <summary>
    /// Restarts from tile 0 with the start delay restored, rerolls rotation and scale when enabled,
    /// and hides the renderer until Update passes the delay.
    /// </summary>
    public void ResetSprite()
    {
        _isStopped = false;
        _tileIndex = 0;
        _oldTileIndex = -1;
        _accumTime = 0f;
        _spriteLoop = true;
        _delayFrame = m_FirstStartFrame;

        if (randomAngle)
        {
            _transform.localRotation = Quaternion.Euler(_transform.localEulerAngles.x, _transform.localEulerAngles.y, Random.Range(minAngleValue, maxAngleValue));
        }
        if (randomScale)
        {
            float randomScaleOffsetValue = Random.Range(minScaleValue, maxScaleValue);
            // Z keeps its original scale, so only the sprite's X and Y are resized.
            _transform.localScale = new Vector3(_originalScale.x * randomScaleOffsetValue, _originalScale.y * randomScaleOffsetValue, _originalScale.z);
        }

        GetComponent<Renderer>().enabled = false;

    }

    void Update()
    {
        if (_isStopped) return;

        // A single-tile sheet has nothing to animate, so the whole object is deactivated instead.
        if (_totalFrameCount == 1)
        {
            Debug.LogWarning("Invalid Frame Count [1]");
            gameObject.SetActive(false);
            return;
        }

        _accumTime += Time.deltaTime;
        // Example with m_TimeGap 1 on a 16-tile grid: 0.5 s elapsed gives 15 % 16 = tile 15, and 1
        // s gives 30 % 16 = tile 14, which is a wrap.
        _tileIndex = (int)((_accumTime * m_TimeGap) * 30) % _totalFrameCount;

        // While the delay is pending, the index only measures elapsed tiles. Once it reaches
        // _delayFrame, the renderer is shown and the clock restarts, so drawing begins at tile 0;
        // with a delay of 0 this happens on the first Update.
        if (_delayFrame > -1)
        {
            if (_tileIndex < _delayFrame)
            {
                return;
            }
            GetComponent<Renderer>().enabled = true;
            _delayFrame = -1;
            _tileIndex = 0;
            _accumTime = Time.deltaTime;
        }

        if (_tileIndex == _oldTileIndex || !_spriteLoop)
            return;

        switch (m_AniType)
        {
            case AnimationType.Once:
                {
                    SetSprite(false);
                    _oldTileIndex = _tileIndex;
                }
                break;
            case AnimationType.ClampForaver:
                {
                    SetSprite(true);
                    _oldTileIndex = _tileIndex;
                }
                break;
            case AnimationType.Loop:
                {
                    SetSprite(false);
                    _oldTileIndex = _tileIndex;
                }
                break;
        }
    }
}
