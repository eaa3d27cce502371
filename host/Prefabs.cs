using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The Resources prefabs the scripts instantiate and then use for more than art. Items and characters follow
/// one rule, Prefabs/Items/X and Prefabs/Actors/X: component XBehaviour, tag x (characters: "character"),
/// a model child named like the item ID, a child "anchor"; with the exceptions the scripts show.
/// </summary>
static class Prefabs
{
	#region Fields
	private const string Ghost = "Prefabs/Particles/GhostParticles/";

	/// <summary>The registered paths.</summary>
	public static readonly HashSet<string> Paths = new HashSet<string>();

	/// <summary>Tags other than the lowercased name.</summary>
	private static readonly Dictionary<string, string> s_tags = new Dictionary<string, string>
	{
		{ "Glove", "boxingglove" }, { "GloveSwitch", "lever" }, { "WallHangingObstacle", "wallhangingobject" },
		{ "TentacleFlicking", "tentacle" }, { "TentacleMoving", "tentacle" }, { "TentaclePunching", "tentacle" },
		{ "TentacleShooting", "tentacle" }, { "TentacleSlamming", "tentacle" },
	};

	/// <summary>Items characters walk onto or that fly through them: trigger colliders.</summary>
	private static readonly string[] s_triggers = { "Arrow", "CharacterExit", "FallingBottle", "MouseTrap", "PressurePlate", "Puddle", "ScareBarrier", "TikiSpitball" };

	/// <summary>Items on the floor that characters walk onto: their cells stay walkable.</summary>
	private static readonly string[] s_walkable = { "MouseTrap", "PressurePlate", "Puddle", "ScareBarrier" };

	/// <summary>The Animator states the scripts ask a character for: {state, bool that leads to it}, then the entry state.</summary>
	private static readonly Dictionary<string, string[]> s_states = new Dictionary<string, string[]>
	{
		{ "Dad", new[] { "IdleChair", "Sit", "Idle" } },
		{ "Twin", new[] { "CandyLoop", "EatCandy", "Idle" } },
	};

	/// <summary>
	/// The beats whose clip ends (1 s) with AE_AnimationEnded(beat), per character ("*": every character): the beats of
	/// the TimedAnimateStates the scripts queue, Mom's scream and the servant butler's candle lighting, whose states wait for it.
	/// </summary>
	private static readonly Dictionary<string, string[]> s_beatEnds = new Dictionary<string, string[]>
	{
		{ "*", new[] { "Marbles", "Scold" } },
		{ "Girl", new[] { "Laugh", "Serve", "GetBunny" } },
		{ "Mom", new[] { "TaDa", "Scream" } },
		{ "Twin", new[] { "Laugh", "Spank" } },
		{ "Brat", new[] { "Spank" } },
		{ "Dad", new[] { "Scared" } },
		{ "TentacleButler", new[] { "Tentacle" } },
		{ "Goon", new[] { "Alert", "ChimneyOut", "Scared" } },
		{ "Butler", new[] { "Laugh" } },
		{ "ServantButler", new[] { "CandleOn" } },
	};

	/// <summary>The other clip events of the characters' beats and loops (a loop sends them every cycle).</summary>
	private static readonly (string character, string state, float time, string function)[] s_clipEvents =
	{
		("ServantButler", "CandleOn", 0.5f, "AE_LightCandle"),
		("Dad", "IdleChair", 0.25f, "AE_GrabbedDrink"),
		("Dad", "IdleChair", 0.75f, "AE_PutDownDrink"),
		("Dad", "Dance", 0.5f, "AE_TriggerDanceEvent"),
		("Mom", "Scream", 0.5f, "AE_ScreamShockwave"),
		("Mom", "Scream", 0.5f, "AE_ScreamEvent"),
		("Twin", "PullSwitch", 0.5f, "AE_PullSwitch"),
	};

	/// <summary>Items the scripts move through their rigidbody, and the sliding broom: a body lets them meet what they run into.</summary>
	private static readonly string[] s_bodies = { "Arrow", "Broom", "Cat", "Chest", "FallingBottle", "FlappingObject", "HorizontalBottle", "MovingCart", "Powderkeg", "Rat", "TikiSpitball", "Vanity", "Vase", "WallHangingObstacle" };

