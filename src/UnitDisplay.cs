/*
 * Shows one hero model and drives its idle, social and voice behaviour. Awake hides every
 * renderer, resolves link nodes and requests animation clips from _animationBundleName: the info
 * set on the hero setting, evolve, gacha and mail pages, and the lobby set elsewhere.
 * InstanceCallBack adds each arriving clip and sets isLoaded at the last one, after which Update
 * shows the renderers and moves the model to spawnPoint_. The social coroutines wait for isLoaded,
 * then play a clip with the default animation queued after it, and may show the speech bubble and
 * a voice line picked from the Hero_Dialogue table. OnSoundPlay reports the voice length back into
 * that wait.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UnitDisplay : MonoBehaviour
{
    public bool IsLoaded()
    {
        return isLoaded;
    }

    public bool IsLoadEnd()
    {
        return isLoadEnd;
    }

    /// <summary>
    /// Each name is both requested from the bundle and given to a loaded clip, in this order. The
    /// info set holds the same names as the default, enable and social animation fields.
    /// </summary>
    public string[] _lobbyAnimations = new string[2] { "lobby02", "lobby02_idle" };
    public string[] _infoAnimations = new string[3] { "stand", "idle", "idle_click" };
    public string _animationBundleName = string.Empty;

    public GameObject spawnPoint_ = null;
    public string spriteName_;
    /// <summary>
    /// Only x and y are used: Update offsets the spawn point by them and keeps oldPosition.z. The
    /// gacha and evolve pairs work the same way for their tool types.
    /// </summary>
    public Vector2 camPosition_ = Vector3.zero;
    public Vector3 camRotation_ = Vector3.zero;
    public Vector3 scale_ = Vector3.one;
    public Vector2 gachaCamPosition_ = Vector3.zero;
    public Vector3 gachaCamRotation_ = Vector3.zero;
    public Vector3 gachaScale_ = Vector3.one;
    public Vector2 evolveCamPosition_ = Vector3.zero;
    public Vector3 evolveCamRotation_ = Vector3.zero;
    public Vector3 evolveScale_ = Vector3.one;
    public Vector3 lobbyScale_ = Vector3.one;

    public UnitDisplayEffect[] displayEffects;
    public AudioClip touchSound_ = null;


    Transform[] linkNodes = null;

    /// <summary>
    /// InstanceCallBack sets isLoaded when the last clip arrives. Update sets isLoadEnd once the
    /// renderers are shown, and OnEnable clears it. isStartAnimationLoad is true while a clip
    /// request is running.
    /// </summary>
    bool isLoaded = false;
    bool isLoadEnd = false;
    bool isStartAnimationLoad = false;

    string defaultAniName_ = "stand";
    string enableAniName_ = "idle";
    string socialAniName_ = "idle_click";
    
    Animation heroAni_ = null;
    bool isSocialAniPlaying_ = false;

    GameObject speechObj_ = null;
    SpeechBubble bubble = null;

    /// <summary>
    /// Holds the dialogue keys and voice bundle for the random speech. InitRandom overwrites them
    /// from Hero_Dialogue, and dialogueCount limits how many of the three entries GetRandomSpeech
    /// picks from.
    /// </summary>
    string[] dummyFileName = new string[] { "heroinfo_eshirite_01", "heroinfo_eshirite_01", "heroinfo_eshirite_01" };
    string dummyBundleName = string.Empty;
    int dialogueCount = 0;
    bool init;
    bool isSoundPlayStart;
    /// <summary>
    /// Number of seconds the social coroutines wait. It is set from the played clip, and
    /// OnSoundPlay replaces it with the voice length.
    /// </summary>
    float aniLength;

	public string DefaultAniName 
	{ 
		get
		{ 
			return defaultAniName_;
		}
		
		set
		{
			defaultAniName_ = value;
		}
	}

	public string EnableAniName 
	{ 
		get
		{ 
			return enableAniName_;
		}
		
		set
		{
			enableAniName_ = value;
		}
	}

	public string SocialAniName 
	{ 
		get
		{ 
			return socialAniName_; 
		}
		
		set
		{
			socialAniName_ = value;
		}
	}
	public Transform[] LinkNodes 
	{ 
		get
		{ 
			return linkNodes; 
		} 
	}

	public BoxCollider boxCollider{ get; set; }

    public int heroId;
    public int groupId;
    private Vector3 oldPosition = Vector3.zero;
    private Vector3 oldRotation = Vector3.zero;
    public bool isTestTool;
    /// <summary>
    /// Chooses which camera offset pair Update applies in test tool mode; SetOldTransform sets it.
    /// </summary>
    private int _toolType = (int)ClientGameDefine.CHAR_INFO_TOOL_TYPE.CHAR_INFO_NORMAL;

    private Renderer[] _renderer;
    private int _loadAnimationCount = 0;

    /// <summary>
    /// Only the latest callback passed to PlaySocialAnimationCallBack is kept; EndAnimation calls
    /// it.
    /// </summary>
    private Action _callBack;

    public bool IsSpeaking {
        get
        {
            // Reads speechObj_, which is assigned only by CreateSpeechBubble.
            return speechObj_.activeSelf;
        }
    }

    /// <summary>
    /// Base pose for the test tool: Update adds the camera offsets to these values every frame.
    /// </summary>
    public void SetOldPosition(Vector3 pos, Vector3 rot)
    {
        oldPosition = pos;
        oldRotation = rot;
    }

    public void CreateSpeechBubble(GameObject obj, UIRoot root, Transform parent, Vector3 pos)
    {
        // The bubble is created inactive under parent; PlaySocialAnimation and ShowSpeechBubble
        // switch it on.
        speechObj_ = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(obj, SafeInstantiater.InstantiateType.UI) as GameObject;
        speechObj_.SetActive(false);
        speechObj_.transform.parent = parent;
        speechObj_.transform.localScale = Vector3.one;
        speechObj_.transform.localPosition = Vector3.zero;

        bubble = speechObj_.GetComponent<SpeechBubble>();
        // Without a SpeechBubble component, the object stays at the parent's origin and InitRandom
        // is not run, so dialogueCount keeps its earlier value.
        if (bubble == null)
            return;

        // Converts the screen position pos to UI local coordinates: move the origin to the screen
        // centre, scale by pixelSizeAdjustment, then add the bubble's offsets. On a 1280x720
        // screen with adjustment 1, pos (960, 540) gives (320 + heightOffsetX_, 180 +
        // heightOffsetY_).
        speechObj_.transform.localPosition = new Vector3((pos.x - Screen.width * 0.5f) * root.pixelSizeAdjustment + bubble.heightOffsetX_,
            (pos.y - Screen.height * 0.5f) * root.pixelSizeAdjustment + bubble.heightOffsetY_, 0);
        InitRandom(groupId);
    }

    public void InitRandom(int groupId)
    {
        // The lobby reads the SOUNDSOURCE bundle, the LD count and the ACTIVE1 to ACTIVE3 keys.
        // Other pages read SPECIAL3, EVENT, and SPECIAL1, SPECIAL2 and SPECIAL4. A groupId that is
        // missing from the table keeps the previous values.
        if (UIPageManager.currentPage.name == "LobbyPage")
        {
            if (ClientTableDataBaseDefine.Hero_Dialogue.Check(groupId))
            {
                dummyBundleName = ClientTableDataBaseDefine.Hero_Dialogue.GetStringColumn(groupId, FieldHERODIALOGUE.FIELD.SOUNDSOURCE, false);
                dialogueCount = ClientTableDataBaseDefine.Hero_Dialogue.GetintColumn(groupId, FieldHERODIALOGUE.FIELD.LD);
                dummyFileName[0] = ClientTableDataBaseDefine.Hero_Dialogue.GetStringColumn(groupId, FieldHERODIALOGUE.FIELD.ACTIVE1, false);
                dummyFileName[1] = ClientTableDataBaseDefine.Hero_Dialogue.GetStringColumn(groupId, FieldHERODIALOGUE.FIELD.ACTIVE2, false);
                dummyFileName[2] = ClientTableDataBaseDefine.Hero_Dialogue.GetStringColumn(groupId, FieldHERODIALOGUE.FIELD.ACTIVE3, false);
            }
        }
        else
        {
            if (ClientTableDataBaseDefine.Hero_Dialogue.Check(groupId))
            {
                dummyBundleName = ClientTableDataBaseDefine.Hero_Dialogue.GetStringColumn(groupId, FieldHERODIALOGUE.FIELD.SPECIAL3, false);
                dialogueCount = ClientTableDataBaseDefine.Hero_Dialogue.GetintColumn(groupId, FieldHERODIALOGUE.FIELD.EVENT);
                dummyFileName[0] = ClientTableDataBaseDefine.Hero_Dialogue.GetStringColumn(groupId, FieldHERODIALOGUE.FIELD.SPECIAL1, false);
                dummyFileName[1] = ClientTableDataBaseDefine.Hero_Dialogue.GetStringColumn(groupId, FieldHERODIALOGUE.FIELD.SPECIAL2, false);
                dummyFileName[2] = ClientTableDataBaseDefine.Hero_Dialogue.GetStringColumn(groupId, FieldHERODIALOGUE.FIELD.SPECIAL4, false);
            }
        }
    }

    public string GetRandomSpeech()
    {
        // Re-reading the table here picks up the current page's columns, even if the page has
        // changed since CreateSpeechBubble.
        InitRandom(groupId);
        if (dialogueCount <= 0)
            return null;

        // The upper bound is exclusive, so a dialogueCount of 2 picks entry 0 or 1. The returned
        // key is lowercased, and callers use it both as the Localization key and as the sound
        // name.
        int randomIndex = UnityEngine.Random.Range(0, dialogueCount);
        string randomText = dummyFileName[randomIndex];
        return randomText.ToLower();
    }

    public void SetSpeechLabel(string speech)
    {
        bubble.speechLabel.text = speech;
    }

    public void ShowSpeechBubble(bool enable, bool stopSocialAni)
    {
        if (speechObj_)
            speechObj_.SetActive(enable);
        // The second argument is stored as the playing flag, so passing true stops
        // PlaySocialIdleAnimation from playing until the flag is cleared.
        isSocialAniPlaying_ = stopSocialAni;
    }

    void Awake()
    {
        isTestTool = false;
        heroAni_ = gameObject.GetComponent<Animation>();
        LoadLinkNodes();

        if (GetComponent<Collider>() != null)
            GetComponent<Collider>().isTrigger = true;

        boxCollider = GetComponent<BoxCollider>();

        // Renderers, including those on inactive children, stay hidden until Update sees isLoaded,
        // so the model does not appear before its clips are added.
        _renderer = gameObject.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < _renderer.Length; i++)
        {
            _renderer[i].enabled = false;
        }

        _loadAnimationCount = 0;
        // Setting this before the requests makes the OnEnable that follows Awake start
        // PlaySocialIdleAnimation, which waits for loading, instead of re-checking the clips.
        isStartAnimationLoad = true;
        if (UIPageManager.currentPage != null)
        {
            // This page check must match the one in InstanceCallBack, because it decides which
            // name array the callback indexes.
            if (UIPageManager.currentPage.name == "HeroSettingPage" ||
                UIPageManager.currentPage.name == "HeroEvolvePage" ||
                UIPageManager.currentPage.name == "HeroGachaBuyPage" ||
                UIPageManager.currentPage.name == "GachaPage" ||
                UIPageManager.currentPage.name == "MailPage")
            {
                for (int i = 0; i < _infoAnimations.Length; i++)
                {
                    StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_animationBundleName, _infoAnimations[i],
                       new ABFunction(InstanceCallBack), SafeInstantiater.InstantiateType.Hero, true,
                       ABLoadingType.HeroDisplay));
                }
            }
            else
            {
                for (int i = 0; i < _lobbyAnimations.Length; i++)
                {
                    StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_animationBundleName, _lobbyAnimations[i],
                        new ABFunction(InstanceCallBack), SafeInstantiater.InstantiateType.Hero, true,
                        ABLoadingType.HeroDisplay));
                }
            }    
        }
        else
        {
			for(int i = 0; i < _lobbyAnimations.Length; i++)
			{
				StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_animationBundleName, _lobbyAnimations[i],
					new ABFunction(InstanceCallBack), SafeInstantiater.InstantiateType.Hero, true,
					ABLoadingType.HeroDisplay));
			}
        }
    }

    private bool InstanceCallBack(UnityEngine.Object obj, string abName)
    {
        // A destroyed component compares equal to null in Unity, so a clip that arrives after
        // destruction is refused with false.
        if (gameObject == null)
            return false;

        AnimationClip myob = obj as AnimationClip;

        string aniName = string.Empty;
        if (UIPageManager.currentPage != null)
        {
            if (UIPageManager.currentPage.name == "HeroSettingPage" ||
                UIPageManager.currentPage.name == "HeroEvolvePage" ||
                UIPageManager.currentPage.name == "HeroGachaBuyPage" ||
                UIPageManager.currentPage.name == "GachaPage" ||
                UIPageManager.currentPage.name == "MailPage")
            {
                if (_loadAnimationCount > _infoAnimations.Length)
                {
                    isLoaded = true;
                    isStartAnimationLoad = false;
                    return true;
                }
                // Clips are named by the counter, not by the requested name, so the names follow
                // the order in which callbacks arrive. For the info set, the first arrival becomes
                // "stand", the second "idle", and the third "idle_click", which also sets
                // isLoaded.
                aniName = _infoAnimations[_loadAnimationCount];

                if (_loadAnimationCount == _infoAnimations.Length - 1)
                {
                    isLoaded = true;
                    isStartAnimationLoad = false;
                    ISingletonDontDestroy<Main>.Instance.HideWait();
                }
            }
            else
            {
                if (_loadAnimationCount > _lobbyAnimations.Length)
                {
                    isLoaded = true;
                    isStartAnimationLoad = false;
                    ISingletonDontDestroy<Main>.Instance.HideWait();
                    return true;
                }
                aniName = _lobbyAnimations[_loadAnimationCount];

                if (_loadAnimationCount == _lobbyAnimations.Length - 1)
                {
                    isLoaded = true;
                    isStartAnimationLoad = false;
                }
            }
        }
        else
        {
            if (_loadAnimationCount > _lobbyAnimations.Length)
            {
                isLoaded = true;
                isStartAnimationLoad = false;
                ISingletonDontDestroy<Main>.Instance.HideWait();
                return true;
            }
            aniName = _lobbyAnimations[_loadAnimationCount];

            if (_loadAnimationCount == _lobbyAnimations.Length - 1)
            {
                isLoaded = true;
                isStartAnimationLoad = false;
            }
        }


        Animation ani = GetComponent<Animation>();

		ani.AddClip (myob, aniName);
        _loadAnimationCount++;
        ISingletonDontDestroy<Main>.Instance.HideWait();
        return true;
    }

    public void PlayVoiceSound(string bundleName, string soundName)
    {
        if (string.IsNullOrEmpty(bundleName))
            return;

        if (string.IsNullOrEmpty(soundName))
            soundName = bundleName;

        // Voice clips come from the bundle "sound/lobby_voice/" plus bundleName and play as a
        // one-shot on this object. When soundName is empty, the bundle name is used as the clip
        // name.
        ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/lobby_voice/" + bundleName, soundName, SoundManager.SoundType.Voice, gameObject);
    }

    public IEnumerator PlaySocialAnimation(bool showBubble = false, int bubbleDepth = 10, System.Action callBack = null)
    {
        // Polls once per frame until InstanceCallBack has added every clip.
        while (!isLoaded)
        {
            yield return null;
        }

        // The flag is read from the Animation itself here, so this coroutine overrides any flag
        // left by ShowSpeechBubble. It skips to the callback only when the social clip is already
        // playing.
        isSocialAniPlaying_ = heroAni_.IsPlaying(socialAniName_);
        isSoundPlayStart = false;

        if (!isSocialAniPlaying_)
        {
            // A missing social clip ends the coroutine at once but still runs the callback.
            if (heroAni_.GetClip(socialAniName_) == null)
            {
                if (callBack != null)
                {
                    callBack();
                }

                isSocialAniPlaying_ = false;
                yield break;
            }

            isSocialAniPlaying_ = true;

            aniLength = heroAni_[socialAniName_].length;
            heroAni_.Play(socialAniName_);
            // The default clip is queued to play once the social clip ends.
            heroAni_.PlayQueued(defaultAniName_);

            if (showBubble && speechObj_ != null)
            {
                UIPanel panel = speechObj_.GetComponent<UIPanel>();
                panel.depth = bubbleDepth;
                speechObj_.SetActive(true);
            }


            // dialogueCount comes from the last InitRandom, so without an earlier
            // CreateSpeechBubble or GetRandomSpeech it is 0, and neither voice nor text is shown.
            if (dialogueCount > 0)
            {
                string soundName = GetRandomSpeech();

                if (showBubble)
                  SetSpeechLabel(Localization.Get(soundName));

                // With no bundle or key, the flag is set at once so the wait below does not poll.
                // For example, a 2-second clip whose voice starts after 0.3 s and reports 1.0 s
                // waits about 0.3 s plus 1.5 s, because OnSoundPlay raises short voices to 1.5 s.
                if (!string.IsNullOrEmpty(dummyBundleName) && !string.IsNullOrEmpty(soundName))
                    PlayVoiceSound(dummyBundleName, soundName);
                else
                    isSoundPlayStart = true;

                // Waits for OnSoundPlay, but no longer than the clip length if the voice never
                // starts.
                float waited = 0f;
                while (!isSoundPlayStart && waited < aniLength)
                {
                    yield return new WaitForSeconds(0.1f);
                    waited += 0.1f;
                }
                // If the voice started, aniLength has been replaced by the voice clip length that
                // OnSoundPlay reported.
                yield return new WaitForSeconds(aniLength);
            }
            else
            {
                yield return new WaitForSeconds(aniLength);
            }


            if (heroAni_ != null)
            {
                // The bubble is hidden only when this call showed it.
                if (showBubble && speechObj_ != null)
                {
                    speechObj_.SetActive(false);
                }
            }
        }

        // Both finishing paths clear the flag and run the callback, including the path where the
        // social clip was already playing.
        isSocialAniPlaying_ = false;
        if (callBack != null)
        {
            callBack();
        }

        yield return null;
    }

	public IEnumerator PlaySocialIdleAnimation(bool showBubble = false, int bubbleDepth = 10, System.Action callBack = null)
	{
		while (!isLoaded)
		{
			yield return null;
		}

		isSoundPlayStart = false;
	
		// Unlike PlaySocialAnimation, this checks the stored flag, so a running social coroutine
		// or ShowSpeechBubble(..., true) makes it skip straight to the callback. It plays the
		// enable clip with the default clip queued after it.
		if (!isSocialAniPlaying_)
		{
            if (heroAni_.GetClip(enableAniName_) == null)
            {
                if (callBack != null)
                {
                    callBack();
                }

                isSocialAniPlaying_ = false;
                yield break;
            }

            isSocialAniPlaying_ = true;

			aniLength = heroAni_[enableAniName_].length;
			heroAni_.Play(enableAniName_);
			heroAni_.PlayQueued(defaultAniName_);

			if (showBubble && speechObj_ != null)
			{
				UIPanel panel = speechObj_.GetComponent<UIPanel>();
				panel.depth = bubbleDepth;
				speechObj_.SetActive(true);
			}

			// The voice and the wait follow the same steps as in PlaySocialAnimation.
			if (dialogueCount > 0)
			{
				string soundName = GetRandomSpeech();

				if (showBubble)
					SetSpeechLabel(Localization.Get(soundName));

				if (!string.IsNullOrEmpty(dummyBundleName) && !string.IsNullOrEmpty(soundName))
					PlayVoiceSound(dummyBundleName, soundName);
				else
					isSoundPlayStart = true;

				float waited = 0f;
				while (!isSoundPlayStart && waited < aniLength)
				{
					yield return new WaitForSeconds(0.1f);
					waited += 0.1f;
				}
				yield return new WaitForSeconds(aniLength);
			}
			else
			{
				yield return new WaitForSeconds(aniLength);
			}


			if (heroAni_ != null)
			{
				if (showBubble && speechObj_ != null)
				{
					speechObj_.SetActive(false);
				}
			}
		}

		isSocialAniPlaying_ = false;
		if (callBack != null)
		{
			callBack();
		}

		yield return null;
	}

    public void OnSoundPlay(float clipTime)
    {
        // Voice lengths are floored at 1.5 seconds: 0.8 becomes 1.5, and 3.2 stays 3.2. The result
        // replaces aniLength for the final wait of the running social coroutine.
        if (clipTime < 1.5f)
            clipTime = 1.5f;

        aniLength = clipTime;
        isSoundPlayStart = true;
    }

    public void PlayAnimationWithName(string aniName)
    {
        // Ignored until the clips are loaded, and for an empty name.
        if (isLoaded == false) 
        {
            return;
        }

		if(aniName == string.Empty)
		{
			return;
		}

		heroAni_.Play(aniName);
    }

    /// <summary>
    /// Plays the social clip without waiting. When a callback is given, it runs through Invoke
    /// after the social clip's length, and a later call overwrites the stored callback.
    /// </summary>
    public void PlaySocialAnimationCallBack(Action callBack = null)
    {
        if (isLoaded == false)
        {
            return;
        }

        heroAni_.Play(socialAniName_);
        heroAni_.PlayQueued(defaultAniName_);


        if (callBack != null)
        {
            _callBack = callBack;
            float time = heroAni_.GetClip(socialAniName_).length;
            // The string must match the EndAnimation method name for Invoke to find it.
            Invoke("EndAnimation", time);
        }
    }

    public void EndAnimation()
    {
        if (_callBack != null)
        {
            _callBack();
        }
    }


    public void OnEnable()
    {
        // Clearing isLoadEnd makes Update show the renderers and re-attach the model to
        // spawnPoint_ on the next frame once isLoaded is true.
        isLoadEnd = false;
        isSocialAniPlaying_ = false;

		if(defaultAniName_ == string.Empty)
		{
			return;
		}

        // Once loading has finished, each enable checks that the clip set for the current page is
        // complete. If there are fewer clips than names, the existing clips are removed and the
        // set is requested again. The method then returns without playing the idle animation.
        if (!isStartAnimationLoad)
        {
            if (UIPageManager.currentPage != null)
            {
                if (UIPageManager.currentPage.name == "HeroSettingPage" ||
                    UIPageManager.currentPage.name == "HeroEvolvePage" ||
                    UIPageManager.currentPage.name == "HeroGachaBuyPage" ||
                    UIPageManager.currentPage.name == "GachaPage" ||
                    UIPageManager.currentPage.name == "MailPage")
                {
                    if (heroAni_.GetClipCount() < _infoAnimations.Length)
                    {
                        isLoaded = false;
                        _loadAnimationCount = 0;
                        isStartAnimationLoad = true;
                        Animation ani = gameObject.GetComponent<Animation>();

                        while (ani.GetEnumerator().MoveNext())
                        {

                            IEnumerator enumerator = ani.GetEnumerator() as IEnumerator;

                            while (enumerator.MoveNext())
                            {
                                AnimationState item = enumerator.Current as AnimationState;
                                ani.RemoveClip(item.clip);

                            }
                        }

                        for (int i = 0; i < _infoAnimations.Length; i++)
                        {
                            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_animationBundleName, _infoAnimations[i],
                               new ABFunction(InstanceCallBack), SafeInstantiater.InstantiateType.Hero, true,
                               ABLoadingType.HeroDisplay));
                        }
                    }
                }
                else
                {
                    if (heroAni_.GetClipCount() < _lobbyAnimations.Length)
                    {
                        isLoaded = false;
                        _loadAnimationCount = 0;
                        isStartAnimationLoad = true;
                        Animation ani = gameObject.GetComponent<Animation>();

                        while (ani.GetEnumerator().MoveNext())
                        {

                            IEnumerator enumerator = ani.GetEnumerator() as IEnumerator;

                            while (enumerator.MoveNext())
                            {
                                AnimationState item = enumerator.Current as AnimationState;
                                ani.RemoveClip(item.clip);

                            }
                        }

                        for (int i = 0; i < _lobbyAnimations.Length; i++)
                        {
                            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_animationBundleName, _lobbyAnimations[i],
                               new ABFunction(InstanceCallBack), SafeInstantiater.InstantiateType.Hero, true,
                               ABLoadingType.HeroDisplay));
                        }
                    }
                }
            }
            else
            {
                if (heroAni_.GetClipCount() < _lobbyAnimations.Length)
                {
                    isLoaded = false;
                    _loadAnimationCount = 0;
                    isStartAnimationLoad = true;
                    Animation ani = gameObject.GetComponent<Animation>();

                    while (ani.GetEnumerator().MoveNext())
                    {

                        IEnumerator enumerator = ani.GetEnumerator() as IEnumerator;

                        while (enumerator.MoveNext())
                        {
                            AnimationState item = enumerator.Current as AnimationState;
                            ani.RemoveClip(item.clip);

                        }
                    }

                    for (int i = 0; i < _lobbyAnimations.Length; i++)
                    {
                        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_animationBundleName, _lobbyAnimations[i],
                           new ABFunction(InstanceCallBack), SafeInstantiater.InstantiateType.Hero, true,
                           ABLoadingType.HeroDisplay));
                    }
                }
            }


            return;
        }

        // Reached while a load is running, including the first enable after Awake; the coroutine
        // waits for isLoaded.
        StartCoroutine(PlaySocialIdleAnimation(false));
    }

    /// <summary>
    /// Also selects which offsets Update uses; the int is compared against the CHAR_INFO_TOOL_TYPE
    /// values.
    /// </summary>
    public void SetOldTransform(Vector3 pos, Vector3 rot, int toolType)
    {
        oldPosition = pos;
        oldRotation = rot;
        _toolType = toolType;
    }

    void Update()
    {

        // Runs once per load: the renderers are shown, and the model becomes a child of
        // spawnPoint_ at its world position with no local rotation.
        if (isLoadEnd == false && isLoaded == true)
        {
            if (_renderer != null)
            {
                for (int i = 0; i < _renderer.Length; i++)
                {
                    _renderer[i].enabled = true;
                }
            }

            isLoadEnd = true;

        	if (spawnPoint_ != null) 
            {
            	gameObject.transform.parent = spawnPoint_.transform;
            	gameObject.transform.position = spawnPoint_.transform.position;
                gameObject.transform.localRotation = Quaternion.identity;
        	}
            
        }

        if (isTestTool)
        {
            if (spawnPoint_ != null)
            {
                Vector3 camPosition = Vector3.zero;
                Vector3 camRotation = Vector3.zero;


                // An unmatched tool type leaves both offsets at zero, so the spawn point returns
                // to the stored pose.
                switch (_toolType)
                {
                    case (int)ClientGameDefine.CHAR_INFO_TOOL_TYPE.CHAR_INFO_NORMAL:
                        camPosition = (Vector3)camPosition_;
                        camRotation = camRotation_;
                        break;

                    case (int)ClientGameDefine.CHAR_INFO_TOOL_TYPE.CHAR_INFO_GACHA:
                        camPosition = (Vector3)gachaCamPosition_;
                        camRotation = gachaCamRotation_;
                        break;

                    case (int)ClientGameDefine.CHAR_INFO_TOOL_TYPE.CHAR_INFO_EVOLVE:
                        camPosition = (Vector3)evolveCamPosition_;
                        camRotation = evolveCamRotation_;
                        break;
                }

                // Offsets are added to x and y only, and z is kept from oldPosition. The rotation
                // is oldRotation plus the offset, as Euler angles.
                spawnPoint_.transform.localPosition = new Vector3(oldPosition.x + camPosition.x,
                    oldPosition.y + camPosition.y, oldPosition.z);
                spawnPoint_.transform.eulerAngles = oldRotation + camRotation;
            }
        }
    }

    void LoadLinkNodes()
	{
		Transform rt = transform;
		// The array has one slot per LinkNode name. Slot 0 is left null, and each other slot is
		// filled by finding the child named after that enum name. GetLinkNode indexes by the
		// enum's integer value, which matches these slots while the enum values run 0, 1, 2 and so
		// on in declaration order.
		string[] ary = System.Enum.GetNames(typeof(ClientGameDefine.LinkNode));
		int nodeCnt = ary.Length;
		linkNodes = new Transform[nodeCnt];
		for (int i = 1; i < nodeCnt; i++) { 
			linkNodes[i] = ClientGameDefine.FindChildTransform(rt, ary[i]);
		}
	}

	Transform GetLinkNode(ClientGameDefine.LinkNode _link)
	{
		// An index past the array logs an error and falls back to this transform. An empty slot,
		// such as slot 0 or a child that was not found, falls back silently.
		if (LinkNodes.Length <= (int)_link) {
			Debug.LogError(name + " LinkNodeError: " + _link.ToString());
			return transform;
		}
		Transform ret = LinkNodes[(int)_link];
		if (ret == null) {
			return transform;
		}
		return ret;
	}

	//スキルエフェクトなどの生成
	public void OnCreateEffect(int index)
	{
		// Indices outside displayEffects are ignored: with 3 effects, index 3 fails 3 < 4 and
		// returns.
		if (index < 0)
			return;

		if (displayEffects.Length < index + 1)
			return;

		UnitDisplayEffect effect = displayEffects[index];
		Transform linkNode = GetLinkNode(effect.linkNode);
		GameObject obj = (GameObject)ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(effect.prefab, SafeInstantiater.InstantiateType.None);

		//リンクノードにくっつける
		if (effect.isLinkNode == true)
		{
			// The effect follows the node as its child, with zero local offset and rotation.
			obj.transform.parent = linkNode;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
		}
		else
		{
			// Otherwise the effect copies the node's world pose once and stays where it was
			// spawned.
			obj.transform.position = linkNode.position;
			obj.transform.rotation = linkNode.rotation;
		}
	}

	void AE_EtcVoice(int _voiceIndex)
	{
	}
}
