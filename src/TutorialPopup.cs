/*
 * Plays tutorial movies in a lobby popup, one per TutorialPopupType slot, which holds the title
 * sprite, movie name and check marker. Selecting a slot resets the controls and loads its movie;
 * Update waits for the player to be READY before showing the play button. During playback Update
 * moves the progress slider and feeds the seek position to the slot's TutorialCaption, and at END
 * reloads the same slot, so the popup returns to its play-button state.
 */
using UnityEngine;

public class TutorialPopupType : MonoBehaviour
{
	public enum eTutorialType
	{
		eHeroLevelUp,
		eHeroEvolve,
		eHeroTranscend,
		eHeroSkillEnchant,
		eHeroSell,
		eHeroFinalityEnchant,
		eEquipmentManager,
		eEquipmentEnchant,
		eEquipmentPromotion,
		eEquipmentSell,
		eBattle,
		eBattle_Attribute,
		eBattle_Attack,
		eBattle_Height,
		eBattle_Box,
	}

	public eTutorialType _tutorialType;
	public GameObject _checkGo;

	public string _titleSprite = string.Empty;
	public string _movieName = string.Empty;
}



public class TutorialPopup : LobbyPopup 
{
	public UISprite _titleSprite;

	public GameObject _playBtn;
	public GameObject _playBtnImage;

	public GameObject _playSliderController;
	public UISlider _playSliderImage;
	public UISlider _playSlider;

	public GameObject _playSliderPlay;
	public GameObject _playSliderPlayImage;
	public GameObject _playSliderPause;
	public GameObject _playSliderPauseImage;

	public GameObject _playController;	

	public MovieManager _moviePlayer;

	public TutorialPopupType _firstType;
	public TutorialCaption _firstCaption;

	TutorialPopupType _currentType;
	TutorialCaption _currentCaption;

	string _playMovieName = string.Empty;

	bool _isChangeType = false;

	void Awake()
	{
		_moviePlayer.gameObject.SetActive(true);
	}

    protected override void OnEnable()
	{
		base.OnEnable();
		// Each time the popup opens it starts from the first slot.
		OnClickTutorialSlot(_firstType, _firstCaption);
	}

    protected override void OnDisable()
	{
		if(_moviePlayer.IsActive())
		{
			_moviePlayer.Clear();
		}

		base.OnDisable();
	}

	public void OnClickTutorialSlot(TutorialPopupType type, TutorialCaption caption)
	{
		_titleSprite.spriteName = type._titleSprite;
		_titleSprite.MakePixelPerfect();

		// Slider values are reset only when the player object is active.
		if(_moviePlayer.IsActive())
		{
			_playSliderImage.value = 0f;
			_playSlider.value = 0f;
		}
		
		// Makes Update wait for READY before offering the play button.
		_isChangeType = true;		
		
		_playBtn.SetActive(false);
		_playBtnImage.SetActive(false);		
		_playController.SetActive(false);
		_playSliderController.SetActive(false);
		
		_playMovieName = type._movieName;
			
		// On the first selection there is no earlier slot whose marker must be cleared.
		if(_currentType != null)
		{
			_currentType._checkGo.SetActive(false);
		}
		
		_currentType = type;
		_currentType._checkGo.SetActive(true);
		_currentCaption = caption;

		_moviePlayer.PlayMovie(_playMovieName);
		_moviePlayer.SetPointValue(0f);
	}

	void Update()
	{			
		if(_isChangeType)
		{
			if(_moviePlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.READY)
			{
				_playBtn.SetActive(true);
				_playBtnImage.SetActive(true);
				
				_isChangeType = false;
			}

			// While waiting for READY, no slider, caption or END handling happens.
			return;
		}
		
		if(_moviePlayer.IsActive() && !_moviePlayer.IsPause() && _moviePlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
		{
			_playSliderImage.value = _moviePlayer.GetCurrentPointValue();
			_currentCaption.UpdateCaption(_moviePlayer.GetSeekPosition());
		}

		if(_moviePlayer.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END)
		{
			// At the end, the same slot is loaded again from the start.
			OnClickTutorialSlot(_currentType, _currentCaption);
		}
	}

	public void OnClickPlay()
	{
		_playBtn.SetActive(false);
		_playBtnImage.SetActive(false);

		_playController.SetActive(true);
		_playSliderController.SetActive(true);		

		OnClickSliderPlay();
	}

	public void OnClickPlaySlider()
	{
		// Keeps the progress image in step with the dragged slider and seeks the movie to that
		// position.
		_playSliderImage.value = _playSlider.value;
		_moviePlayer.SetPointValue(_playSlider.value);	
	}

	public void OnClickSliderPlay()
	{
		_playSliderPlay.SetActive(false);
		_playSliderPlayImage.SetActive(false);
		_playSliderPause.SetActive(true);
		_playSliderPauseImage.SetActive(true);

		_moviePlayer.Play();
	}

	public void OnClickSliderPause()
	{
		_playSliderPlay.SetActive(true);
		_playSliderPlayImage.SetActive(true);
		_playSliderPause.SetActive(false);
		_playSliderPauseImage.SetActive(false);

		_moviePlayer.Pause();
	}
}
