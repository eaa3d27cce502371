using System;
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
	/// The menu camera, the worlds W1..W5 each with a Characters child, and the manor.
	/// </summary>
	private static void MainMenu()
	{
		MainCamera(typeof(Animator), typeof(WaywardMainMenuCameraBehaviour));
		for (int world = 1; world <= 5; world++)
		{
			Prefabs.Child(new GameObject("W" + world), "Characters");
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
	/// A level: the main camera over the floor grid, LevelManager with the level's script, the grid.
	/// </summary>
	private static void Level(Type script)
	{
		GameObject camera = MainCamera(typeof(Animator), typeof(CameraManager));
		camera.transform.position = new Vector3(9.5f, 14f, -4.5f);
		camera.transform.eulerAngles = new Vector3(45f, 0f, 0f);
		new GameObject("LevelManager", script);
		new GameObject("BuildGraph", typeof(BuildGraph));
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
