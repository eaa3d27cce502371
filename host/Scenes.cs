using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The scenes the scripts load, each holding only what the scripts look up by name, tag or component,
/// plus what the host's place command queued for it.
/// </summary>
static class Scenes
{
	#region Register
	public static void Register()
	{
		Add("LogoScene", () => new GameObject("LogoScreen", typeof(LogoScreenBehaviour)));
		Add("WaywardMainMenu", MainMenu);
		Add("LoadingScene", () => { });
		for (int world = 1; world <= 5; world++)
		{
			Add("Cinematic_World" + world + "Open", Cinematic);
			Add("Cinematic_World" + world + "End", Cinematic);
		}
		Add("CreditsScene", Credits);
		foreach (Type script in typeof(LevelBehaviour).Assembly.GetTypes())
		{
			Match match = Regex.Match(script.Name, @"^w(\d)l(\d)Behaviour$");
			if (match.Success && script.IsSubclassOf(typeof(LevelBehaviour)))
			{
				Add(match.Groups[1].Value + "-" + match.Groups[2].Value, () => Level(script));
			}
		}
	}

	/// <summary>
	/// Whether the name has the form of a level, "world-level".
	/// </summary>
	public static bool IsLevelName(string scene)
	{
		return Regex.IsMatch(scene, @"^\d-\d$");
	}

	private static void Add(string scene, Action build)
	{
		Player.RegisterScene(scene, () =>
		{
			build();
			Host.AddPlaced(scene);
		});
	}
	#endregion

	#region Builders
	/// <summary>
	/// The menu camera (its stage clips end by fading the menu in; a world's clip first shows that world's stage), the
	/// worlds W1..W5 each with a Characters child, and the manor.
	/// </summary>
	private static void MainMenu()
	{
		Animator animator = MainCamera(typeof(Animator), typeof(WaywardMainMenuCameraBehaviour)).GetComponent<Animator>();
		for (int world = 1; world <= 5; world++)
		{
			Prefabs.Child(new GameObject("W" + world), "Characters");
			animator.AddEvent("W" + world, 1f, "AE_PrepareMenuStagePrefab");
		}
		foreach (string stage in new[] { "MainMenu", "WorldSelect", "W1", "W2", "W3", "W4", "W5", "ExitPrompt", "Options" })
		{
			animator.AddEvent(stage, 1f, "AE_FadeInMenu");
		}
		new GameObject("Manor_scene");
	}

	/// <summary>
	/// The skip progress disk (its material's _Cutoff shows how long the button is held).
	/// </summary>
	private static void Cinematic()
	{
		new GameObject("ProgressDisk", typeof(MeshRenderer));
	}

	/// <summary>
	/// The credits roll and a camera that sees the lines pass.
	/// </summary>
	private static void Credits()
	{
		MainCamera();
		new GameObject("Credits", typeof(CreditsSceneBehaviour)).GetComponent<CreditsSceneBehaviour>().creditSkin = new GUISkin();
	}

	/// <summary>
	/// A level: the main camera over the floor grid, LevelManager with the level's script, the grid with the floor
	/// under its cells (a solid box tagged "floor", top where the items stand).
	/// </summary>
	private static void Level(Type script)
	{
		GameObject camera = MainCamera(typeof(Animator), typeof(CameraManager));
		camera.transform.position = new Vector3(9.5f, 14f, -4.5f);
		camera.transform.eulerAngles = new Vector3(45f, 0f, 0f);
		GameObject manager = new GameObject("LevelManager", script);
		BuildGraph grid = new GameObject("BuildGraph", typeof(BuildGraph)).GetComponent<BuildGraph>();
		GameObject floor = new GameObject("Floor", typeof(BoxCollider));
		floor.tag = "floor";
		floor.transform.parent = grid.transform;
		floor.transform.position = grid.origin + new Vector3((grid.width - 1) * 0.5f, -1f, (grid.height - 1) * 0.5f);
		floor.GetComponent<BoxCollider>().size = new Vector3(grid.width, 1f, grid.height);
		if (script == typeof(w5l7Behaviour))
		{
			TentacleRoom(manager.GetComponent<w5l7Behaviour>());
		}
	}

	/// <summary>
	/// Level 5-7's own content: the Butler and the Girl by their standing points, the chimney and the exit, the three
	/// tentacles with the spot they move, slam and shoot at, and the six item slots; the lists the level's inspector
	/// holds give per skull count the item, its slot and the tentacle whose move drops it.
	/// </summary>
	private static void TentacleRoom(w5l7Behaviour level)
	{
		Host.Instantiate("Prefabs/Actors/Butler", new Vector3(9f, 0f, 10f));
		Host.Instantiate("Prefabs/Tools/Point", new Vector3(9f, 0f, 10f), "ButlerStandingPoint");
		Host.Instantiate("Prefabs/Actors/Girl", new Vector3(13f, 0f, 6f));
		Host.Instantiate("Prefabs/Tools/Point", new Vector3(13f, 0f, 8f), "GirlStandingPoint");
		Host.Instantiate("Prefabs/Items/Chimney", new Vector3(3f, 0f, 12f));
		Host.Instantiate("Prefabs/Items/CharacterExit", new Vector3(16f, 0f, 12f));
		GameObject spot = Host.Instantiate("Prefabs/Tools/Point", new Vector3(4f, 0f, 6f), "Spot");
		level.itemSpawnLocationList = Enumerable.Range(0, 6).Select(i => Host.Instantiate("Prefabs/Tools/Point", new Vector3(5f + i, 0f, 3f), "Slot" + i)).ToList();
		level.itemSpawnNameList = new List<string> { "Bumper", "Bumper", "ReflectingObject", "Bumper", "Bumper", "Bumper" };
		level.itemSpawnTentacles = Enumerable.Range(0, 6).Select(i => (w5l7Behaviour.Tentacle)(i % 3)).ToList();
		Host.Instantiate("Prefabs/Items/TentacleMoving", new Vector3(4f, 0f, 4f)).GetComponent<TentacleMovingBehaviour>().waypoints = new List<GameObject> { spot };
		Host.Instantiate("Prefabs/Items/TentacleSlamming", new Vector3(16f, 0f, 4f)).GetComponent<TentacleSlammingBehaviour>().slamPositions = new List<GameObject> { spot };
		Host.Instantiate("Prefabs/Items/TentacleShooting", new Vector3(2f, 0f, 8f)).GetComponent<TentacleShootingBehaviour>().m_Targets = new List<GameObject> { spot, level.itemSpawnLocationList[0] };
	}

	private static GameObject MainCamera(params Type[] components)
	{
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
		foreach (Type component in components)
		{
			camera.AddComponent(component);
		}
		return camera;
	}
	#endregion
}