	/// <summary>Children the scripts find by path; "#" stands for the model child.</summary>
	private static readonly Dictionary<string, string[]> s_children = new Dictionary<string, string[]>
	{
		{ "BleedingWall", new[] { "BloodParticleFX" } },
		{ "CandyBarrel", new[] { "AnchorBlue", "AnchorPink", "#/candy_bucket/barrel_grp/barrel", "#/candy_bucket/barrel_grp/candyCane3", "#/candy_bucket/barrel_grp/candyCane4" } },
		{ "Chimney", new[] { "GOON" } },
		{ "DrinkTable", new[] { "#/table/cup", "DrinkTableEntrance", "anchor/chairEntrance" } },
		{ "FallingBottle", new[] { "halo/Plane" } },
		{ "Filth", new[] { "puddle" } },
		{ "Punchbowl", new[] { "#/liquid" } },
		{ "RatHole", new[] { "FakeRat" } },
		{ "TentacleShooting", new[] { "#/anim_grp/joint1/joint2/joint3/joint4/joint5/joint6/joint7/joint8/joint9/joint10/joint11" } },
		{ "Tiki", new[] { "#/root/hip1/spine/joint11/joint12/joint13/Fire1", "#/root/hip1/spine/joint14/joint15/joint16/Fire2", "#/root/hip1/spine/neck/jaw/bottom_lip/Fire3", "#/base/Fire4" } },
		{ "TikiSpitball", new[] { "SpiritSpitBall" } },
		{ "VaseDispenser", new[] { "jugspawn" } },
		{ "WaterBarrel", new[] { "#/barrel/liquid2", "#/barrel/ladle_anim/ladle/liquid3" } },
		{ "Mom", new[] { "R:mother" } },
	};
	#endregion

	#region Register
	public static void Register()
	{
		Paths.Clear();
		Add("Prefabs/GameManager", GameManagerPrefab);
		Add("Prefabs/Tools/SoundChannel", () => Channel("SoundChannel", false));
		Add("Prefabs/Tools/CutSceneManager", () => new GameObject("CutSceneManager", typeof(WaywardCutsceneManager)));
		Add("Prefabs/Interface/HUD Camera", HudCamera);
		Add("Prefabs/Doodads/FloatingSkull", FloatingSkull);
		Add("Prefabs/Doodads/Shockwave", () => new GameObject("Shockwave", typeof(ShockwaveBehaviour)));
		foreach (HUDBehaviour.HUDSkullType type in new[] { HUDBehaviour.HUDSkullType.normal, HUDBehaviour.HUDSkullType.good, HUDBehaviour.HUDSkullType.evil })
		{
			Add(Ghost + "SkullParticle" + type, () => SkullParticle(type));
		}
		Add(Ghost + "MousePointer", MousePointer);
		Add(Ghost + "ClickableSmokePlane", () => new GameObject("ClickableSmokePlane", typeof(MeshRenderer), typeof(AnimateSpriteSheet)));
		Add(Ghost + "GhostItemFX", GhostItemFX);
		foreach (Type type in typeof(ItemBehaviour).Assembly.GetTypes().Where(t => !t.IsAbstract && t.Name.EndsWith("Behaviour")))
		{
			string name = type.Name.Substring(0, type.Name.Length - "Behaviour".Length);
			if (type.IsSubclassOf(typeof(ItemBehaviour)))
			{
				Add("Prefabs/Items/" + name, () => Item(type, name));
			}
			else if (type.IsSubclassOf(typeof(CharacterBehaviour)))
			{
				Add("Prefabs/Actors/" + name, () => Actor(type, name));
			}
		}
		// Items the scripts spawn under another name.
		Add("Prefabs/Items/Spine", () => Item(typeof(ArrowBehaviour), "Spine", item => ((ArrowBehaviour)item).b_tentacleSpine = true));
		Add("Prefabs/Items/Spitball", () => Item(typeof(TikiSpitballBehaviour), "Spitball"));
		Add("Prefabs/Items/Jug", () => Item(typeof(VaseBehaviour), "Jug", item => ((VaseBehaviour)item).type = VaseBehaviour.VaseType.jug));
		Add("Prefabs/Items/FlickingTentacle", () => Item(typeof(TentacleFlickingBehaviour), "FlickingTentacle"));
		// Items as a level's inspector sets them up, for place: the hole the rat starts in, a stage-2 candle, and a cat
		// bell that calls the cat window placed before it.
		Add("Prefabs/Items/RatHoleWithRat", () => Item(typeof(RatHoleBehaviour), "RatHoleWithRat", item => ((RatHoleBehaviour)item).hasRat = true));
		Add("Prefabs/Items/LightStage2", () => Item(typeof(LightBehaviour), "LightStage2", item => { ((LightBehaviour)item).b_stage1 = false; ((LightBehaviour)item).b_stage2 = true; }));
		Add("Prefabs/Items/CatBell", () => Item(typeof(CatBellBehaviour), "CatBell", item => ((CatBellBehaviour)item).catWindow = GameObject.FindWithTag("catwindow")));
		// An empty transform, for place: the points level scripts find by name (5-7's ButlerStandingPoint, GirlStandingPoint).
		Add("Prefabs/Tools/Point", () => new GameObject("Point"));
		// Scene content no script loads, for place: the test menus and the Scaleform render-to-texture sample.
		Add("Prefabs/Tools/TestMenus", () => new GameObject("TestMenus", typeof(MainMenuBehaviour), typeof(MenuBehaviour)));
		Add("Prefabs/Tools/RenderTextureCamera", RenderTextureCamera);
		// Level scene content, for place: a camera trigger zone and a light that turns to the camera.
		Add("Prefabs/Tools/CameraTrigger", CameraTrigger);
		Add("Prefabs/Doodads/BillboardLight", () => new GameObject("BillboardLight", typeof(Light), typeof(BillboardLight)));
	}

