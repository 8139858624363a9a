/*
 * Shows a hero in a popup with its name, star rank and attribute icon taken from the hero table,
 * plus a 3D model loaded from an asset bundle under a model point. InitPage checks the hero ID,
 * fills the labels and starts the load. InstanceModel runs when the load finishes: it clears the
 * model point, links the model to mouse spinning and to the saved point transform, and adds front
 * and back effects and a shadow. OnEnable links a blurred background image, and OnDisable destroys
 * the created model and effects and releases that blur texture.
 */
using UnityEngine;

public class MailUnitModelManager : LobbyPopup
{
    public GameObject Camera_Model;
    public GameObject Camera_UI;
    public GameObject Model_Point;
    public GameObject Model_Object;
    public GameObject common_shadow;
    public SpinWithMouse MySpinWithMouse;
    public UILabel MyHeroName;
    public UISprite MyAttributeType;
    public UISprite[] StarSprite = new UISprite[6];

    /// <summary>
    /// Hero table ID of the shown hero; InitPage sets it before the model load and InstanceModel
    /// read it.
    /// </summary>
    public ushort MyTDBID;

    /// <summary>
    /// Makes the model point's first local position and rotation the saved values, so every later
    /// load reuses that starting transform.
    /// </summary>
    private bool firstSetting = false;

    public CameraScreenQuad _cameraScreenQuad;

    private Vector3 _oldPosition = Vector3.zero;
    private Vector3 _oldRotation = Vector3.zero;

    //[iOS][실드깜빡임][약강조]#10 유닛 Play ABD 에서 표현되지 않는 문제.
    public GameObject EffectForeground;//이펙트 표현을 위한 프리팹의 앞면
    public GameObject EffectBackground;//이펙트 표현을 위한 프리팹의 뒷면

    public GameObject CreatedEffectForeground;//이펙트 표현을 위한 프리팹의 앞면
    public GameObject CreatedEffectBackground;//이펙트 표현을 위한 프리팹의 뒷면

    Vector3 ShadowScale = new Vector3(0.75f, 0.75f, 0.75f);


    public void InitPage(ushort Hero_TDBID)
    {
        // The popup is activated before the ID check, so an unknown ID still leaves it shown, with
        // only an error message.
        this.gameObject.SetActive(true);
        if (!ClientTableDataBaseDefine.Hero.Check(Hero_TDBID))
        {
            ClientGameDefine.MsgError("mail_fail_unknow_error");
            return;
        }

        MyTDBID = Hero_TDBID;

        // The old model is destroyed before the next one loads, so a popup reused for another hero
        // never shows two models.
        if (Model_Object != null)
        {
            Destroy(Model_Object);
        }

        // Only the root's layer is set here; child objects keep their own layers.
        if (gameObject.layer != 8)
            gameObject.layer = 8;

        //Hero 이름 표시
        MyHeroName.text = ClientTableDataBaseDefine.Hero.GetStringColumn(MyTDBID, FieldHero.FIELD.Name, true);

        //Hero 별 등급 표시
        SetStarRank(ClientTableDataBaseDefine.Hero.GetintColumn(MyTDBID, FieldHero.FIELD.Rank));

        //Hero 속성 표시
        ClientGameDefine.GetUnitAttributeSprite(MyTDBID, MyAttributeType, "Lobby_attribute_large_0");

        OnLoadHeroModel();
    }

    public void OnLoadHeroModel()
    {
        // The bundle name comes from the DisplayABName column and the asset name from
        // DisplayModel.
        string Model_Numer = ClientTableDataBaseDefine.Hero.GetStringColumn(MyTDBID, FieldHero.FIELD.DisplayABName);
        string Model_unitgroup_path = ClientTableDataBaseDefine.Hero.GetStringColumn(MyTDBID, FieldHero.FIELD.DisplayModel);

        LoadUnitPrefab(Model_Numer, Model_unitgroup_path);
    }

