/*
 * Runs the stage difficulty drop-down. Opening it expands the menu and syncs the toggles with
 * StageManager.Difficulty. Normal is passed straight to chapterPage. Elite and Myth are first
 * checked with StageManager.IsPossibleDifficulty for the current chapter; if refused, a notice
 * popup appears and the stored difficulty is shown again. An accepted choice updates the toggles
 * and both labels, then collapses the menu.
 */
using UnityEngine;

public class DifficultyMenu : MonoBehaviour
{
	//stage menu
	public ChapterMapPage				chapterMapPage = null;
	public ChapterPage 					chapterPage = null;

	//difficulty
	public UIToggleEX 					normalButton = null;
	public UIToggleEX 					eliteButton = null;
	public UIToggleEX 					mythButton = null;

	public UILabel 						openSelectLabel = null;
	public UILabel 						closeSelectLabel = null;

	public GameObject					openedMenu = null;
	public GameObject					closedMenu = null;

	/// <summary>
	/// Turns on exactly one toggle for each of the three known difficulties; any other value leaves
	/// the toggles as they were but still rewrites both labels.
	/// </summary>
	public void SetToggle(StageDifficult _difficulty)
	{
		if(_difficulty == StageDifficult.Normal)
		{
			normalButton.Set(true);
			eliteButton.Set(false);
			mythButton.Set(false);
		}
		else if(_difficulty == StageDifficult.Elite)
		{
			normalButton.Set(false);
			eliteButton.Set(true);
			mythButton.Set(false);
		}
		else if(_difficulty == StageDifficult.Myth)
		{
			normalButton.Set(false);
			eliteButton.Set(false);
			mythButton.Set(true);
		}

		// The heading sits inside an NGUI color tag closed by [-]. The same text goes to the
		// expanded and collapsed labels, so both views always name the same difficulty.
		string			text = "[B59178FF]" + Localization.Get("Difficulty") + ": [-]";
		text += ClientGameDefine.GetDifficultyString(_difficulty);

		openSelectLabel.text = text;
		closeSelectLabel.text = text;
	}

	public void OnClickOpen()
	{
		if(openedMenu != null)
		{openedMenu.SetActive(true);}
		if(closedMenu != null)
		{closedMenu.SetActive(false);}

		SetToggle(StageManager.Difficulty);
	}

	public void OnClickClose()
	{
		if(openedMenu != null)
		{openedMenu.SetActive(false);}

		if(closedMenu != null)
		{closedMenu.SetActive(true);}
	}

	//difficulty choice
	public void OnNormal()
	{
		chapterPage.SelectDifficulty( StageDifficult.Normal );

		SetToggle( StageDifficult.Normal );
		OnClickClose();
	}

	public void OnElite()
	{
		if(StageManager.IsPossibleDifficulty(StageDifficult.Elite, StageManager.Chapter) == false)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
				PopupDialog.Type.ConfirmButton,
				Localization.Get("Notice"),
				Localization.Get("msg_NotEnterableYet")
				);

			// Re-applies the difficulty still in effect so the toggles show it rather than the
			// refused choice; chapterPage is not told anything.
			SetToggle(StageManager.Difficulty);
			return;
		}

		chapterPage.SelectDifficulty( StageDifficult.Elite );

		SetToggle(StageDifficult.Elite);
		OnClickClose();
	}

	public void OnMyth()
	{
		if(StageManager.IsPossibleDifficulty(StageDifficult.Myth, StageManager.Chapter) == false)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(
				PopupDialog.Type.ConfirmButton,
				Localization.Get("Notice"),
				Localization.Get("msg_NotEnterableYet")
				);

			SetToggle(StageManager.Difficulty);
			return;
		}

		chapterPage.SelectDifficulty( StageDifficult.Myth );

		SetToggle(StageDifficult.Myth);
		OnClickClose();
	}
}
