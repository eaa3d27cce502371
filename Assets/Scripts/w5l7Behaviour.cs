/*
 * Runs one level in which the ghost's skull count selects which of three tentacles are awake, and
 * a tentacle's swing spawns the item assigned to the current skull count, which then falls into
 * place. Start caches the tentacles and butler and fills the slot lists, OnEnable hooks the game
 * events that drive everything, and FixedUpdate animates falling items. Slots are indexed by skull
 * count, so itemSpawnNameList, itemSpawnLocationList, itemSpawnTentacles, itemsHaveFallen and
 * spawnedItems are parallel. The intro and final scare are scripted sequences queued on character
 * state machines and chained through custom actions, Invoke and coroutine waits.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class w5l7Behaviour : LevelBehaviour
{
	/// <summary>
	/// Identifies which tentacle raised a spawn event; SpawnItems compares it against
	/// itemSpawnTentacles.
	/// </summary>
	public enum Tentacle {
		Move,
		Slam,
		Shoot
	}
	
	public List<string> itemSpawnNameList;									// The name to pass to a SpawnItem task
	public List<GameObject> itemSpawnLocationList;
	public List<Tentacle> itemSpawnTentacles;								// Checked on traversal of tentacle swing
	private bool[] itemsHaveFallen;											// Used to lerp items to their destinations
	/// <summary>
	/// One entry per location, null until SpawnItems fills the slot; a destroyed item compares
	/// equal to null in Unity, so the slot can be refilled.
	/// </summary>
	private List<GameObject> spawnedItems;
	/// <summary>
	/// Set once five skulls are reached and never cleared here; together with the next flag it
	/// gates the five-to-zero achievement in DoFinalScare.
	/// </summary>
	private bool b_GhostGainedFiveSkulls;
	private bool b_GhostLostAllSkullsAfterFive;
	
	private TentacleMovingBehaviour movingTentacle;
	private TentacleSlammingBehaviour slammingTentacle;
	private TentacleShootingBehaviour shootingTentacle;
	private TentacleFlickingBehaviour flickingTentacle;
		
	public float itemFallSpeed = 5.0f;

	private ButlerBehaviour butler;
	

    public override void Start() 
	{
		base.Start();
		spawnedItems = new List<GameObject>();
		// Sized from the name list while spawnedItems is sized from the location list;
		// UpdateSpawnItemsFall indexes both with the same index, so the lists must be the same
		// length.
		itemsHaveFallen = new bool[itemSpawnNameList.Count];
		for (int i = 0; i < itemSpawnLocationList.Count; i++ )
		{
			// Pre-filled with null so SpawnItems can assign by index.
			spawnedItems.Add(null);
		}
		
		movingTentacle = GameObject.Find("TentacleMoving").GetComponent<TentacleMovingBehaviour>();
		slammingTentacle = GameObject.Find("TentacleSlamming").GetComponent<TentacleSlammingBehaviour>();
		shootingTentacle = GameObject.Find("TentacleShooting").GetComponent<TentacleShootingBehaviour>();
		
		// Unlike the other three tentacles, the flicking tentacle is spawned at runtime rather
		// than found in the scene.
		GameObject flickingTentacleObject = SpawnItem("FlickingTentacle", Vector3.zero, "FlickingTentacle");
		flickingTentacle = flickingTentacleObject.GetComponent<TentacleFlickingBehaviour>();
		
		butler = GameObject.Find("Butler").GetComponent<ButlerBehaviour>();
	}
	
	public override void OnEnable(){
		base.OnEnable();
		// Each subscription here has a matching removal in OnDisable; adding a handler to only one
		// side leaves the static events calling into a disabled level.
		GameEventManager.ExplosionEvent += HandleExplosionEvent;
		GameEventManager.CharShotEvent += HandleCharShotEvent;
		GameEventManager.GhostLostSkull += HandleGhostLostSkull;
		GameEventManager.GhostDeleveledEvent += HandleGhostDeleveledEvent;
		GameEventManager.GhostGainedSkull += HandleGhostGainedSkull;
		
		GameEventManager.TentacleChimneyEvent += HandleTentacleChimneyEvent;
		GameEventManager.TentacleSlamEvent += HandleTentacleSlamEvent;
		GameEventManager.TentacleShootEvent += HandleTentacleShootEvent;
		GameEventManager.ShootingTentacleHitByArrowEvent += HandleShootingTentacleHitByArrowEvent;
		GameEventManager.ItemThrowEndedEvent += HandleItemThrownEndedEvent;
	}
	
	public override void OnDisable(){
		base.OnDisable();
		GameEventManager.ExplosionEvent -= HandleExplosionEvent;
		GameEventManager.CharShotEvent -= HandleCharShotEvent;
		GameEventManager.GhostLostSkull -= HandleGhostLostSkull;
		GameEventManager.GhostDeleveledEvent -= HandleGhostDeleveledEvent;
		GameEventManager.GhostGainedSkull -= HandleGhostGainedSkull;
		
		GameEventManager.TentacleChimneyEvent -= HandleTentacleChimneyEvent;
		GameEventManager.TentacleSlamEvent -= HandleTentacleSlamEvent;
		GameEventManager.TentacleShootEvent -= HandleTentacleShootEvent;
		GameEventManager.ShootingTentacleHitByArrowEvent -= HandleShootingTentacleHitByArrowEvent;
		GameEventManager.ItemThrowEndedEvent -= HandleItemThrownEndedEvent;
	}
	
	public override void FixedUpdate() {
		base.FixedUpdate();
		UpdateSpawnItemsFall();
	}
	
	private void UpdateSpawnItemsFall()
	{
		for (int i = 0; i < spawnedItems.Count; i++)
		{
			GameObject item = spawnedItems[i];
			if (item != null && !itemsHaveFallen[i] )
			{
				// Moves at itemFallSpeed units per second: at 5 with a 0.02 s fixed step that is
				// 0.1 units per step, so an item spawned 4 units above its location lands after
				// about 40 steps.
				item.transform.position = Vector3.MoveTowards(item.transform.position, itemSpawnLocationList[i].transform.position, itemFallSpeed * Time.fixedDeltaTime);
				
				// Rotate forward
				float rotationSpeed = 200.0f;
				// Inside FixedUpdate, Time.deltaTime equals the fixed step, so the item tumbles at
				// 200 degrees per second on each axis while it falls.
				item.transform.Rotate(new Vector3 (Time.deltaTime * -rotationSpeed, Time.deltaTime * rotationSpeed, Time.deltaTime * -rotationSpeed));
				
				// Snapping within 0.01 units and copying the location's rotation undoes the
				// tumble; the flag stops further movement until the slot is reset.
				if (Vector3.Distance(item.transform.position, itemSpawnLocationList[i].transform.position) <= 0.01f)
				{
					item.transform.position = itemSpawnLocationList[i].transform.position;
					item.transform.rotation = itemSpawnLocationList[i].transform.rotation;
					itemsHaveFallen[i] = true;
				}
			}
		}
	}
	
	private void HandleGhostGainedSkull()
	{
		// Reaching five skulls arms the achievement that HandleGhostLostSkull tracks.
		if (m_currentSkulls >= 5)
		{
			b_GhostGainedFiveSkulls = true;
		}
		
		UpdateActiveTentacles();

		// Six or more skulls ends the fight: all tentacles descend and the butler plays his
		// knockout beat. The slamming tentacle is driven by triggers, Idle then Descend, where the
		// other two use a bool.
		if (m_currentSkulls >= 6)
		{
			movingTentacle.animator.SetBool("Descend", true);
			
			slammingTentacle.animator.SetTrigger("Idle");
			slammingTentacle.animator.SetTrigger("Descend");
			
			shootingTentacle.animator.SetBool("Descend", true);
			
			butler.PlayBeatAnimationFromLoop("KO");
		}
	}
	
	private void HandleGhostLostSkull()
	{
		// Reaching zero only counts if five skulls were held earlier.
		if (m_currentSkulls <= 0 && b_GhostGainedFiveSkulls)
		{
			b_GhostLostAllSkullsAfterFive = true;
		}

		UpdateActiveTentacles();
				
		if (m_currentSkulls <= 0)
		{
			butler.SetLoopAnimation("LaughLoop");
		}
	}
	
	private void HandleGhostDeleveledEvent()
	{
	}

	
	private void HandleCharShotEvent(CharacterBehaviour character)
	{
		if (character.name == "Butler")
		{
			AchievementManager.ReportAchievement("ACH_5-7_BUTLER_HIT", 100.0f);
		}
	}
	
	private void HandleExplosionEvent(ItemBehaviour item)
	{
		// Reports the achievement when the exploding item is within 2 units of the object tagged
		// bunny.
		if (item.DistanceTo(GameObject.FindGameObjectWithTag("bunny").transform.position) <= 2.0f)
		{
			AchievementManager.ReportAchievement("ACH_5-7_BUNNY_EXPLOSION", 100.0f);
		}
		
		// Looked up before Destroy; it is -1 for items not spawned by SpawnItems, which are
		// destroyed but leave every slot untouched.
		int slot = spawnedItems.IndexOf(item.gameObject);
		Destroy(item.gameObject);
		if (slot >= 0)
		{
			itemsHaveFallen[slot] = false;
		}
	}
	
	private void HandleTentacleChimneyEvent(ItemBehaviour item)
	{
		SpawnItems(Tentacle.Move);
		cameramgr.Shake();
	}
	
	private void HandleTentacleSlamEvent(ItemBehaviour item)
	{
		SpawnItems(Tentacle.Slam);
	}
	
	private void HandleTentacleShootEvent(ItemBehaviour item)
	{
		SpawnItems(Tentacle.Shoot);
	}

	/// <summary>
	/// Maps skull count to awake tentacles: 0 moving, 1 slamming, 2 shooting, 3 moving and
	/// slamming, 4 slamming and shooting, 5 all three, 6 none. Any other count leaves the current
	/// states unchanged.
	/// </summary>
	private void UpdateActiveTentacles()
	{
		switch(m_currentSkulls)
		{
		case 0: 
			movingTentacle.Wake();
			slammingTentacle.GoDormant();
			shootingTentacle.GoDormant();
			break;
		case 1:
			movingTentacle.GoDormant();
			slammingTentacle.Wake();
			shootingTentacle.GoDormant();
			break;
		case 2:
			movingTentacle.GoDormant();
			slammingTentacle.GoDormant();
			shootingTentacle.Wake();
			break;
		case 3:
			movingTentacle.Wake();
			slammingTentacle.Wake();
			shootingTentacle.GoDormant();
			break;
		case 4:
			movingTentacle.GoDormant();
			slammingTentacle.Wake();
			shootingTentacle.Wake();
			break;
		case 5:
			movingTentacle.Wake();
			slammingTentacle.Wake();
			shootingTentacle.Wake();
			break;
		case 6:
			movingTentacle.GoDormant();
			slammingTentacle.GoDormant();
			shootingTentacle.GoDormant();
			break;
		}
	}
	
	private void SpawnItems(Tentacle spawningTentacle)
	{
		// There is no slot for six skulls; at that count HandleGhostGainedSkull retires the
		// tentacles.
		if (m_currentSkulls >= 6)
		{
			return;
		}
		int slot = m_currentSkulls;
		// Spawns only into an empty slot, and only when the event came from the tentacle assigned
		// to the current skull count. For example, at 1 skull with itemSpawnTentacles[1] set to
		// Slam, only a slam event fills slot 1.
		if (spawnedItems[slot] == null && itemSpawnTentacles[slot] == spawningTentacle)
		{
			// Placed 4 units above its target so UpdateSpawnItemsFall drops it into place;
			// clearing itemsHaveFallen below restarts that fall.
			spawnedItems[slot] = SpawnItem(itemSpawnNameList[slot], itemSpawnLocationList[slot].transform.position + new Vector3(0.0f, 4.0f, 0.0f), null);
			GameManager.instance.PlayClip(GLOBALS.BOTTLEFALLCLIP, false);
			spawnedItems[slot].transform.rotation = itemSpawnLocationList[slot].transform.rotation;
			spawnedItems[slot].GetComponent<ItemBehaviour>().Level = 1;
			// Appends the slot number, so an item in slot 2 gets a trailing 2 on its name.
			spawnedItems[slot].name += slot.ToString();
			itemsHaveFallen[slot] = false;
			
			ConfigureSpawnedItem(spawnedItems[slot], slot);
		}
	}
	
	
	private void ConfigureSpawnedItem(GameObject item, int index)
	{
		// Per-slot adjustments after spawning; slots other than 2 and 3 keep their prefab
		// defaults.
		switch(index)
		{
		case 2:
			item.GetComponent<ReflectingObjectBehaviour>().b_rotateClockwise = true;
			break;
		case 3:
			item.GetComponent<BoxCollider>().center = new Vector3(0.0f, 0.5f, 0.0f);
			item.transform.forward = itemSpawnLocationList[3].transform.forward;
			item.GetComponent<ItemBehaviour>().m_movingSpeed = 5.0f;
			break;
		}
	}
	
	public override IEnumerator DoLevelIntro()
	{
		// The intro runs through the butler's queued states: walk to his standing point, turn to
		// the girl, then a custom action calls RaiseTentacles, which chains the rest through
		// Invoke.
		ButlerBehaviour butler = levelcharacters["Butler"] as ButlerBehaviour;
		GirlBehaviour girl = levelcharacters["Girl"] as GirlBehaviour;
		
		butler.inIdleLoop = false;
		girl.inIdleLoop = false;
		
		Vector3 butlerstandpoint = GameObject.Find("ButlerStandingPoint").transform.position;
		
		butler.DisplayFloatingText("FT_ENTER_GIRL");
		
		butler._machine.changeState<MovingToState>(new object[]{butlerstandpoint});
		butler._machine.AddToQueue<TurnState>(new object[]{girl.transform.position});
		butler._machine.AddToQueue<CustomActionState>(new object[]{new System.Action(delegate {RaiseTentacles(butler);})});
		girl._machine.changeState<SurprisedState>();
		
		yield return new WaitForSeconds(0.0f); // junk wait not meant to do anything
		
	}
	
	private void RaiseTentacles(CharacterBehaviour character)
	{
		slammingTentacle.GetComponent<Animator>().SetTrigger("Rise");
		shootingTentacle.GetComponent<Animator>().SetTrigger("Rise");
		movingTentacle.GetComponent<Animator>().SetTrigger("Rise");
		// Invoked by name after 2 seconds so the rise animations can play; renaming
		// DoIntroSequenceAfterTentacles breaks this string.
		Invoke("DoIntroSequenceAfterTentacles", 2.0f);
	}
	
	private void DoIntroSequenceAfterTentacles()
	{
		ButlerBehaviour butler = levelcharacters["Butler"] as ButlerBehaviour;
		GirlBehaviour girl = levelcharacters["Girl"] as GirlBehaviour;
		
		Vector3 girlstandpoint = GameObject.Find("GirlStandingPoint").transform.position;
		butler.DisplayFloatingText("FT_SCARE_GIRL");
		butler._machine.changeState<TimedAnimateState>(new object[]{"Laugh", "_Laugh"});
		// Runs after the laugh. The girl is startled, dashes to her point and turns to the butler,
		// and only then does the last action restore idle loops and wake the tentacles for the
		// current skull count.
		butler._machine.AddToQueue<CustomActionState>(new object[]{new System.Action(delegate {
			girl._machine.changeState<SurprisedState>();
			girl._machine.AddToQueue<DashState>(new object[]{girlstandpoint,2.0f});
			girl._machine.AddToQueue<TurnState>(new object[]{butler.transform.position, 1.0f, true});
			girl._machine.AddToQueue<CustomActionState>(new object[]{new System.Action(delegate {
				StartIntroZoom();	
				girl.inIdleLoop = true;
				butler.inIdleLoop = true;
				UpdateActiveTentacles();
			})});
		})});
	}
	
	
	
	public override IEnumerator DoFinalScare()
	{
		// Gestures stay locked for the rest of the ending, and the goon appears 3 s into the 7 s
		// swirl.
		lockGestures(this.gameObject, true);
		
		DoFinalItemSwirl(7.0f);
		
		yield return new WaitForSeconds(3.0f);
		
		if (b_GhostLostAllSkullsAfterFive)
		{
			AchievementManager.ReportAchievement("ACH_5-7_FIVE_TO_ZERO_SKULLS", 100.0f);
		}
		
		cameramgr.Shake();
		
		ChimneyBehaviour chimney = GameObject.FindGameObjectWithTag("chimney").GetComponent<ChimneyBehaviour>();
		SpawnCharacter("Goon", chimney.transform.position);
		GoonBehaviour goon = levelcharacters["Goon"] as GoonBehaviour;
		ButlerBehaviour butler = levelcharacters["Butler"] as ButlerBehaviour;
		GirlBehaviour girl = levelcharacters["Girl"] as GirlBehaviour;
		
		butler.inIdleLoop = false;
		goon.transform.rotation = chimney.transform.rotation;
		goon.transform.position = new Vector3(-6, 0, 5);
		
		butler._machine.changeState<TurnState>(new object[]{goon.transform.position, 0.1f, true});
		
		SpawnItem("Chest", goon.transform.position, "Chest");
		// Picks up the chest just spawned by its tag and carries it on the goon at zero local
		// offset.
		ChestBehaviour chest = GameObject.FindGameObjectWithTag("chest").GetComponent<ChestBehaviour>();
		chest.transform.parent = goon.transform;
		chest.transform.rotation = goon.transform.rotation;
		chest.transform.localPosition = Vector3.zero;
		// Marked walkable and followed by a rescan, so the graph built by BuildGraph takes the
		// chest into account.
		chest.b_walkable = true;
		BuildGraph.instance.DynamicScan();
		
	    yield return new WaitForSeconds(0.2f);
		
		GameManager.instance.PlayClip("Characters/BUTLER/BUTLER_Trapped", false);
		// After the short wait, the goon is moved from its temporary spot to the chimney's anchor.
		goon.transform.position = chimney.anchorPosition;
		
		butler.SetLoopAnimation("KO");
		butler.PlaySoundClip(GLOBALS.KOCLIP, false);
		
		butler.DisplayFloatingText("FT_END_GAME");
		goon.DisplayFloatingText("FT_END_GAME");
		
		goon._machine.changeState<TimedAnimateState>(new object[]{"ChimneyOut", GLOBALS.ALERTCLIP});
		
		chest.PlayAnimation("chimneyout");
		
		// Runs once the ChimneyOut state ends. It drops a key above the butler, unparents the
		// chest from the goon and moves it onto the butler with its end animation.
		goon._machine.AddToQueue<CustomActionState>(new object[]{new System.Action(delegate {
			
			// spawn her key
			Instantiate(Resources.Load("Prefabs/Items/Key"), butler.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
			
			girl._machine.changeState<SurprisedState>();
			girl.DisplayFloatingText("FT_SURPRISED");
			
			chest.transform.parent = null;
			chest.transform.eulerAngles = Vector3.zero;
			chest.transform.position = butler.transform.position;
			chest.PlayAnimation("end");
			butler.GetComponent<Animator>().SetTrigger("GameEnd");
		})});
		
		goon._machine.AddToQueue<TimedLoopState>(new object[]{"KO", GLOBALS.KOCLIP});
		
		yield return new WaitForSeconds(3.0f);
		
		goon.DoFearSound();
		goon._machine.changeState<TimedAnimateState>(new object[]{"Scared"});
		
		goon._machine.AddToQueue<CustomActionState>(new object[]{new System.Action(delegate {
			goon.DisplayFloatingText("FT_END_GAME_EXIT");
			butler.DisplayFloatingText("FT_IN_CHEST");
			girl._machine.changeState<TimedAnimateState>(new object[]{"GetBunny", "_Hug"});
			girl.DisplayFloatingText("FT_END_GAME");
		})});
		
		goon._machine.AddToQueue<DashState>(new object[]{GetRoomExit().anchorPosition, 2.0f});
		goon._machine.AddToQueue<CustomActionState>(new object[]{new System.Action(delegate {
			// Keeps the victory menu from being scheduled twice if this action runs again while
			// the first call is still pending.
			if (!GameManager.instance.IsInvoking("OpenVictoryMenu"))
			{
				GameManager.instance.Invoke("OpenVictoryMenu", 2.0f);
			}
		})});
	}
	
	private void HandleItemThrownEndedEvent(ItemBehaviour item)
	{
		// Items whose throw ends at a z of -9 or less are removed from play.
		if (item.transform.position.z <= -9.0f)
		{
			DestroyItem(item);
		}
	}
	
	private void HandleShootingTentacleHitByArrowEvent(ItemBehaviour item)
	{
		// Below four skulls, an arrow hitting the shooting tentacle makes the flicking tentacle
		// throw reflectingobject2, if present, toward (-5, 0, -10). That z is past the -9 cutoff
		// in HandleItemThrownEndedEvent, so if the throw ends there the item is destroyed.
		if (m_currentSkulls < 4 && GameObject.Find("reflectingobject2") != null)
		{
			flickingTentacle.StartFlickingItem(GameObject.Find("reflectingobject2").GetComponent<ItemBehaviour>(), new Vector3(-5, 0, -10));
		}
	}
	
	public override void StartIdleMusic(CharacterBehaviour character)
	{
		// Skipped outside level scenes and during the final scare; after that, every character in
		// levelcharacters must be in its idle loop.
		if (!GameManager.instance.IsInALevelScene() || state == WMLevelState.finalscare) return;

		bool allCharsInIdle = true;
		foreach (KeyValuePair<string, CharacterBehaviour> kvp in levelcharacters)
		{
			if (!kvp.Value.inIdleLoop)
			{
				allCharsInIdle = false;
			}
		}
		
		if (allCharsInIdle)
		{
			string characterIdleTrack = character.GetIdleMusicTrack();
			// The last path segment of the track, for example c for a/b/c, is compared with the
			// clip on the idle music channel.
			string[] trackTokens = characterIdleTrack.Split(new char[] { '/' });
			
			string soundChannelLoop = GameManager.instance.GetSoundChannelClip("CharacterIdleMusicChannel");
			 if (soundChannelLoop.Length > 1) return;     // there is a track currently looping
			
			if (trackTokens[trackTokens.Length-1] != soundChannelLoop)
			{
				GameManager.instance.PlayCharacterIdleMusic(characterIdleTrack, true);
			}
		}
	}
	
}
