/*
 * Plays a cutscene scene and moves on either when the background music has run plus 1.5 seconds or
 * when the player holds a finger down for one second. Finger down starts a stopwatch and finger up
 * stops it and refills the progress disk's cutoff. FixedUpdate advances both stopwatches, drives
 * the disk fill and triggers the load. Start picks the next scene from the loaded scene's name.
 */
using System;
using UnityEngine;

public class WaywardCutsceneManager : MonoBehaviour {
	private bool loadingNextScene;
	private GameObject m_progressDisk;
	public Texture progressDiskTexture;
	private FloatingTextManager TextManager;
	private string nextLevel = "1-1";
	private StopWatch m_stopwatch = new StopWatch();
	private StopWatch m_VODurationWatch = new StopWatch();
	private float m_VODuration = 30f;

	private void OnEnable() {
		FingerGestures.OnFingerUp += HandleFingerGesturesFingerUp;
		FingerGestures.OnFingerDown += HandleOnFingerDown;
	}

	private void OnDisable() {
		FingerGestures.OnFingerUp -= HandleFingerGesturesFingerUp;
		FingerGestures.OnFingerDown -= HandleOnFingerDown;
	}

	private void Start() {
		this.TextManager = GameManager.instance.GetComponent<FloatingTextManager>();
		m_progressDisk = GameObject.Find("ProgressDisk");
		m_progressDisk.renderer.material.SetFloat("_Cutoff", 1f);
		
		m_stopwatch.Stop();
		m_stopwatch.Reset();

		// The world number is the single character at index 15 of the scene name; for example,
		// world 3 in an "end" scene gives "Cinematic_World4Open", otherwise "3-1".
		int world = int.Parse(Application.loadedLevelName[15].ToString());

		if(Application.loadedLevelName.ToLower().Contains("end") && world == 5) {
			nextLevel = "CreditsScene";
		} else if(Application.loadedLevelName.ToLower().Contains("end")) {
			nextLevel = "Cinematic_World" + (world + 1) + "Open";
		} else {
			nextLevel = world + "-1";
		}

		m_VODuration = GameManager.instance.PlayBGMusic() + 1.5f;
		m_VODurationWatch.Start(false);
	}

	private void HandleFingerGesturesFingerUp(int fingerIndex, Vector2 fingerPos, float duration) {
		m_stopwatch.Stop();
		m_progressDisk.renderer.material.SetFloat("_Cutoff", 1f);
	}

	private void HandleOnFingerDown(int fingerIndex, Vector2 fingerPos) {
		m_stopwatch.Start(false);
	}

	private void FixedUpdate() {
		m_stopwatch.Update();
		m_VODurationWatch.Update();

		// Both triggers can fire on the same or later fixed steps, so LoadNextScene ignores every
		// call after the first.
		if(m_VODurationWatch.RetrieveTimeElapsed() >= m_VODuration) {
			LoadNextScene();
		}

		if(!m_stopwatch.IsPaused()) {
			// InverseLerp clamps the elapsed hold time to 0..1, so a half-second hold sets the
			// cutoff to 0.5.
			m_progressDisk.renderer.material.SetFloat("_Cutoff", Mathf.InverseLerp(0f, 1f, m_stopwatch.RetrieveTimeElapsed()));

			if(m_stopwatch.RetrieveTimeElapsed() >= 1f) {
				LoadNextScene();
			}
		}
	}

	public void LoadNextScene() {
		if(loadingNextScene) {
			return;
		}

		loadingNextScene = true;

		if(nextLevel == "WaywardMainMenu") {
			GameManager.instance.OpenMenu();
		} else {
			GameManager.instance.LoadAsyncLevel(nextLevel);
		}
	}

	private void OnGUI() {
		if(TextManager != null) {
			Rect position = new Rect(12f, Screen.height - 48, 500f, 100f);
			string text = "Hold Mouse Button To Skip";
			// The same text is drawn twice in one rect, style 1 first and then white style 0 over
			// it.
			GUI.Label(position, text, this.TextManager.Skin.customStyles[1]);
			this.TextManager.Skin.customStyles[0].normal.textColor = Color.white;
			GUI.Label(position, text, this.TextManager.Skin.customStyles[0]);
		}
	}
}
