/*
 * Runs one level of the game: it moves through a fixed sequence of stages, handles the ghost's
 * skulls and level-ups, and ends with a victory. FixedUpdate switches on the current stage. Intro
 * text boxes lead to a camera zoom-in, then to play, then to outro text boxes, and finally to the
 * final scare. Talkie-stop and other game events move the stages along. The level keeps the
 * characters and items it finds in the scene, so it can freeze, unfreeze, spawn or remove them. A
 * shared list of objects decides whether player gestures are locked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class LevelBehaviour : MonoBehaviour {

	/// <summary>
	/// Stage order in the code: showingintrotextboxes, then intro, introzoom, playing,
	/// showingoutrotextboxes and finalscare.
	/// </summary>
	public enum WMLevelState
	{
		showingintrotextboxes,
		intro,
		introzoom,
		playing,
		finalscare,
		showingoutrotextboxes
	}

	public WMLevelState state;	

	#region C-Like Variable Declarations
	public int ghostLevel = 1;
	public int b_maxSkulls = 6;
	public int m_numberoftrophies = 7;
	protected int m_numFrames;
	protected int m_currentSkulls;
	protected int m_currentButlerSkulls;
	
	/// <summary>
	/// One counter serves both the intro and the outro text boxes. Each sequence starts at 1 and
	/// resets it to 1 when it runs out of keys.
	/// </summary>
	protected int					m_IntroAndOutroTextBoxIndex = 1;
	protected int					efficientSteps = 10;
		
	protected System.Collections.Hashtable m_LevelTextTable;
	#endregion
	
	#region Object Declarations
	[HideInInspector]
	public System.Collections.Generic.Dictionary<string, CharacterBehaviour> levelcharacters = new System.Collections.Generic.Dictionary<string, CharacterBehaviour>();
	[HideInInspector]
	public System.Collections.Generic.List<ItemBehaviour> levelitems = new System.Collections.Generic.List<ItemBehaviour>();
	[HideInInspector]
	public Sequencer sequencer;
	[HideInInspector]
	public CameraManager cameramgr;
	
	#endregion
	
	#region Protected Variables
	protected float m_originalFOV = 65.0f;
	protected Vector3 m_originalCamPos = Vector3.zero;
	protected Vector3 m_introZoomCamPos = Vector3.zero;
	protected StopWatch m_IntroZoomWatch = new StopWatch();
	
	protected bool b_hasDoneLevelIntro = false;
	/// <summary>
	/// Makes sure FixedUpdate shows only the first box of a sequence. HandleTalkieStop shows the
	/// boxes after it.
	/// </summary>
	protected bool b_hasShownFirstTextBox = false;
	public	Dictionary<string, Camera> cameras;

		
	protected bool b_hasInitializedAchievements =false;
	
	public WMAchievement[] achievements { get; private set; }

	protected bool b_HasTakenFinalActionsBeforeFinalScare = false;
	
	protected int stepstaken = 0;
	protected int m_totalScares = 0;
	
	#endregion
	
	/// <summary>
	/// Clamps to 0..6 and raises a gain or loss event only when the stored value really changes. A
	/// loss that lands on exactly 0 or 2 also lowers ghostLevel by one. For example, going from 3
	/// to 2 skulls deletes a level, but going from 5 to 4 does not.
	/// </summary>
	public int earnedSkulls
	{
		get
		{
			return m_currentSkulls;
		}
		set
		{
			int oldvalue = m_currentSkulls;
			int newvalue = Mathf.Clamp(value, 0, 6);
			m_currentSkulls = newvalue;
			if (newvalue > oldvalue)
			{
				GameEventManager.TriggerGhostGainedSkull();
			}
			else if (newvalue < oldvalue)
			{
				GameEventManager.TriggerGhostLostSkull();
				if (newvalue == 0 || newvalue == 2)
				{
					ghostLevel--;
					GameEventManager.TriggerGhostDeleveled();
				}
			}
		}
	}
	
	/// <summary>
	/// Unlike earnedSkulls, this stores the value as given, with no clamping and no events.
	/// </summary>
	public int butlerSkulls
	{
		get
		{
			return m_currentButlerSkulls;
		}
		set
		{
			m_currentButlerSkulls = value;
		}
	}
	
	#region Public Methods
    /// <summary>
    /// In normal play the level always starts in the intro text stage with gestures locked. In
    /// debug mode it keeps the stage set in the inspector and locks gestures unless that stage is
    /// playing. The text table has to load here before FixedUpdate asks for the first text box. The
    /// zoom prep must capture the camera before anything else moves it.
    /// </summary>
    public virtual void Start()
    {		
    	if (!GameManager.instance.DEBUG_MODE)
		{
			state = WMLevelState.showingintrotextboxes;
			lockGestures(gameObject);
		}
		else
		{
			if (state != WMLevelState.playing)
			{
				lockGestures(gameObject);
			}
		}
		SetTalkieIndices();
        initializeLevelDictionaries();
		initializeAchievements();
		GetAllCameras();
		PrepareVariablesForIntroZoom();
		CreateClickableItemLight();
    }
	
	/// <summary>
	/// Each subscription here has a matching removal in OnDisable, so a disabled level gets no
	/// events.
	/// </summary>
	public virtual void OnEnable()
	{
		GameEventManager.HUDScareAnimationFinishedEvent += HandleOnHUDAnimationDone;
		GameEventManager.CharScaredEvent += HandleActorScared;
		GameEventManager.ItemTappedEvent += HandleItemTapped;
		GameEventManager.SteamInterfaceConnectedEvent += HandleSteamInterfaceConnectedEvent;
		GameEventManager.CharStateChangeEvent += HandleCharStateChange;
		GameEventManager.TalkieStop += HandleTalkieStop;
	}
	
	public virtual void OnDisable()
	{
		GameEventManager.HUDScareAnimationFinishedEvent -= HandleOnHUDAnimationDone;
		GameEventManager.CharScaredEvent -= HandleActorScared;
		GameEventManager.ItemTappedEvent -= HandleItemTapped;
		GameEventManager.SteamInterfaceConnectedEvent -= HandleSteamInterfaceConnectedEvent;
		GameEventManager.CharStateChangeEvent -= HandleCharStateChange;
		GameEventManager.TalkieStop -= HandleTalkieStop;
	}
	
	/// <summary>
	/// Awake runs before Start, so the child Sequencer already exists when UnFreezeActors checks
	/// its state.
	/// </summary>
	public virtual void Awake()
	{
		cameramgr = Camera.main.transform.GetComponent<CameraManager>();
		GameObject sgo = new GameObject("Sequencer", typeof(Sequencer));
		sgo.transform.parent = this.transform;
		sequencer = sgo.GetComponent<Sequencer>();
	}
	
	/// <summary>
	/// The end test reads the field of view set on the previous call. Lerp clamps percentage at 1,
	/// so the view reaches the original value once the duration has passed, and the next call ends
	/// the zoom. For example, with an original of 65 the zoom starts at 70, which gives a ratio of
	/// about 0.93. When it gets back to 65 the ratio is 1, so the level switches to playing and
	/// unlocks gestures.
	/// </summary>
	public virtual void DoIntroZoomIn()
	{
		m_IntroZoomWatch.Update();
		float percentage = m_IntroZoomWatch.RetrieveTimeElapsed()/ GLOBALS.LEVELINTROZOOMDURATION;
		float fovRatio = (m_originalFOV / Camera.main.fieldOfView);
		if (fovRatio >= 1.0f)
		{
			Camera.main.fieldOfView = m_originalFOV;
			Camera.main.transform.position = m_originalCamPos;
			state = WMLevelState.playing;
			m_IntroZoomWatch.Stop();
			if (!GameManager.instance.m_isPaused) 
			{
				UnFreezeActors();
			}
			
			unlockGestures(gameObject);
			return;
		}
		else
	   	{
			Camera.main.fieldOfView = Mathf.Lerp (m_originalFOV + 5,m_originalFOV, percentage);
			Camera.main.transform.position = Vector3.Lerp(m_introZoomCamPos, m_originalCamPos, percentage);
		}
	}
	
	/// <summary>
	/// Saves the resting camera, then moves it forward along its own z axis and widens its view by
	/// 5. DoIntroZoomIn blends back from this zoomed-in pose.
	/// </summary>
	public virtual void PrepareVariablesForIntroZoom()
	{
		m_originalFOV = Camera.main.fieldOfView;
		m_originalCamPos = Camera.main.transform.position;
		
		Camera.main.transform.Translate(0,0,GLOBALS.LEVELINTROZOOMDISTANCE, Space.Self);
		m_introZoomCamPos = Camera.main.transform.position;
		
		Camera.main.fieldOfView = Camera.main.fieldOfView + 5;
	}
	
	public virtual void initializeLevelDictionaries()
    {
		m_LevelTextTable = TextManager.LoadLevelLanguage();
		GameEventManager.TriggerLevelLanguageLoaded();
		
        // Min caps ghostLevel at 1, and Max raises b_maxSkulls to at least 6.
        ghostLevel = System.Math.Min(ghostLevel, 1);        
        b_maxSkulls = System.Math.Max(b_maxSkulls, 6);    
        m_currentSkulls = 0;
		
		foreach(GameObject charObj in GameObject.FindGameObjectsWithTag("character"))
		{
			if(charObj.GetComponent<CharacterBehaviour>() != null)
			{
				// The key is the GameObject name, so two tagged characters with the same name make
				// Add throw.
				levelcharacters.Add(charObj.name,charObj.GetComponent<CharacterBehaviour>());
			}
		}
		
		if (levelcharacters.Count > 0)
		{
			// Passes one tagged character through the final-scare counter, in case it is already
			// in that state.
			HandleCharStateChange(GameObject.FindGameObjectWithTag("character").GetComponent<CharacterBehaviour>());
		}

		
		ItemBehaviour[] allItems = (ItemBehaviour[]) GameObject.FindObjectsOfType(typeof(ItemBehaviour));
		
		foreach(ItemBehaviour item in allItems)
		{
			levelitems.Add(item);
		}
    }

	/// <summary>
	/// The light is placed at the main camera's position. Start calls this after the intro-zoom
	/// prep has moved the camera, so it uses that moved position. Its culling mask 1 &lt;&lt; 8
	/// means it lights only objects on layer 8.
	/// </summary>
	public virtual void CreateClickableItemLight()
	{
		Vector3 pos = Vector3.zero;
		pos = Camera.main.transform.position;
		
		GameObject go = new GameObject("ClickableItemEffectLight");
		Light light = go.AddComponent<Light>();
		light.type = LightType.Spot;
		int lightlayer = 1 << 8;
		light.intensity = 1.0f;
		light.range = 50.0f;
		light.cullingMask = lightlayer;
	
		go.transform.position = pos;
		go.transform.localEulerAngles = new Vector3(50f, -30f, 0f);
	}
	
	#region Achievements
	/// <summary>
	/// Achievements are refreshed only after Start has built them, so an early connection does
	/// nothing.
	/// </summary>
	void HandleSteamInterfaceConnectedEvent ()
	{
		if (b_hasInitializedAchievements)
		{
			UpdateAchievementValues();
		}
	}
	
	/// <summary>
	/// Builds three achievements, each filled from level-file entries 1 to 3.
	/// </summary>
	void initializeAchievements()
	{
		achievements = new WMAchievement[3];
		for (int i = 0; i < achievements.Length; i++)
		{
			WMAchievement achievement = new WMAchievement(string.Empty,string.Empty,0,0,false);
			achievement.SetValuesFromLevelFile(i+1);
			achievements[i] = achievement;
		}
		b_hasInitializedAchievements = true;
	}
	
	/// <summary>
	/// Clears each achievement in AchievementManager, then rebuilds the list and rereads it.
	/// </summary>
	public void ResetLevelAchievements()
	{
		for (int i = 0; i < achievements.Length; i++)
		{
			if (achievements[i] != null)
			{
				AchievementManager.ClearAchievement(achievements[i].ID);
			}
		}
		
		UpdateAchievementValues();
	}
    public void GetLevelAchievementData()
    {
        for (int i = 0; i < achievements.Length; i++)
        {
            if (achievements[i] != null)
            {
                Debug.Log(AchievementManager.SerializeAchievementToString(achievements[i]));
            }
        }
    }
	/// <summary>
	/// Rebuilds the achievement array first, then copies each earned flag from AchievementManager.
	/// It stores one profile flag for the scene that is true only if all three are earned.
	/// </summary>
	public void UpdateAchievementValues()
	{
		initializeAchievements();
		bool allAchievementsEarned = true;
		for (int i = 0; i < achievements.Length; i++)
		{
			if (AchievementManager.GetAchievement(achievements[i].ID).earned == true)
			{
				achievements[i].earned = true;
			}
			else
			{
				achievements[i].earned = false;
				allAchievementsEarned = false;
			}
		}
		
		GameManager.instance.recordProfileData(SAVESETTINGS.LEVELACHIEVEMENTSEARNED + Application.loadedLevelName, allAchievementsEarned );
	}
	#endregion
	
	/// <summary>
	/// Only direct children of an object named "Cameras" are collected, keyed by child name. If
	/// there is no such object, the dictionary stays empty.
	/// </summary>
	void GetAllCameras()
	{
		cameras = new Dictionary<string, Camera>();
		
		GameObject camparent = GameObject.Find("Cameras");
		if (camparent != null)
		{
			foreach(Transform camTransform in camparent.transform)
			{
				cameras.Add(camTransform.name, camTransform.GetComponent<Camera>());
			}
		}
	}
	
	/// <summary>
	/// Talkies that already have a non-zero index keep it. Any talkie left at 0 gets its position
	/// in the found array plus one.
	/// </summary>
	void SetTalkieIndices()
	{
		GameObject[] talkies = GameObject.FindGameObjectsWithTag("talkie");
		for (int i = 0; i < talkies.Length; i++)
		{
			TalkieBehaviour talkie = talkies[i].GetComponent<TalkieBehaviour>();
			if (talkie.index == 0)
			{
				talkie.index = (i + 1);
			}
		}
	}
	
	
	/// <summary>
	/// Loads the prefab from Resources/Prefabs/Items. When no name is passed, the object is named
	/// after its tag. The new item is registered so freezing and the final swirl reach it.
	/// </summary>
	public virtual GameObject SpawnItem(string newItem, Vector3 itemposition, string name = null)
	{
		GameObject itemObj = Instantiate(Resources.Load("Prefabs/Items/"+newItem), itemposition, Quaternion.identity) as GameObject;
		itemObj.name = name == null ? itemObj.tag : name;
		levelitems.Add(itemObj.GetComponent<ItemBehaviour>());
		return itemObj;
	}
	
	public virtual void DestroyItem(ItemBehaviour item)
	{
		levelitems.Remove(item);
		Destroy(item.gameObject);
	}
	
	/// <summary>
	/// The prefab name becomes the dictionary key, so spawning the same character twice makes Add
	/// throw.
	/// </summary>
	public virtual void SpawnCharacter(string newCharacter, Vector3 charPosition)
	{
		GameObject charObj  = Instantiate(Resources.Load("Prefabs/Actors/" + newCharacter), charPosition, Quaternion.identity) as GameObject;
		charObj.name = newCharacter;
		levelcharacters.Add(newCharacter, charObj.GetComponent<CharacterBehaviour>());
		
	}
	
	public virtual void DespawnCharacter(string CharacterToDelete)
	{
		if (levelcharacters.ContainsKey(CharacterToDelete))
		{	
			CharacterBehaviour character = levelcharacters[CharacterToDelete];
			levelcharacters.Remove(CharacterToDelete);
			Destroy(character.gameObject);
		}
		
	}
	
	public void FreezeActors()
	{
		FreezeActors(new GameObject[0]);
	}
	
	/// <summary>
	/// Every registered character and item is either frozen or, if it is in excludedObjects,
	/// explicitly unfrozen. Each character is expected to carry a Seeker, whose flag follows the
	/// character's.
	/// </summary>
	public void FreezeActors(GameObject[] excludedObjects)
	{
		foreach(KeyValuePair<string, CharacterBehaviour> character in levelcharacters)
		{
			if (character.Value != null && System.Array.Exists(excludedObjects, element => element == character.Value.gameObject) == false)
			{
				character.Value.FROZEN = true; 
				character.Value.GetComponent<Seeker>().FROZEN = true;
			}
			else if (character.Value != null)
			{
				character.Value.FROZEN = false; 
				character.Value.GetComponent<Seeker>().FROZEN = false;
			}
		}
		
		foreach(ItemBehaviour item in levelitems)
		{
			if (item != null)
			{
				if (System.Array.Exists(excludedObjects, element => element == item.gameObject) == false)
				{
					item.FROZEN = true; 
				}
				else
				{
					item.FROZEN = false;
				}
			}
		}
	}
	
	/// <summary>
	/// While the sequencer is not idle, unfreezing is left to it and this returns early, so a
	/// running sequence keeps control of who moves.
	/// </summary>
	public void UnFreezeActors()
	{
		if (sequencer.State != Sequencer.SequencerState.idle)
		{
			sequencer.UnfreezeRelevantActors();
			return;
		}
		
		foreach(KeyValuePair<string, CharacterBehaviour> character in levelcharacters)
		{
			if (character.Value != null)
			{
				character.Value.FROZEN = false; 
				character.Value.GetComponent<Seeker>().FROZEN = false;
			}
		}
		foreach(ItemBehaviour item in levelitems)
		{
			if (item != null)
			{
				item.FROZEN = false; 
			}
		}
	}
	
	public virtual void SetCharacterAnimationSpeed(float speed)
	{
		foreach(KeyValuePair<string, CharacterBehaviour> character in levelcharacters)
		{
			if (character.Value != null)
			{
				character.Value.animationSpeed = speed; 
			}
		}
	}
	
	/// <summary>
	/// Counts a step only for items whose Level is at or below the ghost's current level.
	/// </summary>
	public virtual void HandleItemTapped(ItemBehaviour item)
	{
		if (item.Level <= ghostLevel)
		{
			stepstaken++;
		}
		
	}
	
	/// <summary>
	/// Each distinct object can hold one lock. A repeated lock from the same object returns without
	/// adding it again or raising the event.
	/// </summary>
	public virtual void lockGestures(GameObject pausingobject, bool showGhostlyParticles = true)
	{
		for (int i = 0; i < pausingObjects.Count; i++)
		{
			if (pausingObjects[i] == pausingobject)
			{
				return;
			}
		}
		
		pausingObjects.Add(pausingobject);
		GameEventManager.TriggerGesturesLocked();
	}
	
	/// <summary>
	/// Destroyed objects compare equal to null in Unity and are purged. RemoveAt(i--) steps back so
	/// the next entry is not skipped. The unlock event fires whenever the list ends up empty.
	/// </summary>
	public virtual void unlockGestures(GameObject pausingobject)
	{
		pausingObjects.Remove(pausingobject);
		for (int i = 0; i < pausingObjects.Count; i++)
		{
			if (pausingObjects[i] == null)
			{
				pausingObjects.RemoveAt(i--);
			}
		}
		
		if (pausingObjects.Count <= 0)
		{
			GameEventManager.TriggerGesturesUnlocked();
		}
	}
	
	/// <summary>
	/// Purges destroyed lockers the same way unlockGestures does, then reports paused while any
	/// locker is left.
	/// </summary>
	public bool isPaused()
	{
		for (int i = 0; i < pausingObjects.Count; i++)
		{
			if (pausingObjects[i] == null)
			{
				pausingObjects.RemoveAt(i--);
			}
		}
		return pausingObjects.Count >=1;
	}
	
	/// <summary>
	/// LevelGhost schedules this by name with Invoke, so renaming it breaks the level-up end.
	/// </summary>
	public virtual void OnGhostLevelEventEnd()
	{
		unlockGestures(gameObject);
		if (!GameManager.instance.m_isPaused) 
		{
			UnFreezeActors();
		}
	}
	
	public virtual void HandleActorScared(GameObject actor, HUDBehaviour.HUDSkullType skulltype)
	{
		m_totalScares++;
	}

	public virtual void HandleOnHUDAnimationDone()
	{
		CheckIfGhostHasLeveled();
	}
	
	/// <summary>
	/// Objects currently holding the gesture lock. The level is paused while this is non-empty.
	/// </summary>
	private List<GameObject> pausingObjects = new List<GameObject>();
	
	/// <summary>
	/// The counter goes up once per matching event, not once per distinct character. The victory
	/// menu opens once the count reaches the number of registered characters.
	/// </summary>
	public virtual void HandleCharStateChange(CharacterBehaviour machinechanging)
	{
		if (machinechanging == null)
		{
			return;
		}
		
		if (machinechanging.GetState() == "FinalScaredState" && levelcharacters.ContainsKey(machinechanging.name))
		{
			m_numberofCharactersInFinalScaredState++;
			if (m_numberofCharactersInFinalScaredState >= levelcharacters.Count)
			{
				GameManager.instance.OpenVictoryMenu();
			}
		}
	}
	
	
	int m_numberofCharactersInFinalScaredState = 0;

	
	/// <summary>
	/// Thresholds depend on the current level: at level 1, one skull raises it to 2; at level 2,
	/// three skulls raise it to 3. Any other level needs six skulls for victory. For example, a
	/// level-2 ghost with 3 skulls goes to level 3, and later 6 skulls set victory.
	/// </summary>
	public virtual void CheckIfGhostHasLeveled()
	{
		switch(ghostLevel)
		{
			case 1:
				if (m_currentSkulls >= 1)
				{
					LevelGhost(2);
				}
				break;
			case 2:
				if (m_currentSkulls >= 3)
				{
					LevelGhost(3);
				}
				break;
			default:
				if (m_currentSkulls >= 6)
				{
					setLevelVictory();
				}
				break;
		}
	}
	
	/// <summary>
	/// Spawns six effects (i from 0 to 5) at random grid cells. Integer Random.Range excludes its
	/// upper bound, so cells run from 1 to width-1 and 1 to height-1.
	/// </summary>
	private void CreateLevelUpParticles()
	{
		int width = BuildGraph.instance.width ;
		int height = BuildGraph.instance.height;
		int randomX;
		int randomZ = 0;
		Vector3 position = Vector3.zero;
		for (int i = 0; i <= 5; i++)
		{
			randomX = Random.Range (1, width);
			randomZ = Random.Range (1, height);
			position = BuildGraph.instance.GetWorldPosition (randomX,randomZ);
			Instantiate (Resources.Load ("Prefabs/Particles/GhostParticles/sacredGround"),position,Quaternion.identity);
		}
	}
	
	/// <summary>
	/// Same placement as the level-up particles, but four effects (i from 0 to 3).
	/// </summary>
	private void CreateFinalScareParticles()
	{
		int width = BuildGraph.instance.width ;
		int height = BuildGraph.instance.height;
		int randomX;
		int randomZ = 0;
		Vector3 position = Vector3.zero;
		for (int i = 0; i <= 3; i++)
		{
			randomX = Random.Range (1, width);
			randomZ = Random.Range (1, height);
			position = BuildGraph.instance.GetWorldPosition (randomX,randomZ);
			Instantiate (Resources.Load ("Prefabs/Particles/FinalScareFXHelix"),position,Quaternion.identity);
		}
	}
	
	
	
	
	/// <summary>
	/// The Butler is skipped. The Girl laughs and dashes with argument 1, and the others are scared
	/// and dash with 3. All then queue a forced move to a point two units behind the exit's forward
	/// direction, then FinalScaredState, and get canChangeState set to false.
	/// </summary>
	public virtual void MakeCharactersFleeRoom()
	{		
		CharacterExitBehaviour exit = GetRoomExit();
		foreach (KeyValuePair<string, CharacterBehaviour> character in levelcharacters)
		{
			if (character.Key == "Butler")
			{
				continue;
			}
			else if (character.Key == "Girl")
			{
				character.Value.DisplayFloatingText("FT_FINAL_SCARE");
				character.Value._machine.changeState<TimedAnimateState>("Laugh", "_Laugh");
				character.Value._machine.AddToQueue<DashState>(exit.transform.position, 1f);
				character.Value._machine.AddToQueue<ForceMoveState>(exit.transform.position - (exit.transform.forward * 2.0f));
				character.Value._machine.AddToQueue<FinalScaredState>(exit);
				character.Value._machine.canChangeState = false;
			}
			else
			{
				character.Value.DisplayFloatingText("FT_FINAL_SCARE");
				character.Value._machine.changeState<ScaredState>("Scared", false, 1f);
				character.Value._machine.AddToQueue<DashState>(exit.transform.position, 3f);
				character.Value._machine.AddToQueue<ForceMoveState>(exit.transform.position - (exit.transform.forward * 2.0f));
				character.Value._machine.AddToQueue<FinalScaredState>(exit);
				character.Value._machine.canChangeState = false;
			}
			
			
		}
	}
	
	/// <summary>
	/// Like MakeCharactersFleeRoom but for one named character. It first starts a sequencer
	/// sequence on that character's object, and it queues FinalScaredState without the exit. An
	/// unknown name does nothing past GetRoomExit.
	/// </summary>
	public virtual void MakeCharacterFleeRoom(string character)
	{
		CharacterExitBehaviour exit = GetRoomExit();
		
		if (character == "Girl" && levelcharacters.ContainsKey(character))
		{
			CharacterBehaviour Colbert = levelcharacters[character];
			GameObject[] cameraobjs = new GameObject[]{Colbert.gameObject};
			sequencer.StartSequence(character, "FinalScaredState", cameraobjs);
			Colbert.DisplayFloatingText("FT_FINAL_SCARE");
			Colbert._machine.changeState<TimedAnimateState>("Laugh", "_Laugh");
			Colbert._machine.AddToQueue<DashState>(exit.transform.position, 1f);
			Colbert._machine.AddToQueue<ForceMoveState>(exit.transform.position - (exit.transform.forward * 2.0f));
			Colbert._machine.AddToQueue<FinalScaredState>();
			Colbert._machine.canChangeState = false;
		}
		else if (levelcharacters.ContainsKey(character))
		{
			CharacterBehaviour otheractor = levelcharacters[character];
			GameObject[] cameraobjs = new GameObject[]{otheractor.gameObject};
			sequencer.StartSequence(character, "FinalScaredState", cameraobjs);
			otheractor.DisplayFloatingText("FT_FINAL_SCARE");
			otheractor._machine.changeState<ScaredState>("Scared", false, 1f);
			otheractor._machine.AddToQueue<DashState>(exit.transform.position, 3f);
			otheractor._machine.AddToQueue<ForceMoveState>(exit.transform.position - (exit.transform.forward * 2.0f));
			otheractor._machine.AddToQueue<FinalScaredState>();
			otheractor._machine.canChangeState = false;
		}
	}
	
	/// <summary>
	/// Same as the one-argument overload, but it uses the given exit object, and characters other
	/// than the Girl dash with argument 2.
	/// </summary>
	public virtual void MakeCharacterFleeRoom(string character, GameObject exit)
	{		
		if (character == "Girl" && levelcharacters.ContainsKey(character))
		{
			CharacterBehaviour Colbert = levelcharacters[character];
			GameObject[] cameraobjs = new GameObject[]{Colbert.gameObject};
			sequencer.StartSequence(character, "FinalScaredState", cameraobjs);
			Colbert.DisplayFloatingText("FT_FINAL_SCARE");
			Colbert._machine.changeState<TimedAnimateState>("Laugh", "_Laugh");
			Colbert._machine.AddToQueue<DashState>(exit.transform.position, 1f);
			Colbert._machine.AddToQueue<ForceMoveState>(exit.transform.position - (exit.transform.forward * 2.0f));
			Colbert._machine.AddToQueue<FinalScaredState>();
			Colbert._machine.canChangeState = false;
		}
		else if (levelcharacters.ContainsKey(character))
		{
			CharacterBehaviour otheractor = levelcharacters[character];
			GameObject[] cameraobjs = new GameObject[]{otheractor.gameObject};
			sequencer.StartSequence(character, "FinalScaredState", cameraobjs);
			otheractor.DisplayFloatingText("FT_FINAL_SCARE");
			otheractor._machine.changeState<ScaredState>("Scared", false, 1f);
			otheractor._machine.AddToQueue<DashState>(exit.transform.position, 2f);
			otheractor._machine.AddToQueue<ForceMoveState>(exit.transform.position - (exit.transform.forward * 2.0f));
			otheractor._machine.AddToQueue<FinalScaredState>();
			otheractor._machine.canChangeState = false;
		}
	}
	#endregion
	
	#region Internal/Private Functions
	/// <summary>
	/// A missing table or key gives an empty string instead of throwing.
	/// </summary>
	public virtual string GetLevelText(string key)
	{
		if (m_LevelTextTable != null && m_LevelTextTable.ContainsKey(key) == true)
		{
			return m_LevelTextTable[key].ToString();
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Splits on "//" and drops empty pieces, so "Hi//There" gives two messages and a missing key
	/// gives an empty queue.
	/// </summary>
	public virtual Queue<string> GetLevelTextQueue(string key)
	{
		string dialogue = GetLevelText(key);
		string[] lines = dialogue.Split(new string[]{"//"}, System.StringSplitOptions.RemoveEmptyEntries);
		Queue<string> messages= new Queue<string>();
		foreach(string message in lines)
		{
			messages.Enqueue(message);
		}
		return messages;
	}	

	/// <summary>
	/// Each finished talkie advances whichever text-box sequence is active. In other stages it is
	/// ignored.
	/// </summary>
	protected virtual void HandleTalkieStop()
	{
		if (state == WMLevelState.showingintrotextboxes)
		{
			DisplayNextIntroTextBox();
		}
		else if (state == WMLevelState.showingoutrotextboxes)
		{
			DisplayNextOutroTextBox();
		}
	}

	
	/// <summary>
	/// The key is the prefix plus index plus "_", for example prefix + "2_" for the second box. The
	/// Hashtable indexer gives null for a missing key, which ends the sequence and passes the stage
	/// to intro.
	/// </summary>
	public virtual void DisplayNextIntroTextBox()
	{
		string key = GLOBALS.LEVELINTROBOXPREFIX + m_IntroAndOutroTextBoxIndex + "_" ;
		if (m_LevelTextTable[key] != null)
		{
			
			GameManager.instance.ShowTalkie(gameObject, "Wayward Manor", GetLevelTextQueue(key), Talkie.Portrait.HOUSE);
			m_IntroAndOutroTextBoxIndex += 1;
		}
		else
		{
			m_IntroAndOutroTextBoxIndex = 1;
			state = WMLevelState.intro;
			b_hasShownFirstTextBox = false;
		}
	}
	
	/// <summary>
	/// When no more outro keys exist, the level enters the final scare, stops the idle music and
	/// starts DoFinalScare.
	/// </summary>
	public virtual void DisplayNextOutroTextBox()
	{
		string key = GLOBALS.LEVELOUTROBOXPREFIX + m_IntroAndOutroTextBoxIndex + "_" ;
		if (m_LevelTextTable[key] != null)
		{
			GameManager.instance.ShowTalkie(gameObject, "Wayward Manor", GetLevelTextQueue(key), Talkie.Portrait.HOUSE);
			m_IntroAndOutroTextBoxIndex += 1;
		}
		else
		{
			m_IntroAndOutroTextBoxIndex = 1;
			state = WMLevelState.finalscare;
			StopIdleMusic();
			StartCoroutine(DoFinalScare());
			b_hasShownFirstTextBox = false;
		}
	}
	
	/// <summary>
	/// Starts the zoom at once. The zero-second wait only lets this run as a coroutine.
	/// </summary>
	public virtual IEnumerator DoLevelIntro()
	{
		StartIntroZoom();
		yield return new WaitForSeconds(0.00f);
	}
	
	/// <summary>
	/// The clip suffix is 1 to 5, since integer Random.Range excludes 6. After the stage switch,
	/// FixedUpdate calls DoIntroZoomIn every step until the zoom ends.
	/// </summary>
	public virtual void StartIntroZoom()
	{
		FreezeActors();	
		GameManager.instance.PlayClip(GLOBALS.HARPSICORDINTROPREFIX + Random.Range (1,6),false);
		m_IntroZoomWatch.Start(true);
		lockGestures(gameObject, false);
		state = WMLevelState.introzoom;
		
	}

	/// <summary>
	/// Shakes the camera and starts the swirl on every registered item that still exists.
	/// </summary>
	public virtual void DoFinalItemSwirl(float height = 1.5f)
	{
		cameramgr.Shake();
		foreach(ItemBehaviour item in levelitems)
		{
			if (item != null)
			{
				item.StartFinalScareSwirl(height);
			}			
		}
	}
	
	/// <summary>
	/// Only raises the level, so a repeated or lower request does nothing. Actors and gestures stay
	/// locked for two seconds until OnGhostLevelEventEnd releases them.
	/// </summary>
	public virtual void LevelGhost(int level)
	{
		if (ghostLevel < level)
		{
			ghostLevel = level;
			CreateLevelUpParticles();
			lockGestures(gameObject, true);
			FreezeActors();
			GameEventManager.TriggerGhostleveled();
			Invoke("OnGhostLevelEventEnd", 2.0f);
		}		
	}
	
	// call this when the ghost is at max level and the counter is at max
	public virtual void setLevelVictory()
	{
		GameManager.instance.GameState = GameManager.WMState.Victory;
	}

	public virtual void ShowOutroTextBoxes()
	{
		lockGestures(gameObject);
		b_hasShownFirstTextBox = false;
		state = WMLevelState.showingoutrotextboxes;
	}
	
	
	/// <summary>
	/// Items swirl for four seconds before the characters flee. The IsInvoking check keeps a second
	/// final scare from queuing a second victory menu.
	/// </summary>
	public virtual IEnumerator DoFinalScare()
	{
		state = WMLevelState.finalscare;
		lockGestures(gameObject, true);
		DoFinalItemSwirl();
		yield return new WaitForSeconds(4.0f);
		MakeCharactersFleeRoom();
		if (!GameManager.instance.IsInvoking("OpenVictoryMenu"))
		{
			GameManager.instance.Invoke("OpenVictoryMenu", 4.0f);
		}
	}
	
	/// <summary>
	/// Goals outside 1..6 are clamped, so goal 9 is stored as goal 6. The key format must match
	/// isGoalAcquired.
	/// </summary>
	public void MarklevelGoalCompleted(int goalnumber)
	{
		goalnumber = Mathf.Clamp(goalnumber, 1,6);
		string currentleveltomark = Application.loadedLevelName;
		GameManager.instance.recordProfileData("_LEVEL" + currentleveltomark  + "GOAL" + goalnumber + "_",true);
	}
	
	public bool isGoalAcquired(int goalnumber)
	{
		goalnumber = Mathf.Clamp(goalnumber, 1,6);
		string currentlevel = Application.loadedLevelName;	
		return GameManager.instance.getProfileDataBool("_LEVEL" + currentlevel + "GOAL" + goalnumber + "_");
	}
	
	/// <summary>
	/// If the scene has no tagged exit, one is created from the prefab at the world origin.
	/// </summary>
	public CharacterExitBehaviour GetRoomExit()
	{
		GameObject exit = GameObject.FindGameObjectWithTag("characterexit");
		
		if (exit == null)
		{
			Debug.LogWarning("This scene is missing a character exit, creating one");
			exit = Instantiate (Resources.Load("Prefabs/Items/CharacterExit"), Vector3.zero, Quaternion.identity) as GameObject;
		}
		return exit.GetComponent<CharacterExitBehaviour>();
	}
	
	/// <summary>
	/// Waits until every character except the Butler is in its idle loop. If the idle channel
	/// reports a clip name longer than one character, it keeps that music. Otherwise it plays this
	/// character's track unless the last part of the track path already matches the reported clip.
	/// </summary>
	public virtual void StartIdleMusic(CharacterBehaviour character)
	{
		if (GameManager.instance.IsInALevelScene() == false || state == WMLevelState.finalscare)
		{
			return;
		}
		bool everybodyIsInitialized = true;
		foreach(KeyValuePair<string, CharacterBehaviour> actor in levelcharacters)
		{
			if (actor.Value.inIdleLoop == false && actor.Key != "Butler")
			{
				everybodyIsInitialized = false;
			}
		}
		
		if (everybodyIsInitialized)
		{
			string idle = character.GetIdleMusicTrack();
			string[] idlePath = idle.Split(new char[]{'/'});
			string playingClip = GameManager.instance.GetSoundChannelClip("CharacterIdleMusicChannel");
			if (playingClip.Length > 1)//If any idle music is playing, keep on playing it
			{
				return;
			}
			if (idlePath[idlePath.Length-1] != playingClip)
			{
				GameManager.instance.PlayCharacterIdleMusic(idle, true);
			}
		}
	}
	
	
	public virtual void StopIdleMusic()
	{
		GameManager.instance.StopCharacterIdleMusic();
	}
	#endregion
	
	#region FixedUpdate
	/// <summary>
	/// The first two fixed steps only count frames, so the stage machine starts on the third step.
	/// Each one-shot stage action is guarded by a flag.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if (m_numFrames < 2)
		{
			m_numFrames += 1;
			return;
		}
		else
		{
			m_numFrames += 1;
		}
		switch(state)
		{
			case WMLevelState.showingintrotextboxes:
				
				if (b_hasShownFirstTextBox == false)
				{
					b_hasShownFirstTextBox = true;
					DisplayNextIntroTextBox();
				}
				
				break;
				
			case WMLevelState.intro:
				if (b_hasDoneLevelIntro == false)
				{
					b_hasDoneLevelIntro = true;
					StartCoroutine(DoLevelIntro());
				}
				break;
			case WMLevelState.introzoom:
				DoIntroZoomIn();
				break;
				
			case WMLevelState.playing:
				break;
			case WMLevelState.showingoutrotextboxes:
				if (b_hasShownFirstTextBox == false)
				{
					b_hasShownFirstTextBox = true;
					DisplayNextOutroTextBox();
				}
				break;
			case WMLevelState.finalscare:
				break;
			default:
				break;
		}
		
	}
	#endregion
}
