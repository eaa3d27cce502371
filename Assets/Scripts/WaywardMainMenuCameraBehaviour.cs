/*
 * Drives the main-menu camera and the 3D scenery behind the Scaleform menu. It runs a roughly
 * two-second black fade in OnGUI, and only after that creates the menu movie in Update. Menu
 * screen changes arrive through the GoTo methods. MoveToStage fires an Animator trigger named
 * after the stage, fades the menu out and records the stage. AE_PrepareMenuStagePrefab then shows
 * either the manor scene or the one world scene that matches the stage, and pauses the character
 * animators in the hidden world scenes. FixedUpdate moves the menu's alpha toward whichever fade
 * direction is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Scaleform.GFx;

public class WaywardMainMenuCameraBehaviour : SFCamera
{
    public float transitionTime = 2.0f;

    Texture2D blackTexture;
    float blackScreenAlpha = 1.0f;
    [HideInInspector]
    public WaywardMainMenu mainMenu;
    bool createdMenu = false;
    /// <summary>
    /// Its values are also Animator trigger names: "MainMenu", "WorldSelect", "ExitPrompt",
    /// "Options" and "W1" to "W5".
    /// </summary>
    string m_currentStage = "MainMenu";
    GameObject m_manorScene;

    bool b_finishedBlackFadeIn = false;

    /// <summary>
    /// The five world scenes, in order W1 to W5, looked up by name in Start.
    /// </summary>
    List<GameObject> m_menuWorldScenePrefabs = new List<GameObject>();


    public string currentStage
    {
        get { return m_currentStage; }
    }

    public IEnumerator Start()
    {
        blackTexture = Resources.Load("Textures/BlackSquare") as Texture2D;

        // Looks up the scene objects W1 to W5; their names must match the stage names that
        // GoToWorld builds.
        for (int i = 0; i < 5; i++)
        {
            m_menuWorldScenePrefabs.Add(GameObject.Find("W" + (i + 1).ToString()));
        }

        m_manorScene = GameObject.Find("Manor_scene");

        // Runs before any stage change, so the manor shows and every world scene is hidden from
        // the start.
        AE_PrepareMenuStagePrefab();

        WaywardMainMenuCameraBehaviour.SF_SetKey("SCALEFORM_LICENSE_KEY");
        WaywardMainMenuCameraBehaviour.SF_SetTextureCount(500);
        // Key and texture count are set before the base SFCamera start-up runs.
        return base.Start();
    }

    public void GoToWorldSelect()
    {
        MoveToStage("WorldSelect");
        AE_PrepareMenuStagePrefab();
    }
    /// <summary>
    /// Passes through WorldSelect first, so the world stage is reached from world select; when
    /// already on WorldSelect, the first call does nothing. Scene prefabs are not prepared here.
    /// </summary>
    public void GoToWorld(int world)
    {
        MoveToStage("WorldSelect");
        MoveToStage("W" + world.ToString());
    }

    public void GoToMain()
    {
        MoveToStage("MainMenu");
        AE_PrepareMenuStagePrefab();
    }

    public void GoToExitPrompt()
    {
        MoveToStage("ExitPrompt");
        AE_PrepareMenuStagePrefab();
    }
    
    public void GoToOptionsScreen()
    {
        MoveToStage("Options");
        AE_PrepareMenuStagePrefab();
    }

	/// <summary>
	/// Moving to the current stage does nothing, so no trigger fires twice. Otherwise the menu
	/// fades out with clicks off, and the new screen is shown when the fade-out ends.
	/// </summary>
	void MoveToStage(string stage)
	{
		if (m_currentStage == stage)
			return;

		GetComponent<Animator>().SetTrigger(stage);
		FadeOutMenu();
		mainMenu.ButtonsEnabled(false);
		m_currentStage = stage;
		GameEventManager.TriggerMainMenuChangedStage();
	}

	/// <summary>
	/// Reads the world and level from characters 0 and 2 of a name such as "2-3". A level number of
	/// 1 or less loads that world's opening cinematic instead; for example, "1-1" loads
	/// "Cinematic_World1Open".
	/// </summary>
	public void LoadLevel(string level)
	{
		DestroyGameHud();
		GameManager.instance.currentLevel[0] = (int)(char.GetNumericValue(level[0]));
		GameManager.instance.currentLevel[1] = (int)(char.GetNumericValue(level[2]));
		if (GameManager.instance.currentLevel[1] <= 1)
		        GameManager.instance.LoadAsyncLevel("Cinematic_World" + GameManager.instance.currentLevel[0] + "Open");
		else GameManager.instance.LoadAsyncLevel(level);
	}
	

    /// <summary>
    /// The movie is created without running its first frame; the menu registers itself later
    /// through SFIn_OnRegisterSWFCallback.
    /// </summary>
    void CreateGameHud()
    {
        if (mainMenu == null)
        {
            SFMovieCreationParams WaywardManorCP = CreateMovieCreationParams("WaywardMainMenuWOptions.swf");
            WaywardManorCP.IsInitFirstFrame = false;
            this.mainMenu = new WaywardMainMenu(SFMgr, WaywardManorCP, this);
            createdMenu = true;
        }
    }

    public void DestroyGameHud()
    {
        if (this.mainMenu != null) {
			mainMenu.Destroy();
			mainMenu = null;
		}

    }

    public void Update()
    {
        // createdMenu stays true after DestroyGameHud, so the menu is created only once for this
        // camera.
        if (!createdMenu && b_finishedBlackFadeIn)
        {
            CreateGameHud();
        }

        base.Update();
    }

    public void FixedUpdate()
    {
        if (createdMenu && mainMenu != null && mainMenu.displayInfo != null)
        {
            // At 750 per second and a 0.02 s fixed step, alpha changes by 15 each step, so a full
            // fade takes about 17 steps.
            if (mainMenu.Alpha < 254.9 && mainMenu.FadeInMenu)
            {
                mainMenu.Alpha += mainMenu.alphaSpeed * Time.fixedDeltaTime;
            }

            // When this step takes alpha to 0.1 or less, the Alpha setter turns fading in back on.
            if (mainMenu.Alpha > 0.1 && !mainMenu.FadeInMenu)
            {
                mainMenu.Alpha -= mainMenu.alphaSpeed * Time.fixedDeltaTime;
            }
        }
    }

    public void FadeOutMenu()
    {
        mainMenu.FadeInMenu = false;
    }

    public void AE_FadeInMenu()
    {
        mainMenu.FadeInMenu = true;
    }

    public override void OnGUI()
    {
        base.OnGUI();
        if (b_finishedBlackFadeIn)
            return;

        if (blackTexture == null)
            return;

        // Subtracts half of each frame's time, so alpha goes from 1 to 0 in about two seconds,
        // after which the menu can be created.
        blackScreenAlpha -= Mathf.Clamp01(Time.deltaTime / 2.0f);

        if (blackScreenAlpha <= 0)
        {
            b_finishedBlackFadeIn = true;
        }

        GUI.color = new Color(0, 0, 0, blackScreenAlpha);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
    }

    void AE_PrepareMenuStagePrefab()
    {
        switch (currentStage)
        {
            case "W1":
            case "W2":
            case "W3":
            case "W4":
            case "W5":
                // On a world stage, hide the manor and show only the matching world scene.
                m_manorScene.SetActive(false);
            
                foreach (GameObject go in m_menuWorldScenePrefabs)
                {
                    if (go.name != currentStage)
                    {
                        // Character animators in the hidden worlds are set to speed 0, so their
                        // animation stops; the shown world's run at speed 1.
                        foreach (Transform ghost in go.transform.Find("Characters"))
                        {
                            ghost.GetComponent<Animator>().speed = 0;
                        }

                        go.SetActive(false);
                    }
                    else
                    {
                        go.SetActive(true);
                        foreach (Transform ghost in go.transform.Find("Characters"))
                        {
                            ghost.GetComponent<Animator>().speed = 1;
                        }
                    }
                }
                break;

            // Any stage other than a world stage shows the manor and pauses all five world scenes.
            default:
                m_manorScene.SetActive(true);
                foreach (GameObject go in m_menuWorldScenePrefabs)
                {
                    go.SetActive(false);
                    foreach (Transform ghost in go.transform.Find("Characters"))
                    {
                        ghost.GetComponent<Animator>().speed = 0;
                    }

                }
                break;
        }
    }
}
