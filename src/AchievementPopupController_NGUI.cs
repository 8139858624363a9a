/*
 * Shows a popup when an achievement or mission is completed. InitItem fills the icon, title and
 * description, then activates the object and plays the slide-in and fade-in tweens. Enabling the
 * object also starts these tweens. When the slide-in finishes, a 3-second timer starts the
 * slide-out and fade-out. When the slide-out ends, the popup manager is told and the object is
 * hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementPopupController_NGUI : MonoBehaviour
{
	const float WaitTime = 3f;
	public TweenPosition _StartTween;
	public TweenPosition _EndTween;
	public TweenAlpha _StartAlpha;
	public TweenAlpha _EndAlpha;
	
	public UISprite _NPCImage;
	public UISprite _ScrollImage;
	public UILabel _Title;
	public UILabel _Desc;
	
	/// <summary>
	/// Kept so the asynchronous atlas callback can set the sprite for the hero that was requested.
	/// </summary>
	private ushort MyIconID = 0;
	
	void OnEnable()
	{
		ShowAchievementUI();
	}
	
	public void ShowAchievementUI()
	{
		_StartTween.ResetToBeginning();
		_StartTween.PlayForward();
		_StartAlpha.ResetToBeginning();
		_StartAlpha.PlayForward();
		
		// NGUI calls the method named here on gameObject when the tween finishes, which chains the
		// show step to the wait step.
		_StartTween.eventReceiver	= gameObject;
		_StartTween.callWhenFinished	= "OnComplete";
	}
	
	void OnComplete()
	{
		StopCoroutine(Timer());
		StartCoroutine(Timer());
	}
	
	IEnumerator Timer()
	{
		yield return new WaitForSeconds(WaitTime);
		EndReady();
	}
	
	void EndReady()
	{
		_EndTween.ResetToBeginning();
		_EndTween.PlayForward();
		_EndAlpha.ResetToBeginning();
		_EndAlpha.PlayForward();
		
		_EndTween.eventReceiver	= gameObject;
		_EndTween.callWhenFinished	= "OnEnd";
	}
	
	void OnEnd()
	{
		// The manager is notified before the object is deactivated.
		ISingletonDontDestroy<AchievementPopupManager>.Instance.AnimEnd();
			
		gameObject.SetActive(false);
	}
	
	public void InitItem
	(
		ushort		_IconType
	,	 	ushort		_IconID
	,	 	string		_GetDesc	
		,TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP _MyKind = TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_DUNGEON
	)
	{
		MyIconID = _IconID;
		// Daily, weekly and monthly missions show a scroll item sprite in place of the hero image.
		// Every other kind, including the default dungeon kind, shows a hero portrait.
		if( _MyKind == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_DAILY_MISSION	||
			_MyKind == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_MONTHLY_MISSION	||
			_MyKind == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_WEEKLY_MISSION
		)
		{
		    _NPCImage.gameObject.SetActive(false);
			_ScrollImage.gameObject.SetActive(true);
			switch(_MyKind)
			{
				case TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_DAILY_MISSION:	_ScrollImage.spriteName	= "Item_0009";	break;
				case TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_MONTHLY_MISSION:	_ScrollImage.spriteName	= "Item_0010";	break;
				case TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_WEEKLY_MISSION:	_ScrollImage.spriteName	= "Item_0011";	break;
			}

			_Title.text	= Localization.Get("Mission_Complete");
		}
		else
		{
		    _NPCImage.gameObject.SetActive(true);
			_ScrollImage.gameObject.SetActive(false);
			
			// The atlas id comes from the hero table's USE_ATLAS_ID column for _IconID. If that
			// atlas is already loaded, the sprite is set now. Otherwise the atlas is loaded and
			// AtlasHeroLoadDone sets the sprite later.
			UIAtlas m_HeroAtlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas( (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn( _IconID, (FieldHero.FIELD)FieldHero.FIELD.USE_ATLAS_ID ) );
			if(m_HeroAtlas != null) 
			{
				_NPCImage.atlas = m_HeroAtlas;
				ClientGameDefine.GetHeroSprite( _IconID, _NPCImage );
			}
			else
			{
				ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas( (TypeATLAS.ATLAS)ClientTableDataBaseDefine.Hero.GetintColumn( _IconID, (FieldHero.FIELD)FieldHero.FIELD.USE_ATLAS_ID ),ABLoadingType.Lobby, AtlasHeroLoadDone );
			}

			_Title.text	= Localization.Get("Achievement_Complete");
		}
		// _GetDesc is a localization key, not display text.
		_Desc.text	= Localization.Get(_GetDesc);
		
		gameObject.SetActive(true);
		
        ShowAchievementUI();
	}	
	
	/// <summary>
	/// Ignores its arguments, uses the stored MyIconID, and returns true to the loader.
	/// </summary>
	bool AtlasHeroLoadDone( UnityEngine.Object obj,int tdbId )
    {
		ClientGameDefine.GetHeroSprite( MyIconID, _NPCImage );
		
		return true;
    }
}
