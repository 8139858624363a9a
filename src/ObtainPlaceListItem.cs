/*
 * Shows one list row for a place where an item can be obtained, either a stage or an item combine
 * entry. Display fills in the place name and a coloured difficulty label from the stage table,
 * then uses IsEnterable to unlock or lock the button and set a go or lock icon. Clicking an
 * enterable stage row sets the StageManager stage, chapter and difficulty, starts loading the
 * chapter map bundle and records the item in AdventurerAssociationManager. When the load
 * completes, the callback passes the texture to ChapterPage, switches to that page, closes the
 * shortcut and acquire-path popups and opens the stage info popup.
 */
using UnityEngine;
using System.Collections;

public class ObtainPlaceListItem : MonoBehaviour
{
    public UISprite background;
    public UILabel difficultyLabel;
    public UILabel placeLabel;
    public UISprite enteranceSprite;

    public UIButton eventButton;

    private ObtainPlaceInfo obtainPlaceInfo;
    /// <summary>
    /// Caches the result of the last IsEnterable call.
    /// </summary>
    public bool inEnterable = false;

    /// <summary>
    /// Filled in Start, so Start must have run before Display for the difficulty label to get
    /// localized text.
    /// </summary>
    private string normalString = string.Empty;
    private string elitString = string.Empty;
    private string mythString = string.Empty;

    public void Start()
    {
        normalString = Localization.Get("Normal Mode");
        elitString = Localization.Get("Elite Mode");
        mythString = Localization.Get("Myth Mode");
    }

    /// <summary>
    /// Only stage entries can be enterable, and only when StageManager reports the stage playable
    /// at its table difficulty; item combine entries always return false.
    /// </summary>
    public bool IsEnterable()
    {
        inEnterable = false;

        if (obtainPlaceInfo.type == TypeACQUIRETYPE.ACQUIRE_TYPE.STAGE)
        {
            StageDifficult difficulty = ClientTableDataBaseDefine.Stage.GetDifficultyByStageUniqueID(obtainPlaceInfo.stageID);
            if (StageManager.IsPlayableStage(difficulty, obtainPlaceInfo.stageID))
            {
                inEnterable = true;
                return true;
            }
        }

        return false;
    }

    public void Display(ObtainPlaceInfo _obtainPlaceInfo)
    {
        // A null info leaves the row and its stored info unchanged.
        if (_obtainPlaceInfo == null)
        {
            return;
        }

        obtainPlaceInfo = _obtainPlaceInfo;

        if (obtainPlaceInfo.type == TypeACQUIRETYPE.ACQUIRE_TYPE.STAGE)
        {
            string chapterName = ClientTableDataBaseDefine.Stage.GetStringColumn(obtainPlaceInfo.stageID, FieldStageInfo.FIELD.SUMMARY_KEY);
            chapterName = Localization.Get(chapterName);
            placeLabel.text = chapterName;

            StageDifficult difficulty = (StageDifficult)ClientTableDataBaseDefine.Stage.GetIntColumn(obtainPlaceInfo.stageID, FieldStageInfo.FIELD.DIFFICULTY);
            // Difficulties other than Normal, Elite and Myth leave the label as it was.
            if (difficulty == StageDifficult.Normal)
            {
                difficultyLabel.text = normalString;
                difficultyLabel.color = ClientGameDefine.normalModeColor;
            }
            else if (difficulty == StageDifficult.Elite)
            {
                difficultyLabel.text = elitString;
                difficultyLabel.color = ClientGameDefine.eliteModeColor;
            }
            else if (difficulty == StageDifficult.Myth)
            {
                difficultyLabel.text = mythString;
                difficultyLabel.color = ClientGameDefine.mythModeColor;
            }
        }
        else if (obtainPlaceInfo.type == TypeACQUIRETYPE.ACQUIRE_TYPE.ITEMCOMBINE)
        {
            placeLabel.text = "ItemCombine";
        }

        if (IsEnterable())
        {
            ClientGameDefine.DisableButton(gameObject, false);
            enteranceSprite.spriteName = "Lobby_icon_go";
        }
        else
        {
            ClientGameDefine.DisableButton(gameObject, true);
            enteranceSprite.spriteName = "Lobby_icon_lock";
        }
    }

    public void OnClick()
    {
        if (obtainPlaceInfo == null)
        {
            return;
        }

        // Item combine rows do nothing on click, and this check comes before the enterable check.
        if (obtainPlaceInfo.type == TypeACQUIRETYPE.ACQUIRE_TYPE.ITEMCOMBINE)
        {
            return;
        }

        // Locked rows show a notice dialog instead of entering the stage.
        if (!IsEnterable())
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NotEnterableYet"));
            return;
        }

        if (obtainPlaceInfo.type == TypeACQUIRETYPE.ACQUIRE_TYPE.STAGE)
        {
            StageManager.StageUniqueID = obtainPlaceInfo.stageID;
            StageManager.Chapter = ClientTableDataBaseDefine.Stage.GetIntColumn(obtainPlaceInfo.stageID, FieldStageInfo.FIELD.CHAPTER);
            StageManager.Difficulty = (StageDifficult)ClientTableDataBaseDefine.Stage.GetIntColumn(obtainPlaceInfo.stageID, FieldStageInfo.FIELD.DIFFICULTY);
            // The chapter is stored before the load starts because LoadChapterMapTexture builds
            // the bundle name from StageManager.Chapter.
            StartCoroutine(LoadChapterMapTexture());
        }

        ISingletonDontDestroy<AdventurerAssociationManager>.Instance.ShortcutItemID = obtainPlaceInfo.itemID;
    }

    IEnumerator LoadChapterMapTexture()
    {
        // The chapter is zero-padded to three digits, so chapter 7 gives ChapterMap_007 in bundle
        // ui/chaptermap/chaptermap_007.abd.
        string assetName = "ChapterMap_" + string.Format("{0:D3}", StageManager.Chapter);
        string bundleName = "ui/chaptermap/" + assetName.ToLower() + ".abd";

        yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, assetName, OnLoadCompleteMapTexture, SafeInstantiater.InstantiateType.UI, false, ABLoadingType.Lobby));
    }

    bool OnLoadCompleteMapTexture(UnityEngine.Object obj, string abName)
    {
        Texture2D _texture = (Texture2D)obj;

        GameObject chapterPage = UIPageManager.GetPage("ChapterPage", "UI_Page");
        ChapterPage cp = chapterPage.GetComponent<ChapterPage>();
        if (cp != null)
        {
            cp.SetMapTexture(_texture, abName);
        }

        // The texture is handed over before the page switch, so ChapterPage already has the map
        // when it is shown.
        UIPageManager.SetPage("ChapterPage");

        GameObject itemShortcutPopup = UIPageManager.GetPage("ItemShortcutPopup", "UI_Popup");
        if (itemShortcutPopup != null)
        {
            itemShortcutPopup.SetActive(false);
        }

        GameObject itemAcquirePathPopup = UIPageManager.GetPage("ItemAcquirePathPopup", "UI_Popup");
        if (itemAcquirePathPopup != null)
        {
            itemAcquirePathPopup.SetActive(false);
        }

        GameObject stageInfoPopup = UIPageManager.GetPage("StageInfoPopup", "UI_Popup");
        if (stageInfoPopup != null)
        {
            stageInfoPopup.SetActive(true);
        }

        return true;
    }

    public TypeACQUIRETYPE.ACQUIRE_TYPE GetAcquireType()
    {
        return obtainPlaceInfo.type;
    }
}
