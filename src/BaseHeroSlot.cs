/*
 * Shows one hero in a slot, either an owned hero found by its unique key or a hero taken only from
 * the table by ID. Every Display path first calls Initialize, which resets the slot to its empty
 * look. It then fills in the icon, level, stars and attribute mark, and only at the end shows
 * _mainObject and hides _emptyObject. If the hero's atlas is already loaded the face sprite is set
 * at once; otherwise the atlas load is requested and GetHeroIconCallBack sets the sprite when it
 * arrives. Stars use two arrays: backgrounds up to the maximum rank, and filled stars up to the
 * current rank.
 */
using UnityEngine;

public class BaseHeroSlot : UnitSlot
{
	public GameObject _mainObject;
	public GameObject _emptyObject;
	public GameObject _emptyMarkObject;
	public GameObject _hereMarkObject;

	public UILabel _transcendenceLabel;

	public void OnEnable()
	{
		//OnEnable에서 불리면 Initalize가 GetIconCallBack에서 호출될 우려가 있어 막음
	}

	/// <summary>
	/// Resets the slot to its empty look: main hidden, empty shown, face and transcendence label
	/// hidden. Every Display variant calls this first, so values from an earlier hero never carry
	/// over.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();

		if (_mainObject != null)
		{
			_mainObject.SetActive(false);
		}

		if (_emptyObject != null)
		{
			_emptyObject.SetActive(true);
		}

		if (faceSprite != null)
		{
			faceSprite.gameObject.SetActive(false);
		}

