/*
 * Pools and schedules the battle's floating damage, critical, heal and stat popups. Awake
 * pre-creates ten instances per configured prefab, caches localized labels into static strings
 * that DamageFont reads, and makes sure there are three shaders indexed by EffectType. The static
 * Draw methods reject calls outside the battle phase or while BattleUI is missing or inactive.
 * They then start a coroutine on the singleton that staggers popups arriving together, using
 * currentDrawingCount as the queue position. GetFontObject hands out an inactive pooled object and
 * can grow the pool.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class DamageFontSpawner : MonoBehaviour
{
    static public DamageFontSpawner Instance;
    /// <summary>
    /// The values double as indexes into shaders: Default 0, Critical 1, Frost 2.
    /// </summary>
    public enum EffectType
    {
        Default,
        Critical,
        Frost,
        Max,
    }
    /// <summary>
    /// In fonts, each entry pairs a type with its inspector prefab. In fontSpawnList, each entry
    /// pairs a type with a live instance.
    /// </summary>
    [Serializable]
    public struct FONTS
    {
        public BattleDamageFontType fontType;
        public GameObject fontObject;
    }
    public float drawDelay = 0.1f;
    public FONTS[] fonts;
    List<FONTS> fontSpawnList = new List<FONTS>();
    /// <summary>
    /// Time since the last normal-damage popup drew. DrawFontCoroutine resets it, and Update
    /// advances it only while the count is above zero.
    /// </summary>
    static float drawDelayTimer;
    /// <summary>
    /// Number of popups in the current burst; each queued popup waits in proportion to its place.
    /// </summary>
    public static int currentDrawingCount;

    public static string criticalString;
    public static string blockString;
    public static string dodgeString;
    public static string healString;
    public static string trueDamageString;
    [HideInInspector]
    public Shader[] shaders;

    void Awake()
    {
        Instance = this;
        // Copies are tagged with the array index cast to BattleDamageFontType, not with
        // fonts[i].fontType. The inspector order therefore decides which type each prefab is
        // pooled under.
        for (int i = 0; i < fonts.Length; i++)
        {
            for (int o = 0; o < 10; o++)
            {
                FONTS font = new FONTS();
                font.fontType = (BattleDamageFontType)i;
                font.fontObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(fonts[i].fontObject, transform.position, Quaternion.identity, SafeInstantiater.InstantiateType.UI) as GameObject;
                font.fontObject.transform.SetParent(transform);
                font.fontObject.transform.localScale = Vector3.one;
                // Parks each copy at y -500 in world space.
                font.fontObject.transform.position = (new Vector3(0, -500, 0));
                fontSpawnList.Add(font);
            }
        }
        criticalString = Localization.Get("Battle_Msg_Critical");
        blockString = Localization.Get("Battle_Msg_Block");
        dodgeString = Localization.Get("Battle_Msg_Dodge");
        healString = Localization.Get("Battle_Msg_Heal");
        trueDamageString = Localization.Get("Battle_Msg_Ignore_Damage");

        drawDelayTimer = 0;
        currentDrawingCount = 0;
        // An inspector-supplied array is kept only when it has exactly three entries. Otherwise it
        // is rebuilt by name in EffectType order.
        if (shaders.Length != 3)
        {
            shaders = new Shader[3];
            shaders[0] = Shader.Find("ATM/DefaultFont");
            shaders[1] = Shader.Find("ATM/DamageFont");
            shaders[2] = Shader.Find("ATM/DamageFont2");
        }
    }

	void OnDestroy()
	{
		// Clearing the static reference makes DamageFont.LateUpdate stop its work once this
		// spawner is gone.
		Instance = null;
	}

	void Update()
	{
        // Key shortcuts. C shows a critical number from 96 to 119 (the int Range upper bound is
        // exclusive); V shows a block. The popup goes over the skill-test unit in skill-test mode,
        // otherwise over the current active unit.
        if (Input.GetKeyUp(KeyCode.C))
        {
            if (StageManager.Mode == SceneMode.SkillTest)
                DrawFont(SkillToolManager.Instance.testUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), UnityEngine.Random.Range(96, 120), EN_SERVER_COMMON.__DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_NORMAL, true);
            else
                DrawFont(BattleController.CurrentActiveUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), UnityEngine.Random.Range(96, 120), EN_SERVER_COMMON.__DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_NORMAL, true);
        }
        else if (Input.GetKeyUp(KeyCode.V))
        {
            if (StageManager.Mode == SceneMode.SkillTest)
                DrawFont(SkillToolManager.Instance.testUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), UnityEngine.Random.Range(96, 120), EN_SERVER_COMMON.__DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_BLOCK);
            else
                DrawFont(BattleController.CurrentActiveUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), UnityEngine.Random.Range(96, 120), EN_SERVER_COMMON.__DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_BLOCK);
        }

        // Once drawDelayTimer exceeds drawDelay, the count resets and the next popup draws
        // immediately.
        if (currentDrawingCount > 0)
        {
            drawDelayTimer += Time.deltaTime;
            if (drawDelayTimer > drawDelay)
            {
                currentDrawingCount = 0;
            }
        }
	}

    public static void DrawParameterUpdateFont(Transform createTrans, int _value, string _statName)
    {
        if (BattleUI.Instance)
        {
            if (BattleUI.Instance.gameObject.activeSelf == false)
                return;
        }
        else
        {
            return;
        }

        if (BattleController.Phase != BattlePhase.Battle)
            return;
        // Adds an explicit sign: 5 becomes "+5", -3 becomes "-3", and 0 stays "0".
        string strValue = "0";
        if (_value > 0)
            strValue = string.Format("+{0}", _value);
        else if (_value < 0)
            strValue = _value.ToString();

        Instance.StartCoroutine(DrawParameterUpdateFontCoroutine(createTrans.position, strValue, _statName, 0.2f));
    }

    /// <summary>
    /// Critical wins when both flags are set. The damage type reaches only the normal path.
    /// </summary>
    public static void DrawFont(Transform createTrans, int _value, EN_SERVER_COMMON.__DAMAGE_RESUTL_TYPE__ _damageType, bool _isCritical = false, bool _isHeal = false)
    {
        if (BattleUI.Instance)
        {
            if (BattleUI.Instance.gameObject.activeSelf == false)
                return;
        }
        else
        {
            return;
        }

        if (BattleController.Phase != BattlePhase.Battle)
            return;

        // The position is captured now, so a delayed popup appears where the target was when hit.
        if (_isCritical)
            Instance.StartCoroutine(DrawCriticalFontCoroutine(createTrans.position, _value.ToString(), 0.2f));
        else if (_isHeal)
            Instance.StartCoroutine(DrawHealFontCoroutine(createTrans.position, _value.ToString(), 0.2f));
        else
            Instance.StartCoroutine(DrawFontCoroutine(createTrans.position, _value.ToString(), _damageType, 0.2f));
    }

    /// <summary>
    /// The first popup in a burst draws at once and the nth waits 0.2·(n−1) s. For example, three
    /// hits in one frame draw at 0, 0.2 and 0.4 s.
    /// </summary>
    static IEnumerator DrawFontCoroutine(Vector3 _worldPos, string _point, EN_SERVER_COMMON.__DAMAGE_RESUTL_TYPE__ _damageType, float _delay)
    {
        if (currentDrawingCount == 0)
        {
            currentDrawingCount++;
        }
        else
        {
            currentDrawingCount++;
            yield return new WaitForSeconds(_delay * (currentDrawingCount - 1));
        }

        // This can return null when the pool is full, and the popup is then dropped.
        GameObject _font = Instance.GetFontObject(BattleDamageFontType.Damage);
        if (_font)
        {
            DamageFont _damageFont = _font.GetComponent<DamageFont>();
            _damageFont.OnDrawFont(_worldPos, _point, _damageType);
        }

        drawDelayTimer = 0;
    }

    static IEnumerator DrawCriticalFontCoroutine(Vector3 _worldPos, string _point, float _delay)
    {
        if (currentDrawingCount == 0)
        {
            currentDrawingCount++;
        }
        else
        {
            currentDrawingCount++;
            yield return new WaitForSeconds(_delay * (currentDrawingCount - 1));
        }

        GameObject _font = Instance.GetFontObject(BattleDamageFontType.Critical);
        if (_font)
        {
            DamageFont _damageFont = _font.GetComponent<DamageFont>();
            _damageFont.OnDrawCiriticalFont(_worldPos, _point);
        }
    }

    static IEnumerator DrawHealFontCoroutine(Vector3 _worldPos, string _point, float _delay)
    {
        if (currentDrawingCount == 0)
        {
            currentDrawingCount++;
        }
        else
        {
            currentDrawingCount++;
            yield return new WaitForSeconds(_delay * (currentDrawingCount - 1));
        }

        // Heal popups share the Damage pool type.
        GameObject _font = Instance.GetFontObject(BattleDamageFontType.Damage);
        if (_font)
        {
            DamageFont _damageFont = _font.GetComponent<DamageFont>();
            _damageFont.OnDrawHealFont(_worldPos, _point);
        }
    }

    static IEnumerator DrawParameterUpdateFontCoroutine(Vector3 _worldPos, string _point, string _parameterType, float _delay)
    {
        if (currentDrawingCount == 0)
        {
            currentDrawingCount++;
        }
        else
        {
            currentDrawingCount++;
            yield return new WaitForSeconds(_delay * (currentDrawingCount - 1));
        }

        GameObject _font = Instance.GetFontObject(BattleDamageFontType.Damage);
        if (_font)
        {
            DamageFont _damageFont = _font.GetComponent<DamageFont>();
            _damageFont.OnDrawParameterUpdateFont(_worldPos, _point, _parameterType);
        }
    }

    /// <summary>
    /// Scans for the first inactive object of the requested type. If none is found and the pool
    /// holds 20 or fewer entries, it clones the first fonts prefab with a matching fontType. For
    /// example, two prefabs start the pool at 20, it can grow once to 21, and after that it returns
    /// null.
    /// </summary>
    public GameObject GetFontObject(BattleDamageFontType _fontType)
    {
        GameObject _font = null;
        for (int i = 0; i < fontSpawnList.Count; i++)
        {
            if (_fontType == fontSpawnList[i].fontType)
            {
                if (fontSpawnList[i].fontObject.activeSelf == false)
                {
                    _font = fontSpawnList[i].fontObject;
                    break;
                }
            }
        }
        // 꺼내서잇는게 없다.
        if (_font == null)
        {
            if (fontSpawnList.Count > 20)
            {
                Debug.Log("no more create damage font!!");
                return _font;
            }
            FONTS _newFont = new FONTS();
            _newFont.fontType = _fontType;
            for (int i = 0; i < fonts.Length; i++)
            {
                if (fonts[i].fontType == _fontType)
                {
                    _font = fonts[i].fontObject;
                    break;
                }
            }
            if (_font)
            {
                _newFont.fontObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(_font, transform.position, Quaternion.identity, SafeInstantiater.InstantiateType.UI) as GameObject;
                _newFont.fontObject.transform.SetParent(transform);
                _newFont.fontObject.transform.localScale = Vector3.one;
                // New copies start inactive, so the caller's SetActive(true) triggers
                // DamageFont.OnEnable.
                _newFont.fontObject.SetActive(false);
                fontSpawnList.Add(_newFont);
                _font = _newFont.fontObject;
            }
        }
        return _font;
    }

    /// <summary>
    /// Deactivates obj only when a pooled entry has the same hash code; anything else is left
    /// alone.
    /// </summary>
    public void Disable(GameObject obj)
    {
        for (int i = 0; i < fontSpawnList.Count; i++)
        {
            if (fontSpawnList[i].fontObject.GetHashCode() == obj.GetHashCode())
            {
                obj.SetActive(false);
                break;
            }
        }
    }
}
