/*
 * Drives an on-screen meter of up to six skulls, plus a mirrored second meter on the right in one
 * level group, from game events. Init builds the skull slots from the level's maximum and a HUD
 * prefab. Floating-skull events launch particles between world objects and the meters, and when a
 * particle arrives the matching meter gains a skull and may start a singing animation. Reaching
 * six ghost skulls switches the meter state, so FixedUpdate merges the skulls into one, grows it
 * and moves it to the screen centre, where OnGUI shows it as a button. OnGUI also draws the pause
 * button and floating text labels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class HUDBehaviour : MonoBehaviour
{
	/// <summary>
	/// Shared by both meters. In the shown code the ghost meter goes from inert to singing and
	/// back, or from inert through mergingskulls and movingskullbutton to centerskullbutton once
	/// six skulls are earned. butlermeterstate only takes inert and singing.
	/// </summary>
	public enum WMSkullHUDState{
		inert,
		singing, //we only use that when singing
		mergingskulls,
		movingskullbutton,
		centerskullbutton,
	}
	public WMSkullHUDState butlermeterstate = WMSkullHUDState.inert;
	public WMSkullHUDState ghostmeterstate = WMSkullHUDState.inert;
	/// <summary>
	/// Scales how many pixels GrowSkull adds to the surviving skull each fixed step.
	/// </summary>
	public float growAnimationSize = 0.2f;

	public Texture m_HUDlinesTexture;
	public Texture skullsTexture;
	public Texture unearnedSkullTexture;
	public Texture unearnedMarkedSkullTexture;

	/// <summary>
	/// Default only; Init overwrites both sizes from the screen height.
	/// </summary>
	public int m_skullTextureWidth = 50;
	public int m_skullTextureHeight = 100;

	public int m_menuButtonTextureSize = 50;

	/// <summary>
	/// Top offset of the pause button drawn in OnGUI.
	/// </summary>
	public int m_menubuttonVmarginFromScreen;

	public int m_HmarginFromScreen = 20;
	/// <summary>
	/// Used as the y of both meter anchors; slots are centred vertically on it, and MoveSkull uses
	/// twice this value as the final y.
	/// </summary>
	public int m_VmarginFromScreen;

	public int m_totalwidthofSkullBar;

	/// <summary>
	/// Number of earned ghost skulls, kept between 0 and 6; it is also the index of the next empty
	/// slot.
	/// </summary>
	private int m_skullsHighlighted;

	private MousePointerBehaviour m_pointer;

	private Vector2 skullsAnchorPoint = new Vector2(0, 20);
	/// <summary>
	/// UV size of one cell in skullsTexture: six columns and rows a third high. Ghost slots sample
	/// the row at v 0.5 and butler slots the row at v 0.
	/// </summary>
	private readonly Vector2 skullSize = new Vector2(0.16666f, 1f/3f);

	/// <summary>
	/// Slots in left-to-right order. MergeSkulls removes entries, so during the final animation the
	/// count drops to one.
	/// </summary>
	private List<Skull> skulls = new List<Skull>();
	/// <summary>
	/// Timer and start point for the interpolation in MoveSkull.
	/// </summary>
	private StopWatch m_movingskullwatch = new StopWatch();
	private Vector2 m_movingskullorigin = Vector2.zero;

	private FloatingTextManager floatingTextManager;
	private Camera mainCamera;
	private LevelBehaviour level;

	/// <summary>
	/// Cleared during talkies and after the final skull is clicked; gates both clickable buttons in
	/// OnGUI.
	/// </summary>
	private bool isEnabled = true;

	/// <summary>
	/// Latches after the first click so the final skull button acts once.
	/// </summary>
	private bool hasClickedSkullButton;

	private GameObject SmokePlane;

	/// <summary>
	/// Every subscription here has a matching removal in OnDisable; keep the two lists in step so a
	/// disabled HUD is not still called.
	/// </summary>
	public void OnEnable() {
		GameEventManager.FloatingSkullAppeared += HandleFloatingSkullAppeared;
		GameEventManager.InputDown += HandleInputDown;
		GameEventManager.GesturesLocked += HandleGesturesLocked;
		GameEventManager.GesturesUnlocked += HandleGesturesUnlocked;

		GameEventManager.GhostSkullParticleFinished += HandleGhostSkullParticleFinished;

		GameEventManager.TalkieStart += HandleTalkieStart;
		GameEventManager.TalkieStop += HandleTalkieStop;

		GameEventManager.HUDSkullFinishedSingingEvent += HandleHUDSkullFinishedSingingEvent;

		GameEventManager.GamePauseEvent += HandleGamePauseEvent;
		GameEventManager.GameUnPauseEvent += HandleGameUnPauseEvent;

		GameEventManager.GameCutsceneOpened += HandleGameCutsceneOpened;
		GameEventManager.VictoryScreenOpenedEvent += HandleVictoryScreenOpenedEvent;
		GameEventManager.MainMenuOpenedEvent += HandleMainMenuOpenedEvent;
		GameEventManager.GameSceneOpened += HandleGameSceneOpened;
	}
	
	public void OnDisable() {
		GameEventManager.FloatingSkullAppeared -= HandleFloatingSkullAppeared;
		GameEventManager.InputDown -= HandleInputDown;
		GameEventManager.GesturesLocked -= HandleGesturesLocked;
		GameEventManager.GesturesUnlocked -= HandleGesturesUnlocked;
		
		GameEventManager.GhostSkullParticleFinished -= HandleGhostSkullParticleFinished;
		
		GameEventManager.TalkieStart -= HandleTalkieStart;
		GameEventManager.TalkieStop -= HandleTalkieStop;
		
		GameEventManager.HUDSkullFinishedSingingEvent -= HandleHUDSkullFinishedSingingEvent;

		GameEventManager.GamePauseEvent -= HandleGamePauseEvent;
		GameEventManager.GameUnPauseEvent -= HandleGameUnPauseEvent;

		GameEventManager.GameCutsceneOpened -= HandleGameCutsceneOpened;
		GameEventManager.VictoryScreenOpenedEvent -= HandleVictoryScreenOpenedEvent;
		GameEventManager.MainMenuOpenedEvent -= HandleMainMenuOpenedEvent;
		GameEventManager.GameSceneOpened -= HandleGameSceneOpened;
	}
	
	/// <summary>
	/// Must run before the meters are used. For a 720-pixel-high screen it gives 45x90 skull slots
	/// and a 90-pixel menu button.
	/// </summary>
	public void Init() {
		m_skullsHighlighted = 0;
		hasClickedSkullButton = false;

		m_skullTextureWidth = Screen.height / 16;
		m_skullTextureHeight = Screen.height / 8;
		m_menuButtonTextureSize = Screen.height / 8;

		ghostmeterstate = WMSkullHUDState.inert;
		isEnabled = true;
		mainCamera = GameObject.FindGameObjectWithTag ("MainCamera").camera;
		GameObject levelManager = GameObject.Find("LevelManager");
		if(levelManager != null)
			level = levelManager.GetComponent<LevelBehaviour>();
		
		floatingTextManager = GetComponent<FloatingTextManager>();
		unearnedSkullTexture = Resources.Load ("Textures/SkullSingle") as Texture;
		unearnedMarkedSkullTexture = Resources.Load ("Textures/SkullSingleArrow") as Texture;
		// An existing pointer is reused; otherwise the prefab is spawned and renamed so later
		// lookups by name find it.
		GameObject pointer = GameObject.Find ("MousePointer");
		if (pointer == null) {
			pointer = Instantiate (Resources.Load ("Prefabs/Particles/GhostParticles/MousePointer")) as GameObject;
			m_pointer = pointer.GetComponent<MousePointerBehaviour> ();
			pointer.name = "MousePointer";
		} else {
			m_pointer = pointer.GetComponent<MousePointerBehaviour>();
		}

		// Slot width times the level's maximum, e.g. 45 * 6 = 270 pixels.
		m_totalwidthofSkullBar = m_skullTextureWidth * level.b_maxSkulls;

		// The butler meter only appears when currentLevel[0] is 5. It starts with currentLevel[1]
		// - 1 skulls already earned, at least 0, so level [5,3] shows two. Only level [5,7] lets
		// skulls be lost.
		if (GameManager.instance.currentLevel[0] == 5) {
			b_hasButlerUI = true;
			butlerskullanchorpoint = new Vector2(Screen.width - m_HmarginFromScreen - m_menuButtonTextureSize, m_VmarginFromScreen);
			m_butlerskullsHighlighted = Mathf.Max(GameManager.instance.currentLevel[1] - 1, 0);
			if (GameManager.instance.currentLevel[1] == 7) {
				b_PlayerCanLoseSkulls = true;
			}
		} else {
			b_hasButlerUI = false;
		}

		// The HUD camera prefab must contain children named skull1..skullN and
		// butlerskull1..butlerskullN, because each slot finds its 3D object by that name.
		GameObject hud = Instantiate(Resources.Load("Prefabs/Interface/HUD Camera")) as GameObject;
		hud.name = "HUD";
		skulls = new List<Skull>();
		butlerskulls = new List<Skull>();
		skullsAnchorPoint = new Vector2(m_HmarginFromScreen, m_VmarginFromScreen);
		for (int i = 0; i < level.b_maxSkulls; i++) {
			// Ghost slot i sits at anchor.x + i * width, e.g. i = 2 with width 45 and margin 20
			// gives x = 110. Its texture cell is column i of the upper row.
			skulls.Add (new Skull {
				position = new Rect(skullsAnchorPoint.x + i * m_skullTextureWidth, skullsAnchorPoint.y - m_skullTextureHeight / 2, m_skullTextureWidth, m_skullTextureHeight),
				texCoords = new Rect(i * skullSize.x, 0.5f, skullSize.x, skullSize.y ), 
				type = HUDSkullType.unearned,
				skullObject = hud.transform.Find("skull" + (i+1).ToString()).gameObject,
			});
			if (b_hasButlerUI) {
				// Butler slots grow leftward from the right-hand anchor, so slot 0 starts one slot
				// width left of it.
				butlerskulls.Add (new Skull {
					position = new Rect(butlerskullanchorpoint.x - (i + 1) * m_skullTextureWidth, butlerskullanchorpoint.y - m_skullTextureHeight / 2, m_skullTextureWidth, m_skullTextureHeight),
					texCoords = new Rect(i * skullSize.x, 0f, skullSize.x, skullSize.y ),
					type = HUDSkullType.unearned,
					skullObject = hud.transform.Find("butlerskull" + (i+1).ToString()).gameObject,
				});
			}
		}

		// Repaints the butler skulls already earned in earlier levels so the 3D objects match the
		// count.
		if (b_hasButlerUI && m_butlerskullsHighlighted > 0) {
			for (int i = 0; i < m_butlerskullsHighlighted; i++) {
				PaintSkull (butlerskulls [i], HUDSkullType.evil);
			}
		}

	}

	/// <summary>
	/// Adds a ghost skull unless the final animation is running. The count is mirrored into the
	/// level's earnedSkulls, slot count - 1 is painted, and reaching six hands control to
	/// FixedUpdate through the mergingskulls state.
	/// </summary>
	private void GainSkull(HUDSkullType skulltype = HUDSkullType.normal) {
		//We're not gaining skulls while anything butlermeter is happening
		if (ghostmeterstate == WMSkullHUDState.mergingskulls 
		    || ghostmeterstate == WMSkullHUDState.movingskullbutton 
		    || ghostmeterstate == WMSkullHUDState.centerskullbutton) {
			return;
		}
		
		// The clamp means a gain at six repaints slot 5 instead of indexing past the list.
		m_skullsHighlighted = Mathf.Clamp(m_skullsHighlighted + 1, 0, 6);
		GameManager.instance.level.earnedSkulls = m_skullsHighlighted;

		PaintSkull (skulls [m_skullsHighlighted - 1], skulltype);

		if (m_skullsHighlighted >= 6) {
			//We've collected all 6 skulls, start fancy final animation
			ghostmeterstate = WMSkullHUDState.mergingskulls;

		}
	}

	/// <summary>
	/// Removes the top ghost skull unless the final animation is running. The slot at the new count
	/// is the one just lost: going from 3 to 2 repaints slot 2 as unearned.
	/// </summary>
	private void LoseSkull() {
		if (ghostmeterstate == WMSkullHUDState.mergingskulls 
		    || ghostmeterstate == WMSkullHUDState.movingskullbutton 
		    || ghostmeterstate == WMSkullHUDState.centerskullbutton) {
			return;
		}
		m_skullsHighlighted = Mathf.Clamp (m_skullsHighlighted - 1, 0, 6);
		GameManager.instance.level.earnedSkulls = m_skullsHighlighted;		

		if (ghostmeterstate != WMSkullHUDState.mergingskulls 
			    && ghostmeterstate != WMSkullHUDState.movingskullbutton 
			    && ghostmeterstate != WMSkullHUDState.centerskullbutton) {
			PaintSkull (skulls [(m_skullsHighlighted)], HUDSkullType.unearned);
		}
	}

	/// <summary>
	/// Re-broadcasts the end of the song as a normal-skull event. The ghost state is only reset
	/// when it was singing, so a final animation that started meanwhile keeps running.
	/// </summary>
	private void HandleHUDSkullFinishedSingingEvent() {
		GameEventManager.TriggerHUDSkullsFinishedSinging(this.gameObject, HUDSkullType.normal);
		//We're done singing, go back to inert state so the skulls can sing again

		if (ghostmeterstate == WMSkullHUDState.singing) {
			ghostmeterstate = WMSkullHUDState.inert;
		}
		butlermeterstate = WMSkullHUDState.inert;
	}

	/// <summary>
	/// Animates every earned skull of one meter and puts the other meter at rest. With no earned
	/// skulls it reports the song as finished at once and resets both states, so listeners still
	/// get their event.
	/// </summary>
	private void StartHUDSkullSong(bool butlerMeter = false) {
		m_singingskullslefttogo = butlerMeter ? m_butlerskullsHighlighted : m_skullsHighlighted;

		if (m_singingskullslefttogo <= 0) {
			GameEventManager.TriggerHUDSkullsFinishedSinging(this.gameObject, HUDSkullType.normal);
			butlermeterstate = WMSkullHUDState.inert;
			ghostmeterstate = WMSkullHUDState.inert;
			return;
		}
		
		if (butlerMeter) {
			butlermeterstate = WMSkullHUDState.singing;
			ghostmeterstate = WMSkullHUDState.inert;
			for (int i = 0; i < m_butlerskullsHighlighted; i++) {
				butlerskulls[i].PlaySingingAnimation();
			}
		}else{
			ghostmeterstate = WMSkullHUDState.singing;
			butlermeterstate = WMSkullHUDState.inert;
			for (int i = 0; i < m_skullsHighlighted; i++) {
				skulls[i].PlaySingingAnimation();
			}
		}

		m_singingskullslefttogo--;
	}

	/// <summary>
	/// Normally the floating skull is destroyed and a particle flies from its position to the
	/// meter, the butler meter for evil skulls. In lose-skulls mode the skull instead takes a skull
	/// from a meter: an evil one from the ghost meter and any other from the butler meter. It is
	/// refused and destroyed when the source meter is empty or the receiving one is full.
	/// </summary>
	protected void HandleFloatingSkullAppeared(GameObject floatingSkull, HUDSkullType skulltype) {
		//The gesture game reacted, send particles towards us (if figure allows in them)
		Vector3 origin = Vector3.zero;
		Vector3 destination = floatingSkull.transform.position;

		if (b_PlayerCanLoseSkulls) {
			HUDSkullType type;
			if (skulltype == HUDSkullType.evil) {
				if (m_butlerskullsHighlighted >= 6 || m_skullsHighlighted <= 0) {
					Destroy(floatingSkull);
					return;
				}
				// The type and position are read before the loss, so the particle carries the
				// colour of the skull being removed.
				type = skulls[m_skullsHighlighted-1].type;
				origin = GetWorldPositionOfGhostHUD();
				LoseSkull();
			} else {
				if (m_skullsHighlighted >= 6 || m_butlerskullsHighlighted <= 0) {
					Destroy(floatingSkull);
					return;
				}
				type = butlerskulls[m_butlerskullsHighlighted-1].type;
				origin = GetWorldPositionOfGhostHUD(true);
				LoseButlerSkull();
			}
			ShootSkullParticle(type, GhostSkullParticle.GhostSKullParticleType.triangulating, origin, destination, floatingSkull);
		} else {
			origin = GetWorldPositionOfGhostHUD(skulltype == HUDSkullType.evil);
			Destroy(floatingSkull);
			// Argument order makes the particle start at the floating skull and end at the meter.
			ShootSkullParticle(skulltype, GhostSkullParticle.GhostSKullParticleType.normal, destination, origin);
		}
	}

	/// <summary>
	/// A normal particle adds a skull to the meter matching its colour, then starts a song if the
	/// ghost meter is at rest, or plays the sixth note if the merge has begun. A triangulating
	/// particle has reached its floating skull and is relaunched toward the opposite meter,
	/// recoloured: evil goes to the ghost meter as good, and the rest go to the butler meter as
	/// evil.
	/// </summary>
	private void HandleGhostSkullParticleFinished(GhostSkullParticle particle) {
		switch(particle.particletype) {
		case GhostSkullParticle.GhostSKullParticleType.normal:
			if (particle.skulltype == HUDSkullType.evil) {
				GainButlerSkull();
			} else {
				GainSkull(particle.skulltype);
			}
			if (ghostmeterstate == WMSkullHUDState.inert) {
				StartHUDSkullSong(particle.skulltype == HUDSkullType.evil);
			}else if (ghostmeterstate == WMSkullHUDState.mergingskulls) {
				GameManager.instance.PlayClip("Skulls/" + particle.skulltype.ToString().ToUpper() + "SKULL_NOTE6", false);
			}
			GameEventManager.TriggerHUDScareAnimationFinished();
			break;
		case GhostSkullParticle.GhostSKullParticleType.triangulating:
			Vector3 origin;
			
			Vector3 destination = particle.floatingSkull.transform.position;
			HUDSkullType skullType;
			if (particle.skulltype == HUDSkullType.evil) {
				origin = GetWorldPositionOfGhostHUD();
				skullType = HUDSkullType.good;
			} else {
				origin = GetWorldPositionOfGhostHUD(true);
				skullType = HUDSkullType.evil;
			}
			
			ShootSkullParticle(skullType, GhostSkullParticle.GhostSKullParticleType.normal, destination, origin);
			break;
		}
		Destroy(particle.floatingSkull);
		Destroy (particle.gameObject);
	}

	/// <summary>
	/// Sets the slot's type and gives each direct child renderer the material named by the path
	/// prefix plus the type name, e.g. a path ending in "evil".
	/// </summary>
	private void PaintSkull(Skull skull, HUDSkullType type) {
		skull.type = type;
		foreach (Transform child in skull.skullObject.transform) {
						if (child.renderer != null) {
								child.renderer.material = Resources.Load (GLOBALS.SKULLMATERIALPATH + type.ToString ()) as Material;
						}
				}
	}

	/// <summary>
	/// Shoot a skull come-and-go colored prefab from one place to another
	/// skulltype: evil or good
	/// particletype: normal or triangulating
	/// 
	/// origin, destination
	/// </summary>
	/// <param name="skulltype">Skulltype.</param>
	/// <param name="particletype">Particletype.</param>
	/// <param name="origin">Origin.</param>
	/// <param name="destination">Destination.</param>
	/// <param name="floatingSkull">Floating skull.</param>
	private void ShootSkullParticle(HUDSkullType skulltype, GhostSkullParticle.GhostSKullParticleType particletype, Vector3 origin, Vector3 destination, GameObject floatingSkull = null) {
		// The prefab path is built from the type name, so Resources needs one particle prefab per
		// skull type used.
		GameObject particleObject = Instantiate (Resources.Load (GLOBALS.SKULLPARTICLE + skulltype.ToString ())) as GameObject;
		GhostSkullParticle particle = particleObject.GetComponent<GhostSkullParticle> ();
			particle.Init (origin, destination, particletype, floatingSkull);
	}


	/// <summary>
	/// Returns the 3D world position of the ghost HUD position (skulls only, not the HUD lines or any such)
	/// butlerHUD requests the butler HUD to know where we are
	/// </summary>
	/// <returns>The world position of ghost HUD.</returns>
	/// <param name="butlerHUD">If set to <c>true</c> butler H.</param>
	private Vector3 GetWorldPositionOfGhostHUD(Boolean butlerHUD = false) {
		// Returns the world point of the next empty slot, or slot 0 when the meter holds six. The
		// y is flipped from GUI coordinates, which grow downward, to screen coordinates for the
		// ray. The ray is intersected with a plane one unit in front of the camera and facing it.
		// The result is zero when the camera was not found in Init or the ray misses.
		if (mainCamera != null) {
			float relativeYPosition = Screen.height - m_VmarginFromScreen;
			float relativeXPosition = (!butlerHUD) ? skulls [m_skullsHighlighted >= 6 ? 0 : m_skullsHighlighted].position.x : butlerskulls [m_butlerskullsHighlighted >= 6 ? 0 : m_butlerskullsHighlighted].position.x;

			Ray ray = Camera.main.ScreenPointToRay(new Vector3(relativeXPosition, relativeYPosition, 0));
			float dist;
			Vector3 result = Vector3.zero;
			
			Vector3 normal = Camera.main.transform.forward;
			Vector3 planePoint = Camera.main.transform.position;
			float worldMargin = 1f;
			Vector3 point = planePoint + normal.normalized * worldMargin;
			Plane plane = new Plane(-normal, point);
			if (plane.Raycast(ray, out dist)) {
				result = ray.GetPoint(dist);
			}
			
			return result;
		}
		return Vector3.zero;
	}

	void HandleGesturesUnlocked ()
	{
		if(m_pointer == null)
			return;
		
		m_pointer.ToggleInputLockedEffects(false);
	}
	
	void HandleGesturesLocked ()
	{
		if(m_pointer == null)
			return;
		
		m_pointer.ToggleInputLockedEffects(true);
	}
	/// <summary>
	/// Update the mouse pointer on HUD given the mouse's position
	/// </summary>
	public void UpdateMousePointer() {
		// Same plane technique as the HUD lookup but 0.7 units from the camera, so the pointer
		// sits nearer the camera than the HUD particle targets.
		if(m_pointer == null)
			return;
		
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		float dist;
		
		Vector3 normal = Camera.main.transform.forward;
		Vector3 planePoint = Camera.main.transform.position;
		float worldMargin = 0.7f;
		Vector3 point = planePoint + normal.normalized * worldMargin;
		Plane plane = new Plane(-normal, point);
		if (plane.Raycast(ray, out dist)) {
			m_pointer.transform.position = ray.GetPoint(dist);
		}
	}
	/// <summary>
	/// Updates whether the mouse is over the item provided
	/// </summary>
	/// <param name="toggle">If set to <c>true</c> toggle.</param>
	public void TogglePointerMouseOver(bool toggle) {
		if(m_pointer == null)
			return;
		m_pointer.ToggleItemMouseOverEffect(toggle);
	}
	/// <summary>
	/// If playing is false should we toggle whther the pointer will draw particles or not.
	/// </summary>
	/// <param name="toggle">If set to <c>true</c> toggle.</param>
	public void TogglePointerInputLocked(bool toggle) {
		m_pointer.ToggleInputLockedEffects(toggle);
	}

	void HandleInputDown ()
	{
		if(m_pointer == null)
			return;
		
		m_pointer.DoClickParticles();
	}

	/// <summary>
	/// Does nothing after the first click or while a text box is open. It only acts in the Victory
	/// state: it records achievements, shows the outro, plays the victory clip, disables the HUD
	/// buttons and removes the smoke plane. In any other state the button stays clickable.
	/// </summary>
	void OnSkullButtonPress() {
		if (hasClickedSkullButton || GameManager.instance.isTextBoxActive) {
			return;
		}

		if (GameManager.instance.GameState == GameManager.WMState.Victory) {
			GameManager.instance.level.UpdateAchievementValues();
			GameManager.instance.level.ShowOutroTextBoxes();
			GameManager.instance.PlayClip("Skulls/SKULL_VICTORY", false);
			isEnabled = false;
			hasClickedSkullButton = true;
			if (SmokePlane != null) {
				Destroy(SmokePlane);
			}
		}
	}
	#region Final animations

	/// <summary>
	/// Each fixed step slides every skull after the first left by HUDSKULLMERGESPEED * deltaTime.
	/// When skull 1's centre passes skull 0's centre it is removed, so the next skull becomes index
	/// 1. Once one skull is left the timer starts and the state moves to movingskullbutton.
	/// </summary>
	private void MergeSkulls() {
		if (skulls.Count < 2) {
			m_movingskullwatch.Start(false);
			m_movingskullorigin = new Vector2(skulls[0].position.x, skulls[0].position.y);
			ghostmeterstate = WMSkullHUDState.movingskullbutton;
		} else {
			skulls.GetRange(1, skulls.Count - 1).ForEach(skull => {
				Rect position = skull.position;
				position.x -= GLOBALS.HUDSKULLMERGESPEED * Time.deltaTime;
				skull.position = position;
			});

			if (skulls[1].position.center.x < skulls[0].position.center.x) {
				skulls.RemoveAt(1);
			}
		}
	}

	/// <summary>
	/// Runs in the same phase as MergeSkulls, so the surviving skull swells while the others slide
	/// into it.
	/// </summary>
	private void GrowSkull() {
		Rect growingSkullOrigin = skulls[0].position;
		// With a 0.02 s step, growth = 100 * 0.02 * 0.2 = 0.4 px per step. The skull grows twice as
		// much in height as in width, and x and y shift by growth/2 to keep it roughly centred.
		float growth = 100 * Time.deltaTime * growAnimationSize;
		growingSkullOrigin.x -= growth / 2;
		growingSkullOrigin.y -= growth / 2;
		growingSkullOrigin.height += growth * 2;
		growingSkullOrigin.width += growth;
		skulls[0].position = growingSkullOrigin;
	}

	/// <summary>
	/// Moves the surviving skull to a horizontally centred point at twice the vertical margin. The
	/// position is interpolated with t = elapsed / duration, so half the duration means halfway.
	/// Afterwards the skull snaps to the end, starts its looping animation and switches state, so
	/// FixedUpdate stops calling this and the smoke plane is spawned only once.
	/// </summary>
	private void MoveSkull() {
		Vector2 endpos = new Vector2(Screen.width / 2 - skulls[0].position.width / 2, m_VmarginFromScreen * 2);
		m_movingskullwatch.Update();
		if (m_movingskullwatch.RetrieveTimeElapsed() <= GLOBALS.HUDSKULLBUTTONMOVEDURATION) {
			Vector2 newpos = Vector2.Lerp(m_movingskullorigin, endpos, m_movingskullwatch.RetrieveTimeElapsed() / GLOBALS.HUDSKULLBUTTONMOVEDURATION);
			skulls[0].position = new Rect(newpos.x, newpos.y, skulls[0].position.width, skulls[0].position.height);
		}else {
			skulls[0].position = new Rect(endpos.x, endpos.y, skulls[0].position.width, skulls[0].position.height);
			skulls[0].PlayFinalScareAnimation();
			ghostmeterstate = WMSkullHUDState.centerskullbutton;
			SmokePlane = Instantiate (Resources.Load("Prefabs/Particles/GhostParticles/ClickableSmokePlane"), Vector3.zero, Quaternion.identity) as GameObject;
			SmokePlane.name = "finalScareSmokePlane";

			Vector3 planePoint = Camera.main.transform.position;
			Vector3 normal = Camera.main.transform.forward;

			float worldMargin = 1f;

			Vector3 point = planePoint + normal.normalized * worldMargin;

			// Because the skull is centred, Screen.width minus its centre x is still the screen
			// centre, e.g. 800 - 400 = 400. The y is flipped from GUI to screen coordinates.
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width - (skulls[0].position.x + skulls[0].position.width/2), Screen.height - (skulls[0].position.y + skulls[0].position.height/2), 0));

			// The plane is first placed one unit ahead so LookAt can orient it toward the camera,
			// then tilted 90 degrees about its local x axis and moved half a unit along the ray so
			// it sits over the skull.
			SmokePlane.transform.position = point;
			SmokePlane.transform.localScale = Vector3.one * 0.5f;
			SmokePlane.transform.LookAt (Camera.main.transform.position);
			SmokePlane.transform.Rotate(90, 0, 0, Space.Self);
			SmokePlane.transform.position = ray.origin + ray.direction * 0.5f;
			SmokePlane.GetComponent<AnimateSpriteSheet>().Init(GLOBALS.GHOSTCLICKABLESPRITESHEETSIZE, GLOBALS.GHOSTCLICKABLESPRITESHEETSIZE, GLOBALS.ITEMCLICKABLESMOKEFPS);
		}
	}

	/// <summary>
	/// Per-slot data: the GUI rectangle that merge, grow and move change, the texture cell, the
	/// colour type and the 3D HUD object whose SkullScript plays the animations.
	/// </summary>
	private class Skull {
		public Rect position { get; set; }
		
		public Rect texCoords { get; set; }
		
		public HUDSkullType type { get; set; }

		public GameObject skullObject { get; set;}

		public void SingNote(int note) {
			skullObject.GetComponent<SkullScript>().PlayAnimation("singing");
		}

		public void PlaySingingAnimation() {
			skullObject.GetComponent<SkullScript>().PlayAnimation("singing");
		}

		public void PlayFinalScareAnimation() {
			// The integer Range excludes its maximum, so it returns 1 or 2, and only 2 picks
			// "reveal".
			string animationName = UnityEngine.Random.Range(1, 3) >= 2 ? "reveal" : "singing";
			skullObject.GetComponent<SkullScript>().PlayLoopAnimation(animationName);
		}
	}

	#endregion
	#region HUD events handling and skull increment/decrement api

	private void HandleTalkieStop() {
		isEnabled = true;
	}

	private void HandleTalkieStart() {
		isEnabled = false;
	}
	
	/// <summary>
	/// The custom pointer stands in for the system cursor: the cursor is hidden during play and
	/// cutscenes and shown on pause, menu and victory screens.
	/// </summary>
	private void HandleGameUnPauseEvent ()
	{
		Screen.showCursor = false;
	}

	private void HandleVictoryScreenOpenedEvent()
	{
		Screen.showCursor = true;
	}

	private void HandleGamePauseEvent ()
	{
		Screen.showCursor = true;
	}

	private void HandleGameSceneOpened()
	{
		Screen.showCursor = false;
	}

	private void HandleMainMenuOpenedEvent()
	{
		Screen.showCursor = true;
	}

	private void HandleGameCutsceneOpened ()
	{
		Screen.showCursor = false;
	}
	#endregion
	
	/// <summary>
	/// The pause button shows only while both the game and the level are playing. It uses an empty
	/// label, so its look comes from the floating-text skin.
	/// </summary>
	public void OnGUI() {
		if (GameManager.instance.GameState == GameManager.WMState.Playing 
		    && GameManager.instance.level != null
		    && GameManager.instance.level.state == LevelBehaviour.WMLevelState.playing
		    && floatingTextManager != null) {
			GUI.skin = floatingTextManager.Skin;
			
			//we're also restricting playing only
			if (isEnabled
			    && GUI.Button(new Rect(Screen.width - m_menuButtonTextureSize, m_menubuttonVmarginFromScreen, m_menuButtonTextureSize, m_menuButtonTextureSize), string.Empty)) {
				
				GameManager.instance.MakeClickSound();
				GameManager.instance.level.UpdateAchievementValues();
				GameEventManager.TriggerGamePause();
			}
		}

		if (level != null) {
			if (ghostmeterstate == WMSkullHUDState.centerskullbutton) {
				//It's time for the last skull
				Color previousColor = GUI.color;
				if (!hasClickedSkullButton) {
					// A fully transparent colour keeps the button clickable but invisible, and the
					// skull texture is drawn over it. The colour is restored so later GUI calls
					// are not transparent.
					GUI.color = new Color(0, 0, 0, 0);
					if (isEnabled
					    && !hasClickedSkullButton
					    && !GameManager.instance.isTextBoxActive
					    && GUI.Button(skulls[0].position, string.Empty)) {
						
						GameManager.instance.MakeClickSound();
						OnSkullButtonPress();
					}
					GUI.color = previousColor;
					Graphics.DrawTexture(skulls[0].position, skullsTexture, skulls[0].texCoords, 0, 0, 0, 0);
				}
			} else {
				// Slots 1 onward are drawn first and slot 0 last. Unearned slots show a square
				// icon lowered by width / 1.4, about 32 pixels for a 45-pixel slot, and slot 2
				// uses the marked icon.
				for (int i = 1; i <= skulls.Count - 1; i++) {
					Skull skull = skulls[i];
					if (skull.type == HUDSkullType.unearned) {
						GUI.DrawTexture(new Rect(skull.position.x, skull.position.y + m_skullTextureWidth / 1.4f, m_skullTextureWidth, m_skullTextureWidth), i == 2 ? unearnedMarkedSkullTexture : unearnedSkullTexture);
					} else {
						GUI.DrawTextureWithTexCoords(skull.position, skullsTexture, skull.texCoords);
					}
				}
				if (skulls[0].type == HUDSkullType.unearned) {
					GUI.DrawTexture(new Rect(skulls[0].position.x, skulls[0].position.y + m_skullTextureWidth / 1.4f, m_skullTextureWidth, m_skullTextureWidth), unearnedMarkedSkullTexture);
				} else {
					GUI.DrawTextureWithTexCoords(skulls[0].position, skullsTexture, skulls[0].texCoords);
				}
				if (b_hasButlerUI) {
					// Draws as many butler slots as the ghost meter currently holds.
					foreach (var skull in butlerskulls.GetRange(0, skulls.Count)) {
						if (skull.type == HUDSkullType.unearned) {
							GUI.DrawTexture(new Rect(skull.position.x, skull.position.y + m_skullTextureWidth / 1.4f, m_skullTextureWidth, m_skullTextureWidth), unearnedSkullTexture);
						} else {
							GUI.DrawTextureWithTexCoords(skull.position, skullsTexture, skull.texCoords);
						}
					}
				}
			}
		}
		
		
		// Each label is centred two units above its owner and kept inside the screen. With an
		// 800-pixel screen, x 790 and width 100, left is first 740 and then moved to 700. The text
		// is drawn twice: first in customStyles[1], then in customStyles[0] tinted with the box
		// colour, which changes that shared style.
		if (floatingTextManager != null && !floatingTextManager.isEmpty) {
			foreach (var box in floatingTextManager.GetTextBoxes()) {
				if(box.owner == null) {
					continue;
				}
				var screenPos = GameManager.instance.WorldtoCamera(box.owner.transform.position + new Vector3(0, 2, 0));
				var size = floatingTextManager.Skin.customStyles[0].CalcSize(new GUIContent(box.text));
				
				var left = Mathf.Max(0, screenPos.x - (size.x / 2));
				var top  = Screen.height - screenPos.y + (size.y / 2);
				
				if(left + size.x > Screen.width) {
					left = Screen.width - size.x;
				}
				
				GUI.Label(new Rect(left, top, size.x, size.y), box.text, floatingTextManager.Skin.customStyles[1]);
				
				floatingTextManager.Skin.customStyles[0].normal.textColor = box.color;
				GUI.Label(new Rect(left, top, size.x, size.y), box.text, floatingTextManager.Skin.customStyles[0]);
			}
		}
	}
	
	/// <summary>
	/// The final animation phases advance here, so their speed follows Time.deltaTime of the fixed
	/// step.
	/// </summary>
	public void FixedUpdate() {
		UpdateMousePointer ();
		switch (ghostmeterstate) {
		case WMSkullHUDState.mergingskulls:
			MergeSkulls ();
			GrowSkull ();
			break;
		case WMSkullHUDState.movingskullbutton:
			MoveSkull ();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Member names are used to build material and particle resource paths, so renaming them
	/// changes which assets load.
	/// </summary>
	public enum HUDSkullType {
		unearned,
		normal,
		good,
		evil,
	}
	#region butler
	private bool b_hasButlerUI;

	public int HighlightedSkulls {
		get { return m_skullsHighlighted; }
	}
	public int HighlightedButlerSkulls {
		get { return m_butlerskullsHighlighted; }
	}

	private int m_butlerskullsHighlighted;

	/// <summary>
	/// Only set on level [5,7]; it makes floating skulls move skulls between meters.
	/// </summary>
	private bool b_PlayerCanLoseSkulls;
	private int m_singingskullslefttogo;

	/// <summary>
	/// Right-hand anchor of the butler meter; its slots extend leftward from here.
	/// </summary>
	private Vector2 butlerskullanchorpoint = new Vector2(0,0);
	private List<Skull> butlerskulls = new List<Skull>();

	/// <summary>
	/// Unlike GainSkull, this still counts during the final animation; only the painting is
	/// skipped. It raises the butler-gained event each time.
	/// </summary>
	private void GainButlerSkull() {
		m_butlerskullsHighlighted = Mathf.Clamp(m_butlerskullsHighlighted + 1, 0, 6);
		GameManager.instance.level.butlerSkulls = m_butlerskullsHighlighted;
		if (ghostmeterstate != WMSkullHUDState.mergingskulls 
		    && ghostmeterstate != WMSkullHUDState.movingskullbutton 
		    && ghostmeterstate != WMSkullHUDState.centerskullbutton) {
			PaintSkull (butlerskulls [m_butlerskullsHighlighted -1], HUDSkullType.evil);
		}
		GameEventManager.TriggerButlerGainedSkull ();
	}

	/// <summary>
	/// Paints the slot at the new count, which is the one just lost, then raises the butler-lost
	/// event.
	/// </summary>
	private void LoseButlerSkull() {
		m_butlerskullsHighlighted = Mathf.Clamp(m_butlerskullsHighlighted - 1, 0, 6);
		GameManager.instance.level.butlerSkulls = m_butlerskullsHighlighted;	
		if (ghostmeterstate != WMSkullHUDState.mergingskulls 
		    && ghostmeterstate != WMSkullHUDState.movingskullbutton 
		    && ghostmeterstate != WMSkullHUDState.centerskullbutton) {
			PaintSkull (butlerskulls [m_butlerskullsHighlighted], HUDSkullType.unearned);
		}
		GameEventManager.TriggerButlerLostSkull();
	}
	#endregion
}