    void LoadUnitPrefab(string bundleName, string displayModel)
    {
        // The load is asynchronous with InstanceModel as its callback, so InitPage returns before
        // the model exists.
        StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(bundleName, displayModel, InstanceModel,
            SafeInstantiater.InstantiateType.Hero, true, ABLoadingType.HeroDisplay));
    }

    bool InstanceModel(UnityEngine.Object obj, string abName)
    {
        // Removes every child of the model point, including effects and the shadow from an earlier
        // load; Destroy is deferred to the end of the frame, so childCount does not shrink during
        // the loop.
        int count = Model_Point.gameObject.transform.childCount;
        for (int i = 0; i < Model_Point.gameObject.transform.childCount; i++)
        {
            Transform Child = Model_Point.gameObject.transform.GetChild(i);
            Destroy(Child.gameObject);

        }

        Model_Object = obj as GameObject;
        MySpinWithMouse.target = Model_Object.transform;

        UnitDisplay Unit_Object = Model_Object.GetComponent<UnitDisplay>();

        if (Model_Point != null && firstSetting == false)
        {
            firstSetting = true;
            _oldPosition = Model_Point.transform.localPosition;
            _oldRotation = Model_Point.transform.localRotation.eulerAngles;
        }

        Unit_Object.SetOldTransform(_oldPosition, _oldRotation, 1);

        Unit_Object.heroId = this.MyTDBID;
        Unit_Object.groupId = ClientTableDataBaseDefine.Hero.GetintColumn(MyTDBID, FieldHero.FIELD.GroupID);

        // The coroutine runs on this popup, so it stops when the popup is deactivated.
        StartCoroutine(Unit_Object.PlaySocialAnimation(false, 10));

        if (Unit_Object != null)
        {
            Unit_Object.spawnPoint_ = Model_Point;
        }

        Main.Instance.HideWait();

        //[iOS][실드깜빡임][약강조]#10 유닛 Play ABD 에서 표현되지 않는 문제.
        CreatedEffectForeground = Object.Instantiate(EffectForeground) as GameObject;
        CreatedEffectForeground.transform.parent = Model_Point.transform;
        CreatedEffectForeground.transform.localPosition = new Vector3(0, 1f, 0);
        CreatedEffectForeground.transform.localScale = Vector3.one;
        CreatedEffectForeground.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);

        CreatedEffectBackground = Object.Instantiate(EffectBackground) as GameObject;
        CreatedEffectBackground.transform.parent = Model_Point.transform;
        CreatedEffectBackground.transform.localPosition = new Vector3(0, 1f, 0);
        CreatedEffectBackground.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
        CreatedEffectBackground.transform.localScale = Vector3.one;

        // The shadow is not kept in a field; only the child cleanup at the next load removes it.
        GameObject Shadow = GameObject.Instantiate(common_shadow) as GameObject;
        Shadow.transform.parent = Model_Point.transform;
        Shadow.transform.localPosition = new Vector3(0, 0, 0);
        Shadow.transform.localScale = ShadowScale;

        SoundManager.Instance.PlayOneShotByAB("sound/ui.abd", "UI_popup_effect", SoundManager.SoundType.UI, this.gameObject);

        return true;
    }

    private void SetStarRank(int GetStarRank)
    {
        // Example: rank 3 gives clear stars at indexes 0 to 2 and empty stars at 3 to 5; a rank of
        // 6 or more shows all six clear, and a rank below 1 shows none.
        for (int i = 0; i < 6; ++i)
        {
            if (GetStarRank >= (i + 1))
            {
                StarSprite[i].spriteName = "Lobby_scenario_clear_star";
            }
            else
            {
                StarSprite[i].spriteName = "Lobby_scenario_star";
            }
        }
    }

    public void OnClick_Confirm()
    {
        OnClose();
    }

    public void OnClick_Detail()
    {
        // This popup is hidden before MailManager opens the hero info, which also runs the
        // OnDisable cleanup.
        this.gameObject.SetActive(false);
        MailManager.Instance.OpenHeroInfo();
    }

    void OnDestroy()
    {
    }

    protected override void OnEnable()
    {
        // A blur image is created only when no texture is linked, so enabling the popup again does
        // not make a second one.
        if (_cameraScreenQuad.GetLinkTexture() == null)
        {
            _cameraScreenQuad.SetTexture(BackgroundBlur.Instance.CreateBlurImage(9));
        }
    }

    protected override void OnDisable()
    {
        // Model and effects are destroyed on every disable, so the next InitPage must load the
        // model again.
        if( CreatedEffectForeground != null )
            Destroy(CreatedEffectForeground);
        if( CreatedEffectBackground != null )
            Destroy(CreatedEffectBackground);

        if (Model_Object != null)
            Destroy(Model_Object);
        
        ClearBlur();
    }

    public override void ClearBlur()
    {
        if (quit)
            return;
        if (_cameraScreenQuad.GetLinkTexture() == null)
            return;

        // Only a RenderTexture is handed back to BackgroundBlur and unlinked; a texture of any
        // other type stays linked.
        if (_cameraScreenQuad.GetLinkTexture().GetType() == typeof(RenderTexture))
        {
            RenderTexture tex = (RenderTexture)_cameraScreenQuad.GetLinkTexture();
            if (tex != null)
            {
                BackgroundBlur.Instance.DeleteBlurImage(tex);
                _cameraScreenQuad.SetTexture(null);
            }
        }
    }	   

    public override void RefreshAll ()
    {
        base.RefreshAll ();
        
        // Hiding the popup after the base refresh triggers the OnDisable cleanup if the popup was
        // active.
        gameObject.SetActive(false);
    }
}
