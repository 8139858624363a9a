/*
 * Shows one speaker portrait slot in a cutscene. Set stores the unit id, face type and unit type
 * and hides the slot for id 0. Otherwise it mirrors the portrait for the right side and takes the
 * texture from the cinematic UI's cache, falling back to a coroutine that loads it from an asset
 * bundle. Hide and SetDisable only toggle the texture, background and overlay sprite.
 * DisplayEmoticon plays a position tween on the balloon and keeps the calling cutscene, so that
 * OnEndEmoticon can report the step finished and hide the balloon again.
 */
using UnityEngine;
using System.Collections;

public class CinematicCutsceneFaceIcon : MonoBehaviour {
    public UITexture face = null;
    public UISprite disableSprite = null;

    /// <summary>
    /// These three properties are stored by Set and read back by LoadFaceImage, which rebuilds the
    /// icon and bundle names from them.
    /// </summary>
    public int UniqueID
    {
        get;
        set;
    }
    public ClientGameDefine.UnitType UnitType
    {
        get;
        set;
    }
    public FaceType FaceType
    {
        get;
        set;
    }

    

    public GameObject background;

    public UITexture emoticonBaloon;    //감정 표현 이미지

    void Awake()
    {
        // Zero marks an empty slot, and Set hides the object for this value.
        UniqueID = 0;
    }

    /// <summary>
    /// Only Hero and Monster have icon names; any other unit type hands an empty base name to the
    /// face type lookup.
    /// </summary>
    string GetActorFaceImageName(int _uniqueID, FaceType _faceType, ClientGameDefine.UnitType _unitType)
    {
        string iconName = string.Empty;
        if (_unitType == ClientGameDefine.UnitType.Hero)
        {
            iconName = ClientGameDefine.GetHeroIconName(_uniqueID);
        }
        else if (_unitType == ClientGameDefine.UnitType.Monster)
        {
            iconName = ClientGameDefine.GetMonsterIconName(_uniqueID);
        }

        iconName = ClientGameDefine.GetUnitFaceTypeImageName(iconName, _faceType);

        return iconName;
    }
    /// <summary>
    /// Returns an empty string for unit types other than Hero and Monster, which makes
    /// LoadFaceImage skip loading.
    /// </summary>
    string GetActorFaceImageBundleName(int _uniqueID, ClientGameDefine.UnitType _unitType)
    {
        string bundleName = string.Empty;
        if (_unitType == ClientGameDefine.UnitType.Hero)
        {
            bundleName = ClientGameDefine.GetHeroIconBundleName(_uniqueID);
        }
        else if (_unitType == ClientGameDefine.UnitType.Monster)
        {
            bundleName = ClientGameDefine.GetMonsterIconBundleName(_uniqueID);
        }

        return bundleName;
    }

    public void Set(int _uniqueID, FaceType _faceType, ClientGameDefine.UnitType _unitType, FacePosition _facePosition)
    {
        // The properties are stored before any early return because LoadFaceImage reads them
        // rather than its own arguments.
        UniqueID = _uniqueID;
        UnitType = _unitType;
        FaceType = _faceType;
        if (_uniqueID == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        string iconName = GetActorFaceImageName(_uniqueID, _faceType, _unitType);
        // With no icon name the object stays active, but the side, texture, alpha and background
        // are left as they were.
        if (iconName == null || iconName.Length == 0)
        {
            return;
        }
        
        SetLeftRight(_facePosition);

        if (CinematicUI.Instance != null)
        {
            face.mainTexture = CinematicUI.Instance.GetFaceImage(iconName);
        }

        // A null texture, from a cache miss or a missing cinematic UI, starts an asynchronous
        // load, and until it completes the portrait shows no texture.
        if (face.mainTexture == null)
        {
            StartCoroutine(LoadFaceImage());
        }

        // Full alpha and an enabled texture undo Hide and any earlier fade of the face.
        face.alpha = 1.0f;
        face.enabled = true;

        background.SetActive(true);
    }
    IEnumerator LoadFaceImage()
    {
        string iconName = GetActorFaceImageName(UniqueID, FaceType, UnitType);
        string bundleName = GetActorFaceImageBundleName(UniqueID, UnitType);

        if (iconName != string.Empty && bundleName != string.Empty)
        {
            yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, iconName, OnLoadCompleteUnitFaceImage, SafeInstantiater.InstantiateType.UI, false, ABLoadingType.None));
        }
    }
    /// <summary>
    /// The loaded object is cast to Texture2D; a null object yields false and leaves the face
    /// unchanged.
    /// </summary>
    bool OnLoadCompleteUnitFaceImage(Object obj, string abName)
    {
        Texture2D iconTexture = (Texture2D)obj;
        if (iconTexture == null)
        {
            return false;
        }

        face.mainTexture = iconTexture;

        return true;
    }

    /// <summary>
    /// Left keeps no rotation, while any other position turns the portrait 180 degrees about Y,
    /// mirroring it.
    /// </summary>
    void SetLeftRight(FacePosition _facePosition)
    {
        if (_facePosition == FacePosition.Left)
        {
            face.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
        }
        else
        {
            face.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
        }
    }

    /// <summary>
    /// Unlike Set with id 0, the object stays active and only the texture and background are
    /// hidden.
    /// </summary>
    public void Hide()
    {
        face.enabled = false;
        background.SetActive(false);
    }

    public void SetDisable(bool _disable)
    {
        disableSprite.gameObject.SetActive(_disable);
    }

    public void DisplayEmoticon(CinematicUICutscene _uiCutscene, ClientGameDefine.Emoticon _type, float _playTime)
    {
        // Without a balloon, or a TweenPosition on it, nothing plays and the cutscene is not
        // stored.
        if (emoticonBaloon == null)
        {
            return;
        }

        TweenPosition tween = emoticonBaloon.GetComponent<TweenPosition>();
        if (tween == null)
        {
            return;
        }

        uiCutscene = _uiCutscene;

        emoticonBaloon.gameObject.SetActive(true);

        // The tween is rewound before playing, so a repeated emoticon starts from its first
        // position and lasts _playTime seconds.
        tween.duration = _playTime;
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    private CinematicUICutscene uiCutscene = null;
    /// <summary>
    /// Reports the finish to the cutscene kept by the last successful DisplayEmoticon, if any, and
    /// then hides the balloon.
    /// </summary>
    public void OnEndEmoticon()
    {
        if (uiCutscene != null)
        {
            uiCutscene.FsmStateActionFinish();
        }

        emoticonBaloon.gameObject.SetActive(false);
    }
}
