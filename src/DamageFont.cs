/*
 * Drives one pooled floating number in the battle UI. Each OnDraw method pins the popup to a world
 * position, picks its text, colours and effect settings, replays its child tweens and activates
 * it. On enable, a coroutine hides it again after duration seconds, which frees it for the
 * spawner's pool. While the battle phase runs, LateUpdate reprojects the stored world position
 * onto the canvas every frame so the number follows the camera. When materialAni is set,
 * LateUpdate also swaps in the shader for effectType and animates per-instance material copies
 * along aniCurve.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DamageFont : MonoBehaviour
{
    /// <summary>
    /// Critical-mode shader inputs, packed into the g, b and a channels of _ShaderParam by
    /// UpdateMaterial. Every draw path resets them to 0.5, 1 and 10, and a block raises bloom to
    /// 1.5.
    /// </summary>
    public float bloomIntensity = 1f;
    public float dissolveAmount = 1f;
    public float sliceRange = 10f;
    /// <summary>
    /// Frost-mode inputs; UpdateMaterial packs these into g, b and a instead of the critical ones
    /// when effectType is Frost.
    /// </summary>
    [HideInInspector]
    public float smoothness = 3f;
    [HideInInspector]
    public float colorStr = 0.1f;
    [HideInInspector]
    public float texStr = 0.5f;

    /// <summary>
    /// Cached on the first draw. Until then LateUpdate skips positioning.
    /// </summary>
    Transform trans;
    /// <summary>
    /// World point the popup is anchored to. It is reprojected every frame rather than converted
    /// once.
    /// </summary>
    Vector3 originPos;
    UITweener[] tweenList;
    public Text effectText;
    public Text pointText;

    public float duration = 1f;
    public AnimationCurve aniCurve;
    public DamageFontSpawner.EffectType effectType;
    public bool materialAni = false;
    public Color transitionColor;
    /// <summary>
    /// Used as a four-float vector, not a colour: r carries the curve value over time and g, b, a
    /// carry the per-effect settings.
    /// </summary>
    Color shaderParam;
    /// <summary>
    /// Per-instance copies made by Instantiate, so parameters written here change only this popup's
    /// text and not the shared material.
    /// </summary>
    Material effectTextMtl;
    Material pointTextMtl;

    public BloomCounter bloomCount
    {
        get;
        set;
    }

    /// <summary>
    /// Seconds since the popup was enabled, clamped to duration; it is the time input for the
    /// curve.
    /// </summary>
    float currentTimer;
    void Awake()
    {
        bloomCount = GetComponent<BloomCounter>();
        // Tweens are gathered including inactive children, so each draw replays every tween under
        // the popup.
        tweenList = GetComponentsInChildren<UITweener>(true);
    }

    /// <summary>
    /// Each activation restarts the timer and schedules the hide. A reused pool object therefore
    /// runs its animation from zero again.
    /// </summary>
    void OnEnable()
    {
        currentTimer = 0;
        StartCoroutine(Disable());
        this.CheckMaterial();
    }

    /// <summary>
    /// Only makes the copies when materialAni is on, and only once per instance, since later calls
    /// find them non-null.
    /// </summary>
    void CheckMaterial()
    {
        if (this.materialAni)
        {
            if (effectTextMtl == null)
            {
                effectTextMtl = GameObject.Instantiate(effectText.material) as Material;
                effectText.material = effectTextMtl;
            }
            if (pointTextMtl == null)
            {
                pointTextMtl = GameObject.Instantiate(pointText.material) as Material;
                pointText.material = pointTextMtl;
            }
        }
    }

    /// <summary>
    /// Deactivation is what returns the popup to the pool: the spawner's GetFontObject only hands
    /// out inactive objects.
    /// </summary>
    public IEnumerator Disable()
    {
        yield return new WaitForSeconds(duration);
        gameObject.SetActive(false);
    }

    void UpdateMaterial(Material mtl, DamageFontSpawner.EffectType effectType)
    {
        // Samples the curve at normalised time: 0.5 s into a 1 s duration evaluates it at 0.5. The
        // Default type matches no case, so g, b and a keep their previous values.
        shaderParam.r = this.aniCurve.Evaluate(currentTimer / duration);
        switch (effectType)
        {
            case DamageFontSpawner.EffectType.Critical:
                shaderParam.g = this.dissolveAmount;
                shaderParam.b = this.bloomIntensity;
                shaderParam.a = this.sliceRange;
                mtl.SetColor("_TransitionColor", transitionColor);
                break;
            case DamageFontSpawner.EffectType.Frost:
                shaderParam.g = this.smoothness;
                shaderParam.b = this.colorStr;
                shaderParam.a = this.texStr;                
                break;
        }
        mtl.SetColor("_ShaderParam", shaderParam);
    }

    /// <summary>
    /// Returns false on hardware lacking image effects, render textures or the ARGB32 format.
    /// Callers then fall back to the Default effect type.
    /// </summary>
    bool CheckSupportHigh()
    {
        if (!SystemInfo.supportsImageEffects ||
            !SystemInfo.supportsRenderTextures ||
            !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32))
        {
            return false;
        }
        return true;
    }

    void LateUpdate()
    {
        // Positioning and animation pause when either singleton is gone or the battle phase is not
        // active.
        if (BattleController.Instance == null) return;
        if (DamageFontSpawner.Instance == null) return;
        if (BattleController.Phase != BattlePhase.Battle)
            return;

        if (materialAni == true)
        {
            // The shader index equals the EffectType value: 0 default, 1 critical, 2 frost. The
            // shader is set on whatever material each Text currently holds.
            this.effectText.material.shader = DamageFontSpawner.Instance.shaders[(int)this.effectType];
            this.pointText.material.shader = DamageFontSpawner.Instance.shaders[(int)this.effectType];
            // Default has no animated parameters. Returning here also skips the repositioning at
            // the end, so a Default popup with materialAni on stays where its draw call placed it.
            if (this.effectType == DamageFontSpawner.EffectType.Default)
                return;

            // Animates only until the timer reaches duration. The clamp makes the last sample
            // exactly curve(1), and the values then hold.
            if (this.currentTimer < this.duration)
            {
                this.currentTimer += Time.deltaTime;
                if (this.currentTimer > this.duration)
                {
                    this.currentTimer = this.duration;
                }
                // Makes sure the copies exist before UpdateMaterial writes to them.
                CheckMaterial();
                this.UpdateMaterial(this.effectTextMtl, this.effectType);
                this.UpdateMaterial(this.pointTextMtl, this.effectType);
            }
        }
        else
        {
            this.effectText.material.shader = DamageFontSpawner.Instance.shaders[0];
            this.pointText.material.shader = DamageFontSpawner.Instance.shaders[0];
        }

        // Projects the anchor to screen pixels and converts them to canvas units measured from the
        // screen centre. Both axes are scaled by canvas height over screen height. For example, a
        // 1080-tall canvas on a 960×540 screen gives a factor of 2, so screen point (580, 270)
        // lands at (200, 0).
        Vector3 _screenPos = BattleController.Instance.WorldToScreenPoint(originPos);
        float _pixelHeight = BattleUI.Instance.layerUICanvas.rect.height / Screen.height;
        Vector3 _rectPos = new Vector3((_screenPos.x - Screen.width * 0.5f) * _pixelHeight, (_screenPos.y - Screen.height * 0.5f) * _pixelHeight, 0);
        if (trans)
        {
            trans.localPosition = _rectPos;
        }
    }


    /// <summary>
    /// Sets the secondary label, such as the critical or heal word. An empty string leaves the
    /// label blank.
    /// </summary>
    public void SetEffectText(string _text, Color _fontColor)
    {
        if (effectText)
        {
            effectText.text = _text;
            effectText.color = _fontColor;
        }
    }

    /// <summary>
    /// Normal-damage path. SetFontEffect picks the text, colours and shader mode from the result
    /// type before the popup is placed.
    /// </summary>
    public void OnDrawFont(Vector3 _originWorldPos, string _point, EN_SERVER_COMMON.__DAMAGE_RESUTL_TYPE__ _damageType)
    {
        if (pointText)
        {
            if (trans == null)
            {
                trans = transform;
            }

            // 위치 셋팅
            originPos = _originWorldPos;
            Vector3 _screenPos = BattleController.Instance.WorldToScreenPoint(originPos);
            float _pixelHeight = BattleUI.Instance.layerUICanvas.rect.height / Screen.height;
            Vector3 _rectPos = new Vector3((_screenPos.x - Screen.width * 0.5f) * _pixelHeight, (_screenPos.y - Screen.height * 0.5f) * _pixelHeight, 0);

			this.SetFontEffect (_damageType, _point);

            // Moving to the last sibling draws this popup above earlier ones that share the
            // parent.
            trans.SetAsLastSibling();
            trans.localPosition = _rectPos;
            trans.localRotation = Quaternion.identity;

            // A pooled popup may hold tweens that already finished, so each tween is rewound
            // before it plays.
            for (int i = 0; i < tweenList.Length; i++)
            {
                tweenList[i].ResetToBeginning();
                tweenList[i].PlayForward();
            }

            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only the critical path turns on the bloom counter and the material animation. On weak
    /// hardware effectType falls back to Default, so LateUpdate uses shader 0 and returns before
    /// animating or moving it.
    /// </summary>
    public void OnDrawCiriticalFont(Vector3 _originWorldPos, string _point)
    {
        if (pointText)
        {
            if (trans == null)
            {
                trans = transform;
            }

            // 위치 셋팅
            originPos = _originWorldPos;
            Vector3 _screenPos = BattleController.Instance.WorldToScreenPoint(originPos);
            float _pixelHeight = BattleUI.Instance.layerUICanvas.rect.height / Screen.height;
            Vector3 _rectPos = new Vector3((_screenPos.x - Screen.width * 0.5f) * _pixelHeight, (_screenPos.y - Screen.height * 0.5f) * _pixelHeight, 0);

            trans.SetAsLastSibling();
            trans.localPosition = _rectPos;
            trans.localRotation = Quaternion.identity;

            for (int i = 0; i < tweenList.Length; i++)
            {
                tweenList[i].ResetToBeginning();
                tweenList[i].PlayForward();
            }

            bloomIntensity = 0.5f;
            dissolveAmount = 1f;
            sliceRange = 10.0f;
            bloomCount.enabled = true;
            this.materialAni = true;
            if (this.CheckSupportHigh() == false)
            {
                effectType = DamageFontSpawner.EffectType.Default;
            }
            else
            {
                effectType = DamageFontSpawner.EffectType.Critical;
            }

            pointText.text = _point;
            pointText.color = BattleUI.Instance.resourceContainer.fontColor.CriticalDamage;
            // The gold transition colour reaches the shader through UpdateMaterial on each
            // animated frame.
            this.transitionColor = new Color32(240, 202, 2, 255);

            SetEffectText(DamageFontSpawner.criticalString, pointText.color);

            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Heal popups come from the Damage pool type. With materialAni off, LateUpdate always uses
    /// shader 0 for them.
    /// </summary>
    public void OnDrawHealFont(Vector3 _originWorldPos, string _point)
    {
        if (pointText)
        {
            if (trans == null)
            {
                trans = transform;
            }

            // 위치 셋팅
            originPos = _originWorldPos;
            Vector3 _screenPos = BattleController.Instance.WorldToScreenPoint(originPos);
            float _pixelHeight = BattleUI.Instance.layerUICanvas.rect.height / Screen.height;
            Vector3 _rectPos = new Vector3((_screenPos.x - Screen.width * 0.5f) * _pixelHeight, (_screenPos.y - Screen.height * 0.5f) * _pixelHeight, 0);

            trans.SetAsLastSibling();
            trans.localPosition = _rectPos;
            trans.localRotation = Quaternion.identity;

            for (int i = 0; i < tweenList.Length; i++)
            {
                tweenList[i].ResetToBeginning();
                tweenList[i].PlayForward();
            }

            bloomIntensity = 0.5f;
            dissolveAmount = 1f;
            sliceRange = 10.0f;
            bloomCount.enabled = false;
            this.materialAni = false;
            if (this.CheckSupportHigh() == false)
            {
                effectType = DamageFontSpawner.EffectType.Default;
            }
            else
            {
                effectType = DamageFontSpawner.EffectType.Critical;
            }

            pointText.text = _point;
            pointText.color = BattleUI.Instance.resourceContainer.fontColor.Restore;
            this.transitionColor = new Color32(0, 176, 80, 255);

            SetEffectText(DamageFontSpawner.healString, pointText.color);

            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Stat-change popup: _point is the signed value string built by the spawner, and
    /// _parameterType is the stat name shown as the label, both in the buff colour.
    /// </summary>
    public void OnDrawParameterUpdateFont(Vector3 _originWorldPos, string _point, string _parameterType)
    {
        if (pointText)
        {
            if (trans == null)
            {
                trans = transform;
            }

            // 위치 셋팅
            originPos = _originWorldPos;
            Vector3 _screenPos = BattleController.Instance.WorldToScreenPoint(originPos);
            float _pixelHeight = BattleUI.Instance.layerUICanvas.rect.height / Screen.height;
            Vector3 _rectPos = new Vector3((_screenPos.x - Screen.width * 0.5f) * _pixelHeight, (_screenPos.y - Screen.height * 0.5f) * _pixelHeight, 0);

            trans.SetAsLastSibling();
            trans.localPosition = _rectPos;
            trans.localRotation = Quaternion.identity;

            for (int i = 0; i < tweenList.Length; i++)
            {
                tweenList[i].ResetToBeginning();
                tweenList[i].PlayForward();
            }

            bloomIntensity = 0.5f;
            dissolveAmount = 1f;
            sliceRange = 10.0f;
            bloomCount.enabled = false;
            this.materialAni = false;
            if (this.CheckSupportHigh() == false)
            {
                effectType = DamageFontSpawner.EffectType.Default;
            }
            else
            {
                effectType = DamageFontSpawner.EffectType.Critical;
            }

            pointText.text = _point;
            pointText.color = BattleUI.Instance.resourceContainer.fontColor.Buff;
            this.transitionColor = new Color32(0, 176, 80, 255);

            SetEffectText(_parameterType, pointText.color);

            gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// Starts from physical-damage defaults with no label and the Default effect type. It then
	/// overrides them for block (block label, block colour, bloom 1.5) and for dodge or CC miss,
	/// where the number itself becomes the dodge text and the label is emptied. Any other result
	/// type keeps the defaults.
	/// </summary>
	void SetFontEffect(EN_SERVER_COMMON.__DAMAGE_RESUTL_TYPE__ _damageType, string _point)
	{
		string effect = string.Empty;
		Color pointColor = BattleUI.Instance.resourceContainer.fontColor.PhysicalDamage;
		// This local shadows the field and is copied into it after the branches.
		Color transitionColor = new Color32(248, 0, 0, 255);
		bloomIntensity = 0.5f;
		dissolveAmount = 1f;
		sliceRange = 10.0f;
		bloomCount.enabled = false;
		materialAni = false;
		effectType = DamageFontSpawner.EffectType.Default;

		if (_damageType == EN_SERVER_COMMON.__DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_BLOCK)
		{
			effect = DamageFontSpawner.blockString;
			pointColor = BattleUI.Instance.resourceContainer.fontColor.Block;
			bloomIntensity = 1.5f;
			transitionColor = new Color32(255, 255, 255, 255);
		}
		else if (_damageType == EN_SERVER_COMMON.__DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_DODGE
			|| _damageType == EN_SERVER_COMMON.__DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_CC_MISS)
		{
			effect = string.Empty;
			_point = DamageFontSpawner.dodgeString;
			pointColor = BattleUI.Instance.resourceContainer.fontColor.IgnoreDamage;
			bloomIntensity = 0.5f;
			transitionColor = new Color32(255, 255, 255, 255);
		}
		pointText.color = pointColor;
		pointText.text = _point;
		this.transitionColor = transitionColor;
		SetEffectText(effect, pointText.color);
		if(this.CheckSupportHigh() == false)
		{
			effectType = DamageFontSpawner.EffectType.Default;
		}
	}
}
