/*
 * Keeps one persistent manager object that tracks what kind of scene is loaded, sends scene
 * changes through a loading scene, owns a pool of sound channels plus two music channels, freezes
 * the scene on global pause events and saves settings to PlayerPrefs. The first copy to run Awake
 * becomes the shared instance and runs Init, which either seeds first-launch settings or restores
 * saved ones. Start then builds the sound pool, sets GameState and currentLevel from the scene
 * name, and marks the object to survive loads. After each later load, OnLevelWasLoaded stops all
 * audio, repeats the same scene classification and refreshes the level reference. LoadAsyncLevel
 * and OpenMenu store the target scene in nextleveltoload and load LoadingScene, whose arrival then
 * starts the real load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class GameManager : MonoBehaviour
{
	#region STATEHANDLING
	/// <summary>
	/// Kind of scene or screen being shown. Start and OnLevelWasLoaded set it from the scene name,
	/// and PlayBGMusic chooses its track from it.
	/// </summary>
	public enum WMState
        {
            Cutscene,
            Credits,
            Playing,
            Victory,
            MainMenu,
            InGameMenu,
            Logos,
        }
    #endregion

    #region DEBUGVARIABLES
    public bool DEBUG_MODE = false;
    #endregion
    #region OTHERS
    /// <summary>
    /// Set by Awake on a copy that is about to be destroyed, so that copy's OnLevelWasLoaded
    /// returns without doing anything.
    /// </summary>
    private bool b_DuplicateGameManager = false; // if there is a duplicate gamemanager then ignore as this is likely during scene change
    #endregion
    #region SETTINGS
    /// <summary>
    /// Screen height and width divided by their GCD and joined as digits, set once in Init. For
    /// example, 768 high by 1024 wide gives 3 and 4, so "34". Only "23" and "34" are kept; any
    /// other shape becomes "916".
    /// </summary>
    private string m_aspectratio;
    /// <summary>
    /// Changed through MUSIC_VOLUME, which also sets the music source volume and saves the value.
    /// </summary>
    private float m_Music_Volume = 1.0f; // we want to save this variable in executable 
    /// <summary>
    /// Changed through SOUND_VOLUME, which saves it; SOUND_ACTIVE treats 0 as off.
    /// </summary>
    private float m_Sound_Volume = 1.0f; // we want to save this variable in executable 
    public string m_language = "English";
    #endregion
    #region SOUNDVARIABLES
    /// <summary>
    /// Every channel made by CreateSoundChannels. CullSoundChannels stops all of them.
    /// </summary>
    private List<SoundChannelBehaviour> m_SoundChannels = new List<SoundChannelBehaviour>();
    /// <summary>
    /// Free pool used by PlayClip. A channel is taken from the front while it plays and is appended
    /// back only when it played nothing.
    /// </summary>
    public List<SoundChannelBehaviour> m_UnusedSoundChannels = new List<SoundChannelBehaviour>();	//derived from all the sound channels

    #endregion
    #region INTERNALVARIABLES
    public WMState GameState;
    /// <summary>
    /// While true, UnPause leaves actors frozen and m_isPaused set. It is cleared when a level
    /// scene loads.
    /// </summary>
    private bool b_isTextboxPresent = false;
    private float timeScale = 0.0f;
    /// <summary>
    /// Target scene saved before LoadingScene is loaded. OnLevelWasLoaded reads it once the loading
    /// scene arrives.
    /// </summary>
    private string nextleveltoload;
    [HideInInspector]
    public int lastWorld;
    [HideInInspector]
    public int[] currentLevel = new int[2];
    [HideInInspector]
    public LevelBehaviour _level;
    public bool m_isPaused = false;
    [HideInInspector]
    public bool isResetting = false;
    [HideInInspector]
    public bool b_isLoadingAScene = false;
    /// <summary>
    /// Cycles through 1 to 5 so successive clicks play successive numbered click clips.
    /// </summary>
    private int m_clickMelodyCounter = 0;
    #endregion

    #region CORESETTINGS
    /// <summary>
    /// Only stored and returned here. Start resets it to false.
    /// </summary>
    private bool _iCloud = false;
    #endregion

    #region GAMEMANAGERINITIALIZERS
    private static GameManager m_Instance;

    /// <summary>
    /// Static so it is still set after the instance is cleared. While it is true, instance returns
    /// null instead of finding or creating a manager.
    /// </summary>
    static bool b_isQuitting = false;

    /// <summary>
    /// Finds the scene object named GameManager, or instantiates the prefab from Resources, and
    /// caches its component. If that object has no GameManager component, the warning is logged and
    /// null is returned, and the search repeats on the next call.
    /// </summary>
    public static GameManager instance
    {
        get
        {
            if (m_Instance == null && !b_isQuitting) 
			{
				GameObject go = GameObject.Find("GameManager");
                if (go == null)
                {
                    go = Instantiate(Resources.Load("Prefabs/GameManager"),Vector3.zero,Quaternion.identity) as GameObject;
                }
					m_Instance = go.GetComponent<GameManager>();
					if(m_Instance==null)
					{
						Debug.LogWarning("No instance of GameManager, a temporary one is created.");
					}
			}
			return m_Instance;	
		}
	}
	
	/// <summary>
	/// The first manager to wake becomes the instance. Any later copy, such as one placed in a
	/// newly loaded scene, flags itself and destroys its own object, so only the surviving manager
	/// ever runs Init.
	/// </summary>
	void Awake ()
	{
		if (m_Instance == null) 
		{
			m_Instance = this;
		}
		else 
		{
            b_DuplicateGameManager = true;
			Destroy(gameObject);
            return;
		}
		m_Instance.Init();
	}
    #endregion

    #region EMANAGER
    /// <summary>
    /// OnDisable removes exactly these handlers, so a destroyed manager does not stay subscribed to
    /// the pause events.
    /// </summary>
    void OnEnable()
    {
        GameEventManager.GamePauseEvent += OnPauseEvent;
        GameEventManager.GameUnPauseEvent += OnUnPauseEvent;
    }

    void OnDisable()
    {
        GameEventManager.GamePauseEvent -= OnPauseEvent;
        GameEventManager.GameUnPauseEvent -= OnUnPauseEvent;
    }
    #endregion

    #region Setting Control

    /// <summary>
    /// Runs when the play counter is 0. It resets level progress, keeps the current fullscreen mode
    /// and sets both volumes to full. The setters already save these values, so the record calls
    /// write the same values again. The MUSIC_VOLUME setter looks up the MusicSourceChannel child,
    /// so that child must exist on the prefab before Awake runs.
    /// </summary>
    void SetFirstLaunchSettings()
    {
        WMLevelDataManager.ResetLevelProgress();
        _fullScreen = Screen.fullScreen;
        recordProfileData(SAVESETTINGS.FULLSCREENTOGGLEKEY, _fullScreen);
        MUSIC_VOLUME = 1.0f;
        SOUND_VOLUME = 1.0f;
        recordProfileData(SAVESETTINGS.MUSICVOLUMEKEY,MUSIC_VOLUME);
        recordProfileData(SAVESETTINGS.SFXVOLUMEKEY,SOUND_VOLUME);

    }

    void SetSavedPreferencesOnLaunch()
    {
        // A resolution is applied only once the player has saved one; with none the display is
        // left as it is.
        if (ProfileHasKey(SAVESETTINGS.SCREENRESOLUTIONKEY))
            _screenresolution = StringToResolution(getProfileDataString(SAVESETTINGS.SCREENRESOLUTIONKEY));
        // PlayerPrefs gives 0 for a missing key. So a missing fullscreen key turns fullscreen off,
        // and missing volume keys restore silence.
        _fullScreen = getProfileDataBool(SAVESETTINGS.FULLSCREENTOGGLEKEY);
        MUSIC_VOLUME = getProfileDataFloat(SAVESETTINGS.MUSICVOLUMEKEY);
        SOUND_VOLUME = getProfileDataFloat(SAVESETTINGS.SFXVOLUMEKEY);
    }

	/// <summary>
	/// Chooses first-launch defaults or saved settings by the play counter, then increments the
	/// counter.
	/// </summary>
	public void Init()
	{
        if (getProfileDataInt(SAVESETTINGS.TIMESAPPPLAYEDKEY) <= 0)
        {
            SetFirstLaunchSettings();
        }
        else
        {
            SetSavedPreferencesOnLaunch();
        }
        // The counter is read again after the branch. For example, 0 becomes 1, so the next launch
        // takes the saved-settings path.
        recordProfileData(SAVESETTINGS.TIMESAPPPLAYEDKEY, (getProfileDataInt(SAVESETTINGS.TIMESAPPPLAYEDKEY) + 1));



        // For a 1920-wide, 1080-high screen the GCD is 120, giving 9 and 16, so "916".
        int divisor = GCD(Screen.height, Screen.width);

        m_aspectratio = (Screen.height / divisor).ToString() + (Screen.width / divisor).ToString();

        if (m_aspectratio != "23" && m_aspectratio != "34")
        {
            m_aspectratio = "916";
        }

        // Each component is added only if it is missing, so running Init again does not stack
        // duplicates.
        if (GetComponent<Steamworks>() == null)
        {
            gameObject.AddComponent<Steamworks>();
        }
        if (GetComponent<SteamStats>() == null)
        {
            gameObject.AddComponent<SteamStats>();
        }
        if (GetComponent<SteamUser>() == null)
        {
            gameObject.AddComponent<SteamUser>();
        }
        if (GetComponent<SteamUtils>() == null)
        {
            gameObject.AddComponent<SteamUtils>();
        }
	}

    
	/// <summary>
	/// Cancels pending Invoke calls, then sets the quitting flag and clears the instance, so
	/// instance cannot create a new manager while the application shuts down.
	/// </summary>
	void OnApplicationQuit()
	{

		if(IsInvoking())
		   CancelInvoke();
		b_isQuitting = true;
		m_Instance = null;
	}

    #endregion

    #region INITIALIZATIONFUNCTIONS
    /// <summary>
    /// Runs once on the surviving manager, after Awake and Init. It builds the sound pool and
    /// classifies the first scene the same way OnLevelWasLoaded does for later scenes.
    /// </summary>
    IEnumerator Start()
    {
        Screen.orientation = ScreenOrientation.AutoRotation;
        currentLevel = new int[2];
        CreateSoundChannels(GLOBALS.NUMBEROFSOUNDCHANNELS);
        switch (Application.loadedLevelName)
        {
            case "WaywardMainMenu":
                GameEventManager.TriggerMainMenuOpen();
                GameState = WMState.MainMenu;
                currentLevel[0] = 0;
                currentLevel[1] = 0;
                PlayBGMusic();
                break;
            // Logo and boot scenes clear the current level and start no music.
            case "LogoScene":
            case "bootscene":
                GameState = WMState.Logos;
                currentLevel[0] = 0;
                currentLevel[1] = 0;
                break;
            default:

                // Names are matched without regard to case. A name containing "cinematic" is
                // checked before "credits". A CutSceneManager is created from Resources only if
                // the scene has none.
                if (Application.loadedLevelName.ToLower().Contains("cinematic"))
                {
                    GameEventManager.TriggerGameCutSceneOpened();
                    GameState = WMState.Cutscene;
                    if (GameObject.Find("CutSceneManager") == null)
                    {
                        GameObject cutsceneManager = Instantiate(Resources.Load("Prefabs/Tools/CutSceneManager")) as GameObject;
                        cutsceneManager.name = "CutSceneManager";
                    }
                }
                else if (Application.loadedLevelName.ToLower().Contains("credits"))
                {
                    GameState = WMState.Credits;
                    GameEventManager.TriggerCreditsSceneOpened();
                    PlayBGMusic();
                }
                else
                {
                    GameEventManager.TriggerGameSceneOpened();
                    GameState = WMState.Playing;
                    // Any other scene is read as a level named like "3-4". char.GetNumericValue
                    // takes the digit at index 0 as the world and the digit at index 2 as the
                    // level, giving world 3 and level 4. The name needs at least three characters,
                    // and a non-digit there reads as -1.
                    currentLevel[0] = (int)char.GetNumericValue(Application.loadedLevelName[0]);
                    currentLevel[1] = (int)char.GetNumericValue(Application.loadedLevelName[2]);

                    // HUDBehaviour must be on this same object.
                    GetComponent<HUDBehaviour>().Init();

                    PlayBGMusic();
                }
                break;
        }

		
		_iCloud = false;
		// Called after classification, so the manager and its child sound channels persist across
		// every later load.
		DontDestroyOnLoad(gameObject);
		// The boot scene goes straight on to the main menu. That load then arrives through
		// OnLevelWasLoaded.
		if (Application.loadedLevelName == "bootscene")
		{
			Application.LoadLevel("WaywardMainMenu");
		}

        // Yielding makes Start a coroutine. It ends one frame later with nothing left to do.
        yield return null;

    }

    /// <summary>
    /// With no object named LevelManager, _level becomes null, and the level property then searches
    /// by type on its next use.
    /// </summary>
    public void InitializeLevelReference()
    {
        if(GameObject.Find("LevelManager")!=null)
        {
            _level = GameObject.Find("LevelManager").GetComponent<LevelBehaviour>();
        }
        else
        {
            _level = null;
        }

    }
    #endregion

    #region PAUSEANDGLOBALSLOWDOWNOPERATIONS
    public void OnPauseEvent()
    {
        Pause();
    }

    public void OnUnPauseEvent()
    {
        UnPause();
    }

    /// <summary>
    /// Locks gestures with this object as the owner, freezes actors, then stops physics, animation
    /// and particles across the scene. level must be found, since it is used without a null check.
    /// </summary>
    public void Pause()
    {

        level.lockGestures(gameObject, true);

        level.FreezeActors();
		m_isPaused = true;
        SleepAllRigidbodies();
        SleepAllAnimations();
        SleepAllParticles();
	}



    /// <summary>
    /// Gestures are unlocked even when a text box is showing. In that case the rest of the scene
    /// stays frozen and m_isPaused stays true.
    /// </summary>
    public void UnPause()
    {

        level.unlockGestures(gameObject);

        // we also don't need to unpause if textbox is present
        if (b_isTextboxPresent)
            return;

        level.UnFreezeActors();
        m_isPaused = false;
        WakeAllRigidbodies();
        WakeAllAnimations();
        WakeAllParticles();
    }

    private void SleepAllRigidbodies()
    {
        // The search runs on each call, so objects spawned after a pause are not put to sleep.
        Rigidbody[] rbs = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
        if (rbs != null)
        {
            foreach (Rigidbody rb in rbs)
            {
                rb.Sleep();
            }
        }
    }


    private void WakeAllRigidbodies()
    {
        Rigidbody[] rbs = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
        if (rbs != null)
        {
            foreach (Rigidbody rb in rbs)
            {
                rb.WakeUp();
            }
        }
    }

    private void SleepAllAnimations()
    {
        // Every Animator is disabled. Legacy Animation components whose direct parent is tagged
        // "talkie" are skipped, so they keep playing while paused.
        Animator[] anims = FindObjectsOfType(typeof(Animator)) as Animator[];
        Animation[] anim2s = FindObjectsOfType(typeof(Animation)) as Animation[];

        if (anims != null)
        {
            foreach (Animator anim in anims)
            {
                anim.enabled = false;
            }
        }
        if (anim2s != null)
        {
            foreach (Animation anim in anim2s)
            {
                if (anim.transform.parent != null && anim.transform.parent.tag == "talkie")
                    continue;

                anim.enabled = false;
            }
        }

    }

    private void WakeAllAnimations()
    {
        // Re-enables every Animator found, including any that were already disabled before the
        // pause.
        Animator[] anims = FindObjectsOfType(typeof(Animator)) as Animator[];
        Animation[] anim2s = FindObjectsOfType(typeof(Animation)) as Animation[];

        if (anims != null)
        {
            foreach (Animator anim in anims)
            {
                anim.enabled = true;
            }
        }

        if (anim2s != null)
        {
            foreach (Animation anim in anim2s)
            {
                // exclude talkie nodes
                if (anim.transform.parent != null && anim.transform.parent.tag == "talkie")
                    continue;

                anim.enabled = true;
            }
        }
    }

    private void SleepAllParticles()
    {
        // Only legacy ParticleEmitter components are affected.
        ParticleEmitter[] emitters = FindObjectsOfType(typeof(ParticleEmitter)) as ParticleEmitter[];

        if (emitters != null)
        {
            foreach (ParticleEmitter emitter in emitters)
            {
                emitter.enabled = false;
            }
        }

    }

    private void WakeAllParticles()
    {
        // Enables every emitter found, not only those disabled by SleepAllParticles.
        ParticleEmitter[] emitters = FindObjectsOfType(typeof(ParticleEmitter)) as ParticleEmitter[];

        if (emitters != null)
        {
            foreach (ParticleEmitter emitter in emitters)
            {
                emitter.enabled = true;
            }
        }

    }
    #endregion

    #region AUDIOCONTROL

    /// <summary>
    /// The counter runs 1, 2, 3, 4, 5 and wraps, so the sixth call plays clip 1 again. The clip
    /// goes through the pool, so no click plays when every channel is busy.
    /// </summary>
    public void MakeClickSound()
    {
	
		m_clickMelodyCounter++;
		if(m_clickMelodyCounter > 5)
		{
			m_clickMelodyCounter = 1;
		}
		
		PlayClip(GLOBALS.CLICKSOUNDCLIPPREFIX+m_clickMelodyCounter.ToString());
    }

    /// <summary>
    /// Existing channels are destroyed and both lists are cleared first, so calling this again
    /// rebuilds the pool instead of growing it. A count of 3 makes SFXChannel1 to SFXChannel3.
    /// </summary>
    public void CreateSoundChannels(int numberofchannels)
    {
        if (m_SoundChannels.Count > 0)
        {
            foreach (SoundChannelBehaviour soundchannel in m_SoundChannels)
            {
                Destroy(soundchannel.gameObject);
            }
            m_SoundChannels.Clear();
            m_UnusedSoundChannels.Clear();

        }

        for (int index = 1; index <= numberofchannels; index++)
        {
            GameObject sfxinstance = Instantiate(Resources.Load("Prefabs/Tools/SoundChannel")) as GameObject;//get sound
            sfxinstance.name = "SFXChannel" + index.ToString();// rename object
            // Parenting the channels keeps them alive with the manager across loads and lets
            // transform.Find reach them by name.
            sfxinstance.transform.parent = transform;// and set its parent to soundmanager

            // Each channel goes into both lists, so every new channel starts out free.
            m_SoundChannels.Add(sfxinstance.GetComponent<SoundChannelBehaviour>());
            m_UnusedSoundChannels.Add(sfxinstance.GetComponent<SoundChannelBehaviour>());

        }
    }



    public float PlayClip(string clip, bool loop = false)
    {

        // A channel is taken from the free list; one that did not play (0) goes straight back. Once
        // all of them are taken, PlayClip returns 0 and plays nothing.
        if (m_UnusedSoundChannels.Count > 0)
        {
            // Takes the first free channel. A channel that played something stays out of the free
            // list after this call.
            SoundChannelBehaviour channel = m_UnusedSoundChannels[0];
            m_UnusedSoundChannels.RemoveAt(0);
            float length = channel.PlayClip(clip, loop);
            if (length == 0.0f)
                m_UnusedSoundChannels.Add(channel);
            return length;
        }
        return 0.0f;

    }

    /// <summary>
    /// Keeps only the last path part, so "SFX/Door" becomes "Door", and compares it with each
    /// channel's clip. Every channel with a matching clip is stopped, not just the first one.
    /// </summary>
    public void CullSoundChannel(string clip)
    {
        string[] serializedpath = clip.Split('/');
        clip = serializedpath[serializedpath.Length - 1];

        foreach (SoundChannelBehaviour SMscript in m_SoundChannels)
        {
            if (SMscript.clip == clip)
            {
                SMscript.StopClip();
            }
        }
    }

    /// <summary>
    /// Returns null when there is no child with that name.
    /// </summary>
    public string GetSoundChannelClip(string channel)
    {
        if (transform.Find(channel) != null)
        {
            return transform.Find(channel).GetComponent<SoundChannelBehaviour>().clip;
        }
        return null;
    }

    /// <summary>
    /// Stops every pooled channel and then both music channels. OnLevelWasLoaded calls this on
    /// every scene change.
    /// </summary>
    public void CullSoundChannels()
    {
        if (m_SoundChannels == null)
        {
            return;
        }

        foreach (SoundChannelBehaviour SMscript in m_SoundChannels)
        {
            SMscript.StopClip();
        }
        StopCharacterIdleMusic();
        StopMusic();
    }

    /// <summary>
    /// This and the other music-channel helpers do nothing when the MusicSourceChannel child is
    /// missing.
    /// </summary>
    public void ResetSoundTrack()
    {
        if (transform.Find("MusicSourceChannel") != null)
        {
            transform.Find("MusicSourceChannel").GetComponent<SoundChannelBehaviour>().ResetTrack();
        }
    }

    public void togglePitch(bool toggle)
    {
        if (transform.Find("MusicSourceChannel") != null)
        {
            transform.Find("MusicSourceChannel").GetComponent<SoundChannelBehaviour>().pitching = toggle;
        }
    }

    public void setPitch(float pitch)
    {
        if (transform.Find("MusicSourceChannel") != null)
        {
            transform.Find("MusicSourceChannel").GetComponent<SoundChannelBehaviour>().changePitch(pitch);
        }
    }

    public void resetPitch()
    {
        if (transform.Find("MusicSourceChannel") != null)
        {
            transform.Find("MusicSourceChannel").GetComponent<SoundChannelBehaviour>().restorePitch();
        }
    }

    /// <summary>
    /// Returns 0 without a restart when the last path part of the track equals the channel's
    /// current clip. Otherwise it stops the channel and returns the channel's PlayClip result.
    /// </summary>
    public float PlayCharacterIdleMusic(string track, bool loop = true)
    {
        if (transform.Find("CharacterIdleMusicChannel") == null)
            return 0.0f;

        //check so we dont overlap the same music

        string[] serializedpath = track.Split('/');
        if (serializedpath[serializedpath.Length - 1] == transform.Find("CharacterIdleMusicChannel").GetComponent<SoundChannelBehaviour>().clip.ToString())
        {
            return 0.0f; // trackalready playing
        }

        transform.Find("CharacterIdleMusicChannel").GetComponent<SoundChannelBehaviour>().StopClip();
        return transform.Find("CharacterIdleMusicChannel").GetComponent<SoundChannelBehaviour>().PlayClip(track, loop);
    }

    public float PlayBGMusic()
    {
        
		if(transform.Find("MusicSourceChannel") == null)
            return 0.0f;

        // States with no case below, such as Logos, keep this default looping track.
        string track = "Music/BGM_World1";
        bool loop = true;

		switch(GameState)
		{
            case WMState.MainMenu:
                track = GLOBALS.MENUMUSICTRACK;
				break;
			case WMState.Credits:
			       track = "Cinematics/WORLD5_CREDITS";
			       loop = false;
                   break;
            
			case WMState.Cutscene:
            // The cutscene track uses the character at index 15 of the scene name. For
            // "Cinematic_World2End", index 15 is "2" and the name lacks "open", so the track is
            // "Cinematics/WORLD2_END", played once.
            string wordofintro = Application.loadedLevelName.ToLower().Contains("open")?"OPEN":"END";
            track = "Cinematics/WORLD" + Application.loadedLevelName[15].ToString() + "_"+wordofintro;
			    loop = false;
                break;
            case WMState.Playing:
            case WMState.Victory:
            case WMState.InGameMenu:
                // The world number is clamped to 1..2, so world 1 uses suffix 1 and worlds 2 to 5
                // all use suffix 2.
                track = GLOBALS.INGAMEMUSICCLIPPREFIX + Mathf.Clamp(currentLevel[0], 1, 2).ToString();
			        	break;	
		}
        
        //check so we dont overlap the same music
        string[] serializedpath = track.Split('/');
        // Comparing only the file name keeps the same track from restarting when a load returns to
        // a scene with the same music.
        if (serializedpath[serializedpath.Length - 1] == transform.Find("MusicSourceChannel").GetComponent<SoundChannelBehaviour>().clip.ToString())
        {
            return 0.0f; // trackalready playing
        }
        
        transform.Find("MusicSourceChannel").GetComponent<SoundChannelBehaviour>().StopClip(); // kill all preceding music
        return transform.Find("MusicSourceChannel").GetComponent<SoundChannelBehaviour>().PlayClip(track, loop);
    }

    public void StopMusic()
    {
        if (transform.Find("MusicSourceChannel") != null)
        {
            transform.Find("MusicSourceChannel").GetComponent<SoundChannelBehaviour>().StopClip();//stop playing anything other than menu
        }
    }

    public void StopCharacterIdleMusic()
    {
        if (transform.Find("CharacterIdleMusicChannel") != null)
        {
            transform.Find("CharacterIdleMusicChannel").GetComponent<SoundChannelBehaviour>().StopClip();//stop playing anything other than menu
        }
    }
    #endregion 

    #region Operations
    /// <summary>
    /// Does nothing while the music volume is 0. Otherwise it sets only the source volume, to 0 or
    /// back to MUSIC_VOLUME, so a fade never changes the saved setting.
    /// </summary>
    public void FadeMusic(bool toggle)
    {
        if(!MUSIC_ACTIVE)
            return;

        if(toggle)
        {
            transform.Find("MusicSourceChannel").GetComponent<AudioSource>().volume = MUSIC_VOLUME;
        }
        else
        {
            transform.Find("MusicSourceChannel").GetComponent<AudioSource>().volume = 0.0f;
        }
    }

	/// <summary>
	/// Reads the live screen state instead of a field. The setter applies the value and saves it as
	/// 1 or 0.
	/// </summary>
	public bool _fullScreen
	{
		get
		{
			return Screen.fullScreen;
		}
		set
		{
			Screen.fullScreen = value;
			recordProfileData(SAVESETTINGS.FULLSCREENTOGGLEKEY,value);
		}
	}

	/// <summary>
	/// Parses "width/height/refresh" as written by ResolutionToString, such as "1280/720/60". Any
	/// other number of parts falls back to Screen.resolutions[0]. int.Parse throws on a part that
	/// is not a number.
	/// </summary>
	public Resolution StringToResolution(string serializedres)
	{

        string[] resdata = serializedres.Split('/');
		Resolution restoreturn = new Resolution();
		if(resdata.Length != 3)
		{
			Debug.LogWarning("invalid resolution object");
			restoreturn = Screen.resolutions[0];
			Debug.Log(restoreturn.width +" "+ restoreturn.height);
			return restoreturn;
		}
		restoreturn.width = int.Parse(resdata[0]);
		restoreturn.height = int.Parse(resdata[1]);
		restoreturn.refreshRate = int.Parse(resdata[2]);
		return restoreturn;
    }

	public string ResolutionToString(Resolution res)
	{
		return res.width +"/"+  res.height +"/"+  res.refreshRate;
	}

	/// <summary>
	/// The setter clamps to at least 640x480, so 600x400 becomes 640x480. It applies the result
	/// with the current fullscreen mode and saves the clamped value.
	/// </summary>
	public Resolution _screenresolution
	{
		get
		{
			return Screen.currentResolution;
		}
		set
		{
			value.width = Mathf.Max(640,value.width);
			value.height = Mathf.Max(480,value.height);
			Screen.SetResolution(value.width,value.height,_fullScreen,value.refreshRate);
			recordProfileData(SAVESETTINGS.SCREENRESOLUTIONKEY,ResolutionToString(value));
		}
	}

	public Resolution[] _supportedResolutions
	{
		get
		{
			return Screen.resolutions;
		}
	}

    #endregion

    #region eLISTENERS

    /// <summary>
    /// Steps run in this order: clear the loading flag, remember the world, cancel invokes and stop
    /// all audio, then classify the new scene.
    /// </summary>
    void OnLevelWasLoaded()
	{

        if (b_DuplicateGameManager)
            return;

		b_isLoadingAScene = false;
		lastWorld = currentLevel[0];
		CancelInvoke();
		CullSoundChannels();
		switch(Application.loadedLevelName)
		{
			case "WaywardMainMenu":
			GameEventManager.TriggerMainMenuOpen();
                GameState = WMState.MainMenu;
			    currentLevel[0] = 0;
			    currentLevel[1] = 0;
                PlayBGMusic();
			    break;
            case "LogoScene":
                GameState = WMState.Logos;
			    currentLevel[0] = 0;
			    currentLevel[1] = 0;
                break;
            // On arrival of the loading scene, the stored target starts loading. Its own arrival
            // then runs this method a second time.
            case "LoadingScene":
                CullSoundChannels();                
                Application.LoadLevelAsync(nextleveltoload);
                break;
			default:

                if (Application.loadedLevelName.ToLower().Contains("cinematic"))
                {
                    GameState = WMState.Cutscene;
                    GameEventManager.TriggerGameCutSceneOpened();
                    if (GameObject.Find("CutSceneManager") == null)
                    {
                        GameObject cutsceneManager = Instantiate(Resources.Load("Prefabs/Tools/CutSceneManager")) as GameObject;
                        cutsceneManager.name = "CutSceneManager";
                    }
                }
                else
                {
                    if (Application.loadedLevelName.ToLower().Contains("credits"))
                    {
                        GameState = WMState.Credits;
                        GameEventManager.TriggerCreditsSceneOpened();
                        PlayBGMusic();
                    }
                    else
                    {

                        GameEventManager.TriggerGameSceneOpened();
                        GameState = WMState.Playing;
                        currentLevel[0] = (int)char.GetNumericValue(Application.loadedLevelName[0]);
                        currentLevel[1] = (int)char.GetNumericValue(Application.loadedLevelName[2]);
                        GetComponent<HUDBehaviour>().Init();
                        PlayBGMusic();

                        // Only level scenes clear the text box, pause and reset flags.
                        b_isTextboxPresent = false;
                        m_isPaused = false;
                        isResetting = false;

                        
                    }
                    break;
                }
                break;
		}
        // Runs after every load, so in scenes without a LevelManager the reference becomes null.
        InitializeLevelReference();
	}
    #endregion

	#region TOOLSANDUTILITIES

    public bool Is3rdPartyStoreConnected()
    {
        return Steamworks.SteamInterfaceReady;
    }

	public void toggleiCloud(bool toggle)
	{
		_iCloud = toggle;
	}

    /// <summary>
    /// Booleans are saved as 1 or 0. getProfileDataBool reads any value of 1 or more as true and a
    /// missing key as false.
    /// </summary>
    public void recordProfileData(string key, bool data)
    {
        PlayerPrefs.SetInt(key, (data?1:0));
    }

    public void recordProfileData(string key, int data)
    {
        PlayerPrefs.SetInt(key, data);
    }

    public void recordProfileData(string key, string data)
    {
        PlayerPrefs.SetString(key, data);
    }

    public void recordProfileData(string key, float data)
    {
        PlayerPrefs.SetFloat(key, data);
    }

    public bool  getProfileDataBool(string key)
    {
        return (PlayerPrefs.GetInt(key)>=1)?true:false;
    }

    /// <summary>
    /// Missing keys read as 0, an empty string or 0.0, through the PlayerPrefs defaults.
    /// </summary>
    public int getProfileDataInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public string getProfileDataString(string key)
    {
        return PlayerPrefs.GetString(key);

    }

    public float getProfileDataFloat(string key)
    {
        return PlayerPrefs.GetFloat(key);
    }

    public bool ProfileHasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// Gets the next point in the sequence with a distance from P2.
    /// </summary>
    /// <returns>The third point in sequence.</returns>
    /// <param name="P1">P1.</param>
    /// <param name="P2">P2.</param>
    /// <param name="distance">Distance.</param>
    public Vector3 GetThirdPointinSequence(Vector3 P1, Vector3 P2, float distance = 2.0f)
    {
        // The distance is measured only in the XZ plane, and the result keeps P1's height. It
        // extends the line from P2 through P1 by the given distance: for P1=(3,0,4) and
        // P2=(0,0,0), with distance 2, the result is (4.2,0,5.6). If P1 and P2 share x and z,
        // magnitude is 0 and the result is NaN.
        float magnitude = Mathf.Sqrt(Mathf.Pow(P1.x - P2.x, 2) + Mathf.Pow(P1.z - P2.z, 2));
        float pointx = (P1.x + distance * (P1.x - P2.x) / magnitude);
        float pointz = (P1.z + distance * (P1.z - P2.z) / magnitude);
        return new Vector3(pointx, P1.y, pointz);
    }

    /// <summary>
    /// Searches inactive descendants and the parent itself. It returns the first object whose name
    /// matches, or null.
    /// </summary>
    public GameObject GetChild(string name, Transform parent)
    {
        Component[] kids = parent.GetComponentsInChildren(typeof(Transform), true);
        foreach (Transform kid in kids)
        {
            if (kid.gameObject.name == name)
            {
                return kid.gameObject;
            }
        }
        return null;
    }
    
    /// <summary>
    /// These conversions use Camera.main, so they need a camera tagged MainCamera in the scene.
    /// </summary>
    public Vector3 WorldtoView(Vector3 point)
    {

        return Camera.main.WorldToViewportPoint(point);
    }
    public Vector3 WorldtoCamera(Vector3 point)
    {
        return Camera.main.WorldToScreenPoint(point);
    }

    public Vector3 ViewtoWorld(Vector3 point)
    {

        return Camera.main.ViewportToWorldPoint(point);

    }

    public Vector3 CameratoWorld(Vector3 point)
    {
        return Camera.main.ScreenToWorldPoint(point);
    }

    public void ResetProgress()
    {
		// The bounds here, 5 worlds, 5 levels (7 in world 5) and 7 goals, cover every key shape written
		// by this loop. A key is only cleared if it matches this exact string format.
		for(int x = 1; x <= GLOBALS.NUMBEROFWORLDS; x ++)
		{
			for(int y = 1; y <= ((x == 5) ? GLOBALS.LEVELSINWORLD5 : GLOBALS.LEVELSPERWORLD); y ++)
			{
				for(int z = 1 ; z <= 7; z ++)
				{
					// For world 2, level 3, goal 4 the key is "_LEVEL2-3GOAL4_", which is set to
					// 0.
					recordProfileData("_LEVEL"+x.ToString()+"-"+y.ToString()+"GOAL"+z.ToString()+"_",false);
				}
			}
		}
    }

    /// <summary>
    /// At or past the world's last level, the world's ending cinematic loads instead. World 2 would
    /// load "Cinematic_World2End"; otherwise "2-3" is followed by "2-4".
    /// </summary>
    public void LoadNextLevel()
    {
        this.level.cameramgr.DestroyVictoryScreen();
		int world = currentLevel[0];
		int level = currentLevel[1];
		int maxlevel = (currentLevel[0] == 5)?GLOBALS.LEVELSINWORLD5:GLOBALS.LEVELSPERWORLD;
		if(level >= maxlevel)
		{

            LoadAsyncLevel("Cinematic_World"+ world.ToString()+"End");
			return;
		}

        Loom.ClearLoom();
		
		isResetting = true;
        LoadAsyncLevel(world.ToString()+"-"+(level+1).ToString());
    }

    /// <summary>
    /// Two-step load. The target is stored, then LoadingScene loads, and OnLevelWasLoaded for that
    /// scene starts the real load.
    /// </summary>
    public void LoadAsyncLevel(string levelname)
    {
        Loom.ClearLoom();
        b_isLoadingAScene = true;
        nextleveltoload = levelname;
        Application.LoadLevelAsync("LoadingScene");
    }

    /// <summary>
    /// Credits and boot scenes also return true, since only the loading, main menu, logo and
    /// cinematic names are excluded.
    /// </summary>
    public bool IsInALevelScene()
    {
        return (Application.loadedLevelName != "LoadingScene" &&
             Application.loadedLevelName != "WaywardMainMenu" &&
            Application.loadedLevelName != "LogoScene" && !Application.loadedLevelName.ToLower().Contains("cinematic"));       
    }

    /// <summary>
    /// Reloads the current scene through the loading scene, with isResetting set until the level
    /// arrives.
    /// </summary>
    public void ResetLevel()
    {
        isResetting = true;
        Loom.ClearLoom();
        LoadAsyncLevel(Application.loadedLevelName);
    }

    public void OpenVictoryMenu()
    {
        // A culling mask of 0 makes the main camera draw no layers while the victory screen is
        // shown.
        Camera.main.cullingMask = 0;
		GameEventManager.TriggerVictoryScreenOpened();
		
        WMLevelDataManager.UnlockNextLevel();

		level.StopCoroutine("DoFinalScare");

        level.cameramgr.ShowVictoryScreen();
        
    }

    public void ShowTalkie(GameObject obj, string nameplate, Queue<string> htmlText, Talkie.Portrait portrait)
    {
            
        level.cameramgr.ShowTalkie(obj, nameplate, htmlText, portrait);
    }

    /// <summary>
    /// Same two-step load as LoadAsyncLevel, targeting the main menu. It also removes the HUD and
    /// victory screen when a level exists and clears the pause flag.
    /// </summary>
    public void OpenMenu()
    {
        Loom.ClearLoom();
		if (level != null)
		{
			level.cameramgr.DestroyGameHud();
			level.cameramgr.DestroyVictoryScreen();
		}
        b_isLoadingAScene = true;
        nextleveltoload = "WaywardMainMenu";
		m_isPaused = false;
        Application.LoadLevelAsync("LoadingScene");
	
    }

    #endregion

    #region CURRENTSETTINGSFETCH

    public string language
    {
        set
        {
            m_language = value;
        }
        get
        {
            return m_language;
        }
    }

    public float SOUND_VOLUME
    {
        get
        {
            return m_Sound_Volume;
        }
        set
        {
            m_Sound_Volume = value;
            recordProfileData(SAVESETTINGS.SFXVOLUMEKEY,value);
        }
    }

    /// <summary>
    /// Raising the volume from 0 to above 0 also starts the background music. For example, 0 to 0.5
    /// calls PlayBGMusic, but 0.3 to 0.5 only changes the volume. The MusicSourceChannel child must
    /// exist.
    /// </summary>
    public float MUSIC_VOLUME
    {
        get
        {
            return m_Music_Volume;
        }
        set
        {
            bool fromSilence = false;
            if (m_Music_Volume <= 0.0f && value > 0.0f)
            {
                fromSilence = true;
            }

            m_Music_Volume = value;
            transform.Find("MusicSourceChannel").GetComponent<AudioSource>().volume = value;

            if (fromSilence)
            {
                PlayBGMusic();
            }


            recordProfileData(SAVESETTINGS.MUSICVOLUMEKEY,value);
        }
    }

    public bool SOUND_ACTIVE
    {
        get
        {
            return (SOUND_VOLUME > 0.0f);
        }
    }

    public bool MUSIC_ACTIVE
    {
        get
        {
            return (MUSIC_VOLUME > 0.0f);
        }
    }

    /// <summary>
    /// Cached after the first search by type. A destroyed level compares equal to null, so the
    /// search runs again.
    /// </summary>
    public LevelBehaviour level
    {
        get
        {
            if (_level == null)
            {
                _level = FindObjectOfType(typeof(LevelBehaviour)) as LevelBehaviour;
            }
            return _level;
        }
    }

	public bool iCloud
	{
		get
		{
			return _iCloud;
		}
		set
		{
			toggleiCloud(value);
		}
	}

    public bool isTextBoxActive
    {      

        get
        {          
            return b_isTextboxPresent;
        }
        set
        {
            b_isTextboxPresent = value;
        }
    }

    #endregion

    #region UTILITYFUNCTIONS

    /// <summary>
    /// Greatest common divisor of two numbers, including negatives
    /// ie, 232 320 = 8, 42, 24
    /// </summary>
    /// <returns>The greatest common divisor.</returns>
    /// <param name="a">The first number.</param>
    /// <param name="b">The second number.</param>
    public static int GCD(int a, int b)
    {
        if (a == 0 || b == 0)
        {
            return Mathf.Abs(Mathf.Max(Mathf.Abs(a), Mathf.Abs(b)));
        }
        else {
            // Uses Euclid's method. GCD(1080,1920) becomes GCD(1920,1080), then GCD(1080,840),
            // GCD(840,240) and GCD(240,120); 240 % 120 is 0, so the result is 120.
            int r = a % b;
            if (r == 0)
            { // Easy case, we have a clean fraction
                return Mathf.Abs(b);
            }
            else
            { // We need to recurse to get the GCD
                return GCD(b, r);
            }
        }
    }

    /// <summary>
    /// Set once in Init and never changed later, so it does not follow resolution changes.
    /// </summary>
    public string aspectratio
    {
        get
        {
            return m_aspectratio;
        }
    }

    #endregion

}