		if (_transcendenceLabel != null)
		{
			_transcendenceLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The unique ID comes from the owned-unit list, and level, stars and transcendence come from
	/// the server stat. If no stat is found, the method returns after the icon request, and
	/// _mainObject stays hidden.
	/// </summary>
	public override void Display(long heroUniqueKey)
	{
		Initialize();

		if (heroUniqueKey == 0)		// 빈것은 그냥 리턴
		{
			return;
		}

		_uniqueKey = heroUniqueKey;
		_uniqueID = AcquiredUnitList.Instance.GetUnitUniqueID(uniqueKey);

		GetHeroIcon();

		ServerStat stat = AcquiredUnitList.Instance.GetHeroServerStat(uniqueKey);
		if (stat == null)
			return;

		if (unitLevel)
		{
			unitLevel.gameObject.SetActive(true);
			SetLevel(stat.level, stat.maxLevel);
		}

		ShowStarRank(stat);

		if (attributeMark != null)
		{
			ClientGameDefine.GetUnitAttributeSprite(uniqueID, attributeMark, "Lobby_attribute_large_0");  //L 200015271231 수정 19개 전체 아틀라스 사이즈 확장 스프라이트 이미지 적용
			attributeMark.gameObject.SetActive(true);
		}

		if (_transcendenceLabel != null)  //L200015300459
		{
			// A transcendence of 3 shows "+3". A value of 0 or below hides the label.
			if (stat.transcendence > 0)
			{
				_transcendenceLabel.text = string.Format("+{0}", stat.transcendence);
				_transcendenceLabel.gameObject.SetActive(true);
			}
			else
			{
				_transcendenceLabel.gameObject.SetActive(false);
			}
		}

		if (_mainObject != null)
		{
			_mainObject.SetActive(true);
		}

		if (_emptyObject != null)
		{
			_emptyObject.SetActive(false);
		}
	}

	public override void Display()
	{
		Display(uniqueKey);
	}

	/// <summary>
	/// The key is set to 0, so the slot is not tied to an owned hero. Level and stars come from the
	/// level and _starRank values the slot already holds, not from the table.
	/// </summary>
	public void DisplayByHeroID(int _heroID)
	{
		Initialize();

		if (_heroID == 0)		// 빈것은 그냥 리턴
		{
			return;
		}

		_uniqueKey = 0;
		_uniqueID = _heroID;

		GetHeroIcon();

		SetLevel(level);

		ShowStarRank(_starRank);

		if (attributeMark != null)
		{
			ClientGameDefine.GetUnitAttributeSprite(uniqueID, attributeMark, "Lobby_attribute_large_0");  //L 200015271231 수정 19개 전체 아틀라스 사이즈 확장 스프라이트 이미지 적용
			attributeMark.gameObject.SetActive(true);
		}

		if (_mainObject != null)
		{
			_mainObject.SetActive(true);
		}

		if (_emptyObject != null)
		{
			_emptyObject.SetActive(false);
		}
	}

	// null 인 경우 1레벨 표시용
	public void DisplayByHeroIDOriginal(int _heroID)
	{
		Initialize();
		_uniqueKey = 0;
		_uniqueID = _heroID;

		GetHeroIcon();

		// Star rank comes from the hero table. The level is always shown as 1, and the maximum
		// level is looked up in Hero_MaxLevel by that star rank.
		int _starRank = ClientTableDataBaseDefine.Hero.GetintColumn(_uniqueID, FieldHero.FIELD.STARRANK);

		ShowStarRank(_starRank);

		if (unitLevel)
		{
			unitLevel.gameObject.SetActive(true);
			SetLevel(1, ClientTableDataBaseDefine.Hero_MaxLevel.GetintColumn(_starRank, FieldHeroMaxlevel.FIELD.MAXLEVEL));
		}

		if (_transcendenceLabel)
		{
			_transcendenceLabel.gameObject.SetActive(false); //200015300377
		}

		if (attributeMark != null)
		{
			ClientGameDefine.GetUnitAttributeSprite(_uniqueID, attributeMark, "Lobby_attribute_large_0");  //L 200015271231 수정 19개 전체 아틀라스 사이즈 확장 스프라이트 이미지 적용
			attributeMark.gameObject.SetActive(true);
		}

		if (_mainObject != null)
		{
			_mainObject.SetActive(true);
		}

		if (_emptyObject != null)
		{
			_emptyObject.SetActive(false);
		}
	}

	public void GetHeroIcon()
	{
		// A hero ID that is not in the table leaves the face sprite hidden.
		if (!ClientTableDataBaseDefine.Hero.Check(uniqueID))
			return;

		TypeATLAS.ATLAS atls = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn(uniqueID, FieldHero.FIELD.ATLAS);
		UIAtlas mAtlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(atls);

		if (mAtlas != null)
		{
			ClientGameDefine.GetHeroSprite(uniqueID, faceSprite);
			faceSprite.gameObject.SetActive(true);
		}
		else
		{
			// The sprite is set later by GetHeroIconCallBack once the atlas finishes loading.
			ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(atls, ABLoadingType.Lobby, GetHeroIconCallBack);
		}
	}

	public bool GetHeroIconCallBack(Object obj, int tdbId)
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so a load
		// that finishes after the slot is gone does nothing.
		if (this == null)
		{
			return false;
		}

		if (obj == null)
			return false;

		ClientGameDefine.GetHeroSprite(uniqueID, faceSprite);
		faceSprite.gameObject.SetActive(true);

		return true;
	}

	/// <summary>
	/// 별 표시
	/// </summary>
	public void ShowStarRank(ServerStat stat)
	{
		if (stat == null)
			return;

		// Stores the max and current ranks on the slot as well as drawing them.
		_maxStarRank = stat.maxStarRank;

		for (int i = 0; i < starRankBackground.Length; ++i)
		{
			if (starRankBackground[i] == null)
			{
				continue;
			}

			if (_maxStarRank > i)
			{
				starRankBackground[i].gameObject.SetActive(true);
			}
			else
			{
				starRankBackground[i].gameObject.SetActive(false);
			}
		}

		_starRank = stat.starRank;

		for (int i = 0; i < starRank.Length; ++i)
		{
			if (starRank[i] == null)
			{
				continue;
			}

			// With max 5 and current 3, the first loop shows backgrounds 0 to 4. This loop then
			// shows stars 0 to 2 and hides their backgrounds, which leaves 3 filled stars and 2
			// empty ones.
			if (_starRank > i)
			{
				starRank[i].gameObject.SetActive(true);
				starRankBackground[i].gameObject.SetActive(false);
			}
			else
			{
				starRank[i].gameObject.SetActive(false);
			}
		}
	}
}
