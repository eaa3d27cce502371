using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Shows each splash screen in turn between fades to and from black, then loads the main menu after
/// the last one.
/// </summary>
public class LogoScreenBehaviour : MonoBehaviour {
	
	private enum BlackScreenState { blackfadeout,idle,blackfadein,black };
	
	private float blackScreenAlpha = 1.0f; // Used to fade to and from black
	private bool b_openingMenu = false;
	private Texture2D blackTexture = null;
	private List<string> m_LogoScreens  = new List<string>(); // Filenames of all splashcreens
	private Camera previousCamera;
	private float m_starttime;
	private Texture2D m_logoTexture;
	private int m_stage = 0; // The current progress of the logoscreens
	
	StopWatch m_watch = new StopWatch();
	
	private BlackScreenState m_blackscreenstate = BlackScreenState.blackfadeout;
	
	// Use this for initialization
	void Start () {	
		blackTexture = Resources.Load("Textures/BlackSquare") as Texture2D;
		
		// Reduces the screen size to its aspect ratio; 768x1024 has a gcd of 256 and gives "3" +
		// "4" = "34".
		int gcd = GameManager.GCD(Screen.height, Screen.width);
		string ratio = (Screen.height/gcd).ToString() + (Screen.width/gcd).ToString();
		
		// A 10:16 screen (reduced to 5:8) uses the 9:16 splash images.
		if(ratio == "58")
			ratio = "916";
		
		// Any ratio without its own images falls back to the 3:4 images.
		if(ratio != "34" && ratio != "916")
			ratio = "34";
		
		// Set the logosplashscreens this menu will have;
		m_LogoScreens.Add(GLOBALS.LOGOSCREENPREFIX + "Moon" + ratio);
		m_LogoScreens.Add(GLOBALS.LOGOSCREENPREFIX + "Author" + ratio);
		m_LogoScreens.Add(GLOBALS.LOGOSCREENPREFIX + "Odd" + ratio);
		
		// Fade to the first screen
		FadeToNextScreen();
	}
	
	void OnEnable() {
        // hooks events:
        FingerGestures.OnFingerUp += HandleOnFingerUp;
        FingerGestures.OnFingerDown += HandleOnFingerDown;
    }
    void OnDisable() {
        // unhooks events:
        FingerGestures.OnFingerUp -= HandleOnFingerUp;
        FingerGestures.OnFingerDown -= HandleOnFingerDown;
    }
	
	int fingerIndex = -1;
	void HandleOnFingerDown( int fingerIndex, Vector2 fingerPos ) {
        this.fingerIndex = fingerIndex;
    }
	
	void HandleOnFingerUp( int fingerIndex, Vector2 fingerPos, float timeHeldDown ) {
        // Ignore other fingers, and input while fading or opening the menu:
        if( fingerIndex != this.fingerIndex || m_blackscreenstate != BlackScreenState.idle || b_openingMenu )
            return;

		m_blackscreenstate = BlackScreenState.blackfadein;
    }
	
	// Fade to the next screen
	void FadeToNextScreen()
	{
		// If the next screen is beyond the list, open the menu
		if(m_stage >= m_LogoScreens.Count)
		{
			OpenMenu();
			return;
		}
		
		// Load the texture of the next logsplashscreen
		m_logoTexture = Resources.Load(m_LogoScreens[m_stage]) as Texture2D;
		m_blackscreenstate = BlackScreenState.blackfadeout;
		// Advanced after loading, so m_stage always points at the next screen to show.
		m_stage++;
	}
	
	void OpenMenu()
	{
		b_openingMenu = true;
		// Keeps the screen black while the menu scene loads.
		m_blackscreenstate = BlackScreenState.black;
		Application.LoadLevel("WaywardMainMenu");
	}
	// Called every fixed framerate frame
	void FixedUpdate () {
		// If the black screen is not idle, it is fading; Do not take input
		if(m_blackscreenstate != BlackScreenState.idle || b_openingMenu)
			return;
		
		m_watch.Update();
		// Each screen stays fully visible for two seconds unless tapped first.
		if(m_watch.RetrieveTimeElapsed() >= GLOBALS.LOGOWAITTIME)
		{
			m_blackscreenstate = BlackScreenState.blackfadein;
		}
	}
	
	void OnGUI()
	{
		GUI.color = Color.white;
		
		if(m_logoTexture != null)
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_logoTexture);
		
		if(blackTexture == null || m_blackscreenstate == BlackScreenState.idle)
			return;
		
		switch(m_blackscreenstate)
		{
		case BlackScreenState.blackfadeout:
			// At most a full step per frame; about two seconds to go from opaque to clear.
			blackScreenAlpha -= Mathf.Clamp01(Time.deltaTime / 2.0f);
			if(blackScreenAlpha <= 0)
			{
				m_blackscreenstate = BlackScreenState.idle;
				// The two-second timer only starts once the screen is fully visible.
				m_watch.Start(false);
			}
			break;
		case BlackScreenState.blackfadein:
			blackScreenAlpha += Mathf.Clamp01(Time.deltaTime / 2.0f);
			if(blackScreenAlpha >= 1.0f)
			{
				FadeToNextScreen();
			}
			break;
		case BlackScreenState.black:
			blackScreenAlpha = 1.0f;
			break;
		}
		
		GUI.color = new Color(0,0,0,blackScreenAlpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
	}
}
