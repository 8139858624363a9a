/*
 * Base UI slot that shows a unit's face, level, star rank and attribute mark, and carries a
 * selection button. Initialize zeroes the keys and hides the optional widgets. SetLevel writes the
 * level label, looking the maximum up in the hero tables when none is passed. SetStarRank stores
 * the rank and its maximum, then ShowStarRank lights star backgrounds up to the maximum and stars
 * up to the rank. The Display overloads are empty hooks for subclasses.
 */
using UnityEngine;

public class UnitSlot : MonoBehaviour
{
	public UITexture faceTexture;
	public UISprite faceSprite;   // キャラクター顔アイコン
	public UILabel unitLevel;   // キャラクターのレベル
	public UISprite[] starRank = new UISprite[6];	//成長の星
	public UISprite[] starRankBackground = new UISprite[6];	//成長の星BG（最大段階を表示する用）
	public UISprite attributeMark;	// キャラクター属性
	public UIWidget[] scaleWidgetScale;

	//選択用ボタン
	public UIButton eventButton;

	protected int _starRank;
	protected int _maxStarRank;
	protected int level;
	protected int maxLevel;
	protected bool faceUpdate;

    /// <summary>
    /// Starts at -1 and becomes 0 after Initialize.
    /// </summary>
    protected long _uniqueKey = -1;
    public long uniqueKey {
        get { return _uniqueKey; }
        set { _uniqueKey = value; }
    }

    /// <summary>
    /// SetLevel uses this as the Hero table key when it has to look up the maximum level.
    /// </summary>
    protected int _uniqueID = -1;
    public int uniqueID{
        get { return _uniqueID; }
        set { _uniqueID = value; }
    }

    public virtual void Initialize(){
        _uniqueKey = 0;
        _uniqueID = 0;        
        if (attributeMark != null) {
            attributeMark.gameObject.SetActive (false);
        }
        if (faceSprite != null) {
            faceSprite.gameObject.SetActive (false);
        }
        if (unitLevel != null) {
            unitLevel.gameObject.SetActive (false);
        }
        if (starRank != null) {
            for (int index = 0; index < starRank.Length; index++) {
                if (starRank [index] != null) {
                    starRank [index].gameObject.SetActive (false);
                }
            }
        }
        if (starRankBackground != null) {
            for (int index = 0; index < starRankBackground.Length; index++) {
                if (starRankBackground [index] != null) {
                    starRankBackground [index].gameObject.SetActive (false);
                }
            }
        }
        
    }

	public virtual void Display(long heroUniqueKey){}
	public virtual void Display(){}

	public virtual void SetLevel(int _level ,int _maxLevel = 0 ,bool _showMaxLevel = true) 
	{
		if (unitLevel == null)
		{
			return;
		}

		// A level below 1 hides the label without storing anything, so GetLevel keeps returning
		// the previous value.
		if (_level < 1)
		{
			unitLevel.gameObject.SetActive(false);
		}
		else
		{
			level = _level;
			maxLevel = _maxLevel;

			if (_showMaxLevel)
			{
				if (maxLevel > 0) {
					unitLevel.text  = string.Format("{0}/{1}",_level ,_maxLevel );
					unitLevel.gameObject.SetActive(true);

				} else {
					// With hukaatiLevel fixed at 0, the maximum is just the KAKUSEI value of the
					// hero's GROUP row. For example, SetLevel(30) with a KAKUSEI of 60 shows
					// "30/60".
					int hukaatiLevel = 0;
					int kakuseiLevel = ClientTableDataBaseDefine.Hero_MaxLevel.GetintColumn (ClientTableDataBaseDefine.Hero.GetintColumn(uniqueID,FieldHero.FIELD.GROUP),FieldHeroMaxlevel.FIELD.KAKUSEI);
					maxLevel = kakuseiLevel + hukaatiLevel * 2;
					unitLevel.text  = string.Format("{0}/{1}",_level ,maxLevel );
                    unitLevel.gameObject.SetActive(true);
				}
			}
			else
			{
				// With the maximum hidden, maxLevel still keeps the value that was passed in.
				unitLevel.text = _level.ToString();
			    unitLevel.gameObject.SetActive(true);
			}
		}
	}

	public int GetLevel() 
	{
		return level;
	}
	
	public int GetMaxLevel() 
	{
		return maxLevel;
	}

	public void SetClassMark()
	{
	}

	public void SetAttributeMark()
	{
	}

	public void ShowAttributeMark(bool enable)
	{
		if (attributeMark != null)
		{
			attributeMark.gameObject.SetActive(enable);
		}
	}

	public void GetSize(ref float _width, ref float _height)
	{
		UIWidget widget = gameObject.GetComponent<UIWidget>();
		if (widget == null)
		{
			// Without a UIWidget, the ref arguments are left as the caller passed them.
			return;
		}
		_width = widget.localSize.x;
		_height = widget.localSize.y;
	}

	public virtual void SetScaleBySize(float _width, float _height)
	{
		float sizeX = 0.0f;
		float sizeY = 0.0f;
		GetSize(ref sizeX, ref sizeY);

		// The scale is the target size over the current size: a 100x50 widget asked for 200x100
		// gets the scale (2, 2, 1).
		float tmpX = _width / sizeX;
		float tmpY = _height / sizeY;

		Vector3 tmpScale = new Vector3(tmpX, tmpY, 1f);
		gameObject.transform.localScale = tmpScale;
	}

	public virtual void ShowStarRank(int count)
	{
		// Counts above 6 are ignored entirely, leaving the previous stars shown. Both loops index
		// every element without null checks, so these arrays must be fully assigned.
		if (6 < count)
		{
			return;
		}

		for (int i = 0; i < starRankBackground.Length; i++) 
		{		
			// Backgrounds follow _maxStarRank and stars follow count: a maximum of 5 with a count
			// of 3 shows five backgrounds and three stars.
			if (_maxStarRank > i) 
			{
				starRankBackground[i].gameObject.SetActive(true);
			} else 
			{
				starRankBackground[i].gameObject.SetActive(false);
			}
		}

		for (int i = 0; i < starRank.Length; i++)
		{		
			if (count > i)
			{
				starRank[i].gameObject.SetActive(true);
			}
			else
			{
				starRank[i].gameObject.SetActive(false);
			}
		}
	}

	public int GetStarRank()
	{
		return _starRank;
	}

	public void SetStarRank(int _rank, int _maxRank)
	{
		// GetStarRank returns this stored rank, not the number of stars currently shown.
		_starRank = _rank;
		_maxStarRank = _maxRank;

		ShowStarRank(_starRank);
	}
}
