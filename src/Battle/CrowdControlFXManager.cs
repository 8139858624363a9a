using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads, once per battle, the look of every buff and crowd control effect the units' skills can
/// put on: the effect prefab named by the skill's buff/CC row (its CONTINUEFX column) and the icon
/// shown over the unit (ICON_BUNDLENAME). UnitHealth and OverheadFxIcon read them by those names.
/// </summary>
public class CrowdControlFXManager : ISingletonDontDestroy<CrowdControlFXManager>
{
	public static Dictionary<string, CrowdControlFX> ccLists = new Dictionary<string, CrowdControlFX>();
	public static Dictionary<string, Sprite> ccIcon = new Dictionary<string, Sprite>();

	/// <summary>
	/// Names asked for already, loaded or not, so each is loaded once.
	/// </summary>
	private static HashSet<string> requested = new HashSet<string>();

	/// <summary>
	/// Loads the effects and icons of every buff and CC of the unit's skills. Heroes read the hero
	/// skill tables, every other unit the monster ones.
	/// </summary>
	public void CreateAllFxSet(UnitBase _unit)
	{
		if (_unit == null)
		{
			return;
		}

		bool isHero = (_unit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.HERO);

		IEnumerator<KeyValuePair<string, SkillBase>> iter = _unit.skillObjectListEnumerator;
		while (iter.MoveNext())
		{
			SkillBase skill = iter.Current.Value;
			if (skill == null)
			{
				continue;
			}

			for (int i = 0; i < skill.BuffFxIDs.Length; ++i)
			{
				uint fxID = skill.BuffFxIDs[i];
				if (fxID == 0)
				{
					continue;
				}

				if (isHero)
				{
					LoadFx(ClientTableDataBaseDefine.Skill_Buff.GetStringColumn(fxID, FieldBuff.FIELD.SKILL_BUFF_CONTINUEFX, false));
					LoadIcon(ClientTableDataBaseDefine.Skill_Buff.GetStringColumn(fxID, FieldBuff.FIELD.ICON_BUNDLENAME, false));
				}
				else
				{
					LoadFx(ClientTableDataBaseDefine.Skill_Buff_Monster.GetStringColumn(fxID, FieldBuffMonster.FIELD.SKILL_BUFF_CONTINUEFX, false));
					LoadIcon(ClientTableDataBaseDefine.Skill_Buff_Monster.GetStringColumn(fxID, FieldBuffMonster.FIELD.ICON_BUNDLENAME, false));
				}
			}

			for (int i = 0; i < skill.CCFxIDs.Length; ++i)
			{
				uint fxID = skill.CCFxIDs[i];
				if (fxID == 0)
				{
					continue;
				}

				if (isHero)
				{
					LoadFx(ClientTableDataBaseDefine.Skill_CC.GetStringColumn(fxID, FieldCC.FIELD.SKILL_CC_CONTINUEFX, false));
					LoadIcon(ClientTableDataBaseDefine.Skill_CC.GetStringColumn(fxID, FieldCC.FIELD.ICON_BUNDLENAME, false));
				}
				else
				{
					LoadFx(ClientTableDataBaseDefine.Skill_CC_Monster.GetStringColumn(fxID, FieldCCMonster.FIELD.SKILL_CC_CONTINUEFX, false));
					LoadIcon(ClientTableDataBaseDefine.Skill_CC_Monster.GetStringColumn(fxID, FieldCCMonster.FIELD.ICON_BUNDLENAME, false));
				}
			}
		}
	}

	/// <summary>
	/// The sound played when an effect ticks at the start of a turn; an empty name plays nothing.
	/// </summary>
	public static void PlayTurnEffectSound(string _soundName)
	{
		if (string.IsNullOrEmpty(_soundName))
		{
			return;
		}

		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/" + _soundName.ToLower() + ".abd", _soundName, SoundManager.SoundType.Effect);
	}

	/// <summary>
	/// Drops everything loaded for the battle that ended.
	/// </summary>
	public void Destroy()
	{
		foreach (CrowdControlFX fx in ccLists.Values)
		{
			if (fx != null)
			{
				Destroy(fx.gameObject);
			}
		}

		ccLists.Clear();
		ccIcon.Clear();
		requested.Clear();
	}

	/// <summary>
	/// The loaded effects go with this object; the tables are emptied with them.
	/// </summary>
	protected override void OnDestroy()
	{
		ccLists.Clear();
		ccIcon.Clear();
		requested.Clear();
	}

	/// <summary>
	/// Effect prefabs sit in the effect folder: "stun" is asset "stun" of "effect/stun.abd".
	/// </summary>
	private void LoadFx(string _fxName)
	{
		if (string.IsNullOrEmpty(_fxName) || requested.Add("fx:" + _fxName) == false)
		{
			return;
		}

		StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(
			"effect/" + _fxName.ToLower() + ".abd", _fxName,
			delegate(Object _obj, string _abName) { return SetFx(_fxName, _obj as GameObject); },
			SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.None));
	}

	/// <summary>
	/// Keeps the loaded effect under this manager, switched off, and fills the effect pool with its
	/// pieces so the first play needs no load.
	/// </summary>
	private bool SetFx(string _fxName, GameObject fxObject)
	{
		if (fxObject == null)
		{
			return false;
		}

		CrowdControlFX fx = fxObject.GetComponent<CrowdControlFX>();
		if (fx == null)
		{
			Debug.LogError("CrowdControlFX is not exist! - " + _fxName);
			return false;
		}

		fxObject.transform.parent = transform;
		fxObject.SetActive(false);

		for (int i = 0; i < fx.ccEffects.Length; ++i)
		{
			if (fx.ccEffects[i] != null)
			{
				fx.ccEffects[i].ReserveCreateCCEffect();
			}
		}
		for (int i = 0; i < fx.ccLastEffects.Length; ++i)
		{
			if (fx.ccLastEffects[i] != null)
			{
				fx.ccLastEffects[i].ReserveCreateCCEffect();
			}
		}

		ccLists[_fxName] = fx;
		return true;
	}

	/// <summary>
	/// The icon is the texture named like its bundle file: "ui/fxicon/stun.abd" holds "stun".
	/// </summary>
	private void LoadIcon(string _iconBundleName)
	{
		if (string.IsNullOrEmpty(_iconBundleName) || requested.Add("icon:" + _iconBundleName) == false)
		{
			return;
		}

		StartCoroutine(LoadIconCoroutine(_iconBundleName));
	}

	private IEnumerator LoadIconCoroutine(string _iconBundleName)
	{
		string iconName = System.IO.Path.GetFileNameWithoutExtension(_iconBundleName);
		Texture2D texture = null;

		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(
			_iconBundleName, iconName,
			delegate(Object _obj, string _abName) { texture = _obj as Texture2D; return texture != null; },
			SafeInstantiater.InstantiateType.UI, false, ABLoadingType.None));

		if (texture != null)
		{
			ccIcon[_iconBundleName] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
	}
}