	private static void Add(string path, Func<GameObject> build)
	{
		Paths.Add(path);
		Player.RegisterPrefab(path, build);
	}
	#endregion

	#region Items and characters
	/// <summary>
	/// An item of the class: tag, collider (and rigidbody where moved by it), anchor, the model child named like
	/// the item ID (with Animation and Animator), and the children its script finds.
	/// </summary>
	private static GameObject Item(Type type, string name, Action<ItemBehaviour> setup = null)
	{
		string kind = type.Name.Substring(0, type.Name.Length - "Behaviour".Length);
		GameObject go = new GameObject(name);
		go.tag = s_tags.ContainsKey(kind) ? s_tags[kind] : kind.ToLower();
		ItemBehaviour item = (ItemBehaviour)go.AddComponent(type);
		if (setup != null)
		{
			setup(item);
		}
		Collider collider = kind == "Lollipop" ? (Collider)go.AddComponent<CapsuleCollider>() : go.AddComponent<BoxCollider>();
		collider.isTrigger = s_triggers.Contains(kind);
		item.b_walkable = s_walkable.Contains(kind);
		if (s_bodies.Contains(kind))
		{
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
		}
		if (go.tag == "tentacle")
		{
			go.AddComponent<Animator>();
		}
		// Characters use an item from its anchor one unit in front (its own cell is blocked): MomTryOnDress walks Mom one unit
		// into the dress and back out. The glove switch makes its own anchor half a unit in front.
		if (kind != "GloveSwitch")
		{
			Child(go, "anchor").transform.localPosition = Vector3.forward;
		}
		// The model child is named by the item ID the item's Start will set (m_itemID is protected).
		item.SetItemID();
		string model = (string)typeof(ItemBehaviour).GetField("m_itemID", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);
		GameObject modelChild = Child(go, model);
		modelChild.AddComponent<Animation>();
		modelChild.AddComponent<Animator>();
		AddChildren(go, kind, model);
		if (kind == "CandyBarrel")
		{
			Child(go, model + "/candy_bucket/barrel_grp/barrel").renderer.materials = new Material[] { new Material(), new Material() };
			// The twins eat side by side in front of the barrel, each turned to face it (LeadToAnchor turns along the anchor).
			Child(go, "AnchorBlue").transform.localPosition = new Vector3(1f, 0f, 1f);
			Child(go, "AnchorPink").transform.localPosition = new Vector3(-1f, 0f, 1f);
			Child(go, "AnchorBlue").transform.localEulerAngles = Child(go, "AnchorPink").transform.localEulerAngles = new Vector3(0f, 180f, 0f);
		}
		if (kind == "DrinkTable")
		{
			// Dad walks to the chair's entrance, turns to the chair at the anchor and steps into it.
			Child(go, "anchor/chairEntrance").transform.localPosition = Vector3.forward;
		}
		return go;
	}

	/// <summary>
	/// A character of the class (its required components come with it), tagged "character", its Animator knowing the
	/// states the scripts ask for and the clip events.
	/// </summary>
	private static GameObject Actor(Type type, string name)
	{
		GameObject go = new GameObject(name, type);
		go.tag = "character";
		AddChildren(go, name, null);
		Animator animator = go.GetComponent<Animator>();
		string[] states;
		if (s_states.TryGetValue(name, out states))
		{
			animator.AddState(states[0], states[1]);
			animator.AddState(states[2]);
		}
		foreach (string beat in s_beatEnds["*"].Concat(s_beatEnds.ContainsKey(name) ? s_beatEnds[name] : new string[0]))
		{
			animator.AddEvent(beat, 1f, "AE_AnimationEnded", beat);
		}
		foreach (var e in s_clipEvents.Where(e => e.character == name))
		{
			animator.AddEvent(e.state, e.time, e.function);
		}
		return go;
	}

	private static void AddChildren(GameObject go, string kind, string model)
	{
		if (s_children.ContainsKey(kind))
		{
			foreach (string path in s_children[kind])
			{
				Child(go, path.Replace("#", model));
			}
		}
	}

