/*
 * Plays sound effects and background music. One-shot clips go through one AudioSource per
 * SoundType, created on first use, and a clip name already played in the current frame is ignored
 * until LateUpdate clears the record. Clips named by asset bundle load through AssetBundleManager,
 * whose callbacks pass each clip to PlayOneShot or PlayBGM. Music runs on its own source, a queued
 * track starts once the current one stops, and volume setters apply the value to the sources and
 * store it in OptionManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 사운드 매니져입니다.
/// </summary>
public class SoundManager : ISingletonWithPrefab<SoundManager>
{
	public class AudioClipInfo
    {
        public AudioClip clip;
        public SoundType type;
    }
    
    public enum SoundType
    {
        Effect,
        UI,
        Voice,
        Tutorial,
        /// <summary>
        /// Not a sound type: it sizes soundSource with one slot for each value before it.
        /// </summary>
        Max
    }
	
    /// <summary>
    /// Indexed by (int)SoundType. Entries start null and are filled lazily by PlayOneShot and
    /// StopOneShot.
    /// </summary>
    public AudioSource[] soundSource = new AudioSource[(int)SoundType.Max];
    public AudioSource bgmAudioSource;
	
    SortedList<string, AudioClipInfo> audioClipList = new SortedList<string, AudioClipInfo>();

	float soundVolume = 0.5f;
    float bgmVolume = 0.5f;

    string bgmName;
    bool isSoundLoaded;

    /// <summary>
    /// Receives the OnSoundPlay message. It is set only by PlayOneShotByAB and stays set for later
    /// PlayOneShot calls until the next by-bundle play replaces it.
    /// </summary>
    GameObject ownerObject;
    
    /// <summary>
    /// Loop flag that PlayBGM(string) stores for the asynchronous PlayBgmByAB callback.
    /// </summary>
    bool _isBGMLoop;
    /// <summary>
    /// Clip names already played this frame. Only the keys are used; the bool value is never read.
    /// </summary>
    Dictionary<string, bool> _framePlayQueue = new Dictionary<string, bool>();

    /// <summary>
    /// Track waiting to start when the current music stops. An empty string means nothing is
    /// queued.
    /// </summary>
    string _queueBGM = string.Empty;

    public float GetBGMVolume()
    {
        return bgmVolume;
    }

    public void SetBGMVolume(float value)
    {
        bgmVolume = value;

        if (bgmAudioSource != null)
        {
            bgmAudioSource.volume = value;
        }

        OptionManager.Instance.SetBGMVolume(value);
    }

    public float GetEffectVolume()
    {
        return soundVolume;
    }

    public void SetEffectVolume(float value)
    {
        // Applies the volume to every one-shot source created so far. Sources created later still
        // get it, because PlayOneShot sets soundVolume before each play.
        soundVolume = value;

        for (int i = 0; i < soundSource.Length; ++i)
        {
            if (soundSource[i] != null)
            {
                soundSource[i].volume = value;
            }
        }

        OptionManager.Instance.SetEffectVolume(value);
    }

    public void PlayOneShot(AudioClip _clip, SoundType _type)
    {
        if (_clip == null)
        {
            return;
        }
		
        // Duplicate check by clip name: two requests for the same clip in one frame produce one
        // sound.
        if (_framePlayQueue.ContainsKey(_clip.name) == true)
        {
            return;
        }

        _framePlayQueue.Add(_clip.name, false);
        
        if (soundSource[(int)_type] == null)
        {
            soundSource[(int)_type] = gameObject.AddComponent<AudioSource>();
        }

		soundSource[(int)_type].volume = soundVolume;
        soundSource[(int)_type].PlayOneShot(_clip);
        
        if (ownerObject != null)
        {
            // The owner receives the clip length in seconds. DontRequireReceiver avoids an error
            // when the owner has no OnSoundPlay method.
            ownerObject.SendMessage("OnSoundPlay", _clip.length, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    void LateUpdate()
    {
        _framePlayQueue.Clear();
    }
    
    public void StopOneShot(SoundType _type)
    {
        if (soundSource[(int)_type] == null)
        {
            soundSource[(int)_type] = gameObject.AddComponent<AudioSource>();
        }

		soundSource[(int)_type].Stop();
    }

	public void DelayPlayOnShotByAB(string abName, string name, SoundType type, GameObject _ownerObject = null, float delayTime = 0)
    {
        StartCoroutine(DelayPlayOnShot(abName, name, type, _ownerObject, delayTime));
    }

		public IEnumerator DelayPlayOnShot(string abName, string name, SoundType type, GameObject _ownerObject = null, float delayTime = 0)
    {
        yield return new WaitForSeconds(delayTime);

        PlayOneShotByAB(abName, name, type, _ownerObject);
    }

	public void PlayOneShotByAB(string abName, string name, SoundType type, GameObject _ownerObject = null)
	{
        // Stores the owner, then loads the clip and plays it in the callback that matches the
        // type. Max matches no case and plays nothing.
        ownerObject = _ownerObject;

        switch (type)
        {
            case SoundType.Effect:
		        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(abName, name, PlayOneShotEffect, SafeInstantiater.InstantiateType.Sound, false, ABLoadingType.None));
                break;
            case SoundType.UI:
		        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(abName, name, PlayOneShotUI, SafeInstantiater.InstantiateType.Sound, false, ABLoadingType.None));
                break;
            case SoundType.Voice:
		        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(abName, name, PlayOneShotVoice, SafeInstantiater.InstantiateType.Sound, false, ABLoadingType.None));
                break;
            case SoundType.Tutorial:
		        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(abName, name, PlayOneShotTutorial, SafeInstantiater.InstantiateType.Sound, false, ABLoadingType.None));
                break;
        }
    }
    
    public bool PlayOneShotEffect(UnityEngine.Object _clip, string abName)
    {
        if (_clip == null)
        {
            return false;   
        }

        AudioClip clip = (AudioClip)_clip;

        PlayOneShot(clip, SoundType.Effect);

        return true;
    }
    
    public bool PlayOneShotUI(UnityEngine.Object _clip, string abName)
    {
        if (_clip == null)
        {
            return false;   
        }
        
        AudioClip clip = (AudioClip)_clip;
        
        PlayOneShot(clip, SoundType.UI);

        return true;
    }

    public bool PlayOneShotVoice(UnityEngine.Object _clip, string abName)
    {
        if (_clip == null)
        {
            return false;
        }
        
        AudioClip clip = (AudioClip)_clip;
        
        PlayOneShot(clip, SoundType.Voice);

        return true;
    }
    
    public bool PlayOneShotTutorial(UnityEngine.Object _clip, string abName)
    {
        if (_clip == null)
        {
            return false;
        }
        
        AudioClip clip = (AudioClip)_clip;
        
        PlayOneShot(clip, SoundType.Tutorial);

        return true;
    }

    public bool PlayBgmByAB(UnityEngine.Object obj, string abName)
    {
        AudioClip music = (AudioClip)obj;
    
        // Uses the loop flag saved by the PlayBGM(string) call that started this load.
        PlayBGM(music, _isBGMLoop);

        return true;
    }
	
    public void PlayBGM(string _bgmName, bool _loop = true)
    {
        // A request for the track that is already named returns early and is not reloaded. StopBGM
        // clears the name so the same track can be requested again. Path example: "Title" loads
        // "sound/bgm/title.abd".
        if (_bgmName == bgmName)
        {
            return;
        }
        
        bgmName = _bgmName;
        _queueBGM = string.Empty;
        
        _isBGMLoop = _loop;

        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("sound/bgm/" + bgmName.ToLower() + ".abd", bgmName, PlayBgmByAB, SafeInstantiater.InstantiateType.Sound, false, ABLoadingType.None));
    }

    public void PlayBGMQueue(string _bgmName)
    {
        _queueBGM = _bgmName;
    }

    void Update()
    {
        // Starts the queued track once nothing is playing. PlayBGM empties the queue whenever it
        // starts loading a new track.
        if (_queueBGM != string.Empty && bgmAudioSource.isPlaying == false)
        {
            PlayBGM(_queueBGM);
        }
    }
    
    public void StopBGM()
    {
        if (bgmAudioSource == null || bgmAudioSource.clip == null)
        {
            return;
        }
        
        bgmName = string.Empty;
        bgmAudioSource.Stop();
        
        bgmAudioSource.clip = null;
    }
	
    public void PlayBGM(AudioClip _audioClip, bool _loop)
	{
	    // A null clip stops the music. Otherwise the source is created on first use, and the new
	    // clip takes the loop flag and the current bgmVolume.
	    if (_audioClip == null)
		{
		    StopBGM();
            return;
		}
        
		if (bgmAudioSource == null)
		{
			bgmAudioSource = gameObject.AddComponent<AudioSource>();
		}
		
        if (bgmAudioSource == null)
		{
			return;
		}

		bgmAudioSource.loop = _loop;
        bgmAudioSource.volume = bgmVolume;
        bgmAudioSource.clip = _audioClip;
		bgmAudioSource.Play();
	}
	
	public void MuteSound(bool _mute)
	{
		// Also sets NGUI's sound volume. Unmuting restores 1, not the earlier setting. Existing
		// sources keep their volume until PlayOneShot sets it on the next play, and neither mute
		// method updates OptionManager.
		if (_mute == true)
		{
			soundVolume = 0.0f;
			NGUITools.soundVolume = 0.0f;
		}
		else
		{
			soundVolume = 1;
			NGUITools.soundVolume = 1.0f;
		}
	}
	
	public void MuteBGM(bool _mute)
	{
		if (_mute == true)
		{
			bgmVolume = 0.0f;
		}
		else
		{
			bgmVolume = 1.0f;
		}
		
		// Unlike MuteSound, this applies the new volume to the music source immediately.
		if (bgmAudioSource != null)
		{
        	bgmAudioSource.volume = bgmVolume;
		}
	}

    protected override void OnDestroy()
    {
    }
}
