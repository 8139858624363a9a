/*
 * Switches a button between locked and unlocked looks, and on a locked press explains what unlocks
 * its content type. Lock toggles hideObject and lockObject in opposite directions, disables the
 * BoxCollider2D while locked, and sets the UIButton state and label colour. OnClickDisableState
 * asks ContentsManager for the clear condition of type and shows a notice.
 */
using UnityEngine;

public class LockableButton : MonoBehaviour
{
	public TypeCONTENTS.CONTENTS	type;
	public GameObject[]             hideObject;
	public GameObject[]             lockObject;

	//숨길것 없으면 널처리.
	public void Lock(bool _lock)
	{
		// Both arrays must be non-null; if either is null nothing changes, including collider and
		// button state.
		if(hideObject == null || lockObject == null)
		{
			return;
		}

		for (int i = 0; i < hideObject.Length; ++i)
		{
			hideObject[i].gameObject.SetActive(!_lock);
		}
		for (int i = 0; i < lockObject.Length; ++i)
		{
			lockObject[i].gameObject.SetActive(_lock);
		}

		BoxCollider2D _collider = GetComponent<BoxCollider2D>();
		if(_collider != null)
		{
			_collider.enabled = (!_lock);
		}

		UIButton _buttonCtrl = GetComponent<UIButton>();
		if(_buttonCtrl != null)
		{
			UILabel btnText = GetComponentInChildren<UILabel>();

			if(_lock)
			{
				// Locked labels take the button's disabledColor; unlocked ones go back to
				// origColor.
				_buttonCtrl.state = UIButtonColor.State.Disabled ;

				if(btnText != null)
				{
					btnText.SetOrigColor();
					btnText.color = _buttonCtrl.disabledColor ;
				}
			}
			else
			{
				_buttonCtrl.state = UIButtonColor.State.Normal ;

				if(btnText != null)
				{
					btnText.SetOrigColor();
					btnText.color = btnText.origColor ;
				}
			}
		}
	}


	public void OnClickDisableState()
	{
		// These two content types always get the fixed "msg_preparering" notice and never reach
		// the clear-condition lookup.
		if (type == TypeCONTENTS.CONTENTS.PVP || type == TypeCONTENTS.CONTENTS.DUNGEON)
		{
            ClientGameDefine.MsgNotify("msg_preparering", true);
			return;
		}

		int			openStageID			= 0 ;
		int			openCharacterLevel	= 0 ;

		ContentsManager.GetClearCondition(type, ref openStageID, ref openCharacterLevel) ;
		// A stage condition wins over a level condition, and a nonzero stage that is not a STORY
		// stage shows nothing.
		if(openStageID != 0)
		{
			TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE stageType = (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)ClientTableDataBaseDefine.Stage.GetIntColumn(openStageID, FieldStageInfo.FIELD.STAGE_INFO_MODE);

			if(stageType == TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.STORY)
			{
				StageDifficult stageDifficult		= (StageDifficult)ClientTableDataBaseDefine.Stage.GetIntColumn(openStageID, FieldStageInfo.FIELD.STAGE_DIFFICULTY);
				int stageChapter				= ClientTableDataBaseDefine.Stage.GetIntColumn(openStageID, FieldStageInfo.FIELD.CHAPTER);
	
				int stageIndex					= ClientTableDataBaseDefine.Stage.GetIntColumn(openStageID, FieldStageInfo.FIELD.STAGE_INDEX);

				string diffString = ClientGameDefine.GetDifficultyString(stageDifficult);
				string chapter    = ClientGameDefine.GetChapterString(stageChapter);
				// For chapter text "3" and stage index 5 this builds "3-5", passed as the second
				// format argument after the difficulty text.
				string diffStage  = chapter + "-" + stageIndex;

				string msg		= string.Format(Localization.Get("ContentsOpenStage"), diffString, diffStage);

				ClientGameDefine.MsgNotify(msg, false);
			}
		}
		else if(openCharacterLevel !=0)
		{
			string msg		= string.Format(Localization.Get("ContentsOpenLevel"), openCharacterLevel.ToString());

			ClientGameDefine.MsgNotify(msg, false);
		}
	}
}