	/// <summary>
	/// The child at the path ("a/b/c"), made where missing, each part with a MeshRenderer.
	/// </summary>
	public static GameObject Child(GameObject parent, string path)
	{
		Transform at = parent.transform;
		foreach (string part in path.Split('/'))
		{
			Transform next = at.Find(part);
			if (next == null)
			{
				next = new GameObject(part, typeof(MeshRenderer)).transform;
				next.parent = at;
			}
			at = next;
		}
		return at.gameObject;
	}
	#endregion

	#region Game manager, sound, cutscene
	/// <summary>
	/// GameManager with its HUD, caption manager (a skin of two custom styles) and the two music channels.
	/// </summary>
	private static GameObject GameManagerPrefab()
	{
		GameObject go = new GameObject("GameManager", typeof(GameManager), typeof(HUDBehaviour), typeof(FloatingTextManager));
		HUDBehaviour hud = go.GetComponent<HUDBehaviour>();
		hud.skullsTexture = new Texture2D();
		hud.m_HUDlinesTexture = new Texture2D();
		GUISkin skin = new GUISkin();
		skin.customStyles = new GUIStyle[] { new GUIStyle(), new GUIStyle() };
		go.GetComponent<FloatingTextManager>().Skin = skin;
		Channel("MusicSourceChannel", true).transform.parent = go.transform;
		Channel("CharacterIdleMusicChannel", true).transform.parent = go.transform;
		return go;
	}

	private static GameObject Channel(string name, bool music)
	{
		GameObject go = new GameObject(name, typeof(SoundChannelBehaviour));
		go.GetComponent<SoundChannelBehaviour>()._MusicSource = music;
		return go;
	}
	#endregion

	#region Samples
	/// <summary>
	/// A camera drawing into a RenderTexture, with the render movie RenderTextureDemo (MyRTT) and TextureInSwf.
	/// </summary>
	private static GameObject RenderTextureCamera()
	{
		GameObject go = new GameObject("RenderTextureCamera", typeof(Camera), typeof(MyRTT), typeof(TextureInSwf));
		go.GetComponent<Camera>().targetTexture = new RenderTexture();
		go.GetComponent<MyRTT>().MovieClassName = "RenderTextureDemo";
		go.GetComponent<MyRTT>().SwfName = "RenderTextureDemo.swf";
		return go;
	}
	#endregion

	#region Camera
	/// <summary>
	/// A unit trigger box with CameraTriggerBehaviour: the first character to walk in cues the camera.
	/// </summary>
	private static GameObject CameraTrigger()
	{
		GameObject go = new GameObject("CameraTrigger", typeof(CameraTriggerBehaviour));
		go.AddComponent<BoxCollider>().isTrigger = true;
		return go;
	}
	#endregion

	#region HUD and skulls
	/// <summary>
	/// The HUD camera with the ghost skulls skull1..6 and the butler skulls butlerskull1..6.
	/// </summary>
	private static GameObject HudCamera()
	{
		GameObject go = new GameObject("HUD Camera");
		for (int i = 1; i <= 6; i++)
		{
			Skull(Child(go, "skull" + i));
			Skull(Child(go, "butlerskull" + i));
		}
		return go;
	}

	/// <summary>
	/// A skull model: Animation, SkullScript, the jaw and skull parts.
	/// </summary>
	private static void Skull(GameObject skull)
	{
		skull.AddComponent<Animation>();
		skull.AddComponent<SkullScript>();
		Child(skull, "R:jaw/R:pSphere6");
		Child(skull, "R:skull1");
	}

	private static GameObject FloatingSkull()
	{
		GameObject go = new GameObject("FloatingSkull", typeof(FloatingSkullBehaviour));
		GameObject skull = Child(go, "skull");
		skull.AddComponent<Animation>();
		Child(skull, "R:jaw/R:pSphere6");
		Child(skull, "R:skull1");
		return go;
	}

	/// <summary>
	/// The particle that carries a skull of the type to the meter.
	/// </summary>
	private static GameObject SkullParticle(HUDBehaviour.HUDSkullType type)
	{
		GameObject go = new GameObject("SkullParticle" + type, typeof(GhostSkullParticle));
		go.GetComponent<GhostSkullParticle>().skulltype = type;
		return go;
	}

	/// <summary>
	/// An item's ghost effects, with the mouse-over effect child.
	/// </summary>
	private static GameObject GhostItemFX()
	{
		GameObject go = new GameObject("GhostItemFX");
		Child(go, "ItemMouseOverFX");
		return go;
	}

	/// <summary>
	/// The ghost cursor: a trail and the fire, click and ghost loop particles.
	/// </summary>
	private static GameObject MousePointer()
	{
		GameObject go = new GameObject("MousePointer", typeof(MousePointerBehaviour), typeof(TrailRenderer));
		foreach (string part in new[] { "fireMid", "ClickParticles", "GhostLoop" })
		{
			Child(go, part).AddComponent<ParticleSystem>();
		}
		return go;
	}
	#endregion
}
