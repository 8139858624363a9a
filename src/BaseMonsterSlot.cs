using UnityEngine;

public class BaseMonsterSlot : UnitSlot
{
    public UISprite classType;

    public void OnEnable()
    {
        // OnEnable에서 Initialize가 GetIconCallBack에서 호출될 우려가 있어 막음
    }

    //Initialize 함수 상속 없이 불림 (설정값이 있는 경우 wait없이 빌드)
    public override void Display(long heroUniqueKey)
    {
        Initialize();

        uniqueKey = heroUniqueKey;         //parameter를 통해 key를 강제로 세팅하고 있으므로 키값이 설정되어진다.
        // The monster slot uses the key as its table ID, so keys must fit an int.
        uniqueID = (int)heroUniqueKey;

        GetMonsterIcon();

        DisplayLevel();
        DisplayAttribute();
        DisplayStarRank();
        base.gameObject.SetActive(true);
    }

    public override void Display()
    {
        Display(uniqueKey);
    }

    private void DisplayLevel()
    {
        if (unitLevel == null)
            return;

        // A level below 1 hides the level label.
        if (level < 1)
        {
            unitLevel.gameObject.SetActive(false);
        }
        else
        {
            unitLevel.text = level.ToString();
            unitLevel.gameObject.SetActive(true);
        }
    }

    private void DisplayAttribute()
    {
        string ATTRIBUTE_Name = string.Empty;
        TypeATTRIBUTE.ATTRIBUTE attr = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Monster.GetintColumn(uniqueID, FieldMonster.FIELD.ATTRIBUTE);
        // The sprite name is the prefix plus the attribute number, so attribute 3 gives
        // "Lobby_attribute_large_03".
        ATTRIBUTE_Name = "Lobby_attribute_large_0" + ((int)attr).ToString();

        if (attributeMark != null)
        {
            attributeMark.spriteName = ATTRIBUTE_Name;  //200015271231 수정 19개 전체 아틀라스 사이즈 확장 스프라이트 이미지 적용
    
            attributeMark.gameObject.SetActive(true);
        }
    }

    private void DisplayStarRank()
    {
        int _starRank = ClientTableDataBaseDefine.Monster.GetintColumn(uniqueID, FieldMonster.FIELD.CLASS);
        ShowStarRank(_starRank);
    }

    public void GetMonsterIcon()
    {
        TypeATLAS.ATLAS atls = (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Monster.GetintColumn(uniqueID, FieldMonster.FIELD.ATLAS);
        UIAtlas mAtlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(atls);

        if (mAtlas != null)
        {
            ClientGameDefine.GetMonsterSprite(uniqueID, faceSprite);
            faceSprite.gameObject.SetActive(true);
        }
        else
        {
            ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(atls, ABLoadingType.Lobby, GetMonsterIconCallBack);
        }
    }

    /// <summary>
    /// Like the hero slot, this checks whether the slot was destroyed before the atlas
    /// finished loading.
    /// </summary>
    public bool GetMonsterIconCallBack(Object obj, int tdbId)
    {
        if (obj == null)
            return false;

        if (this == null || faceSprite == null)
            return false;

        ClientGameDefine.GetMonsterSprite(uniqueID, faceSprite);
        faceSprite.gameObject.SetActive(true);

        return true;
    }

    //몬스터에서는 사용되지 않는다. (어드벤쳐는 배치 정보 무시)
    public override void SetLevel(int _level, int _maxLevel = 0, bool _showMaxLevel = true)
    {
        level = _level;
        DisplayLevel();
    }
}
