/*
 * Runs the game camera: queued camera moves, a decaying shake, letterboxing, a fade-in from black,
 * and the Scaleform pause menu, victory screen and talkie movies. AddToCamQueue appends a
 * CameraMove and, when idle, NextInQueue freezes the level's actors and locks gestures. StepIn
 * blends from the pose held in previousCamera toward the first step, then schedules PopStep or
 * waits for HandleCamStepEvent. PopStep snaps to the step, drops it and starts the next or calls
 * FinishSequence, which returns to idle, raises OnCamQueueDone and releases the level. Shake
 * writes the shake fields that FixedUpdate consumes, and OnGUI runs the fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CameraManager : SFCamera
{
    public delegate void CamQueueDone();
    /// <summary>
    /// Static, so it is shared by every instance and its subscribers stay attached until they
    /// remove themselves; FinishSequence raises it only when someone is subscribed.
    /// </summary>
    public static event CamQueueDone OnCamQueueDone;

    public delegate void CameraStepEnd(string endtrigger);

    public PauseMenu pauseMenu;
    public VictoryScreen victoryScreen;
    public Talkie talkie;

    public enum CameraState { idle, steppingIn, waitingforHUD, waitingforEvent };
    /// <summary>
    /// NextInQueue sets steppingIn, StepIn sets waitingforEvent for steps that have a camevent, and
    /// FinishSequence is the only place that sets it back to idle.
    /// </summary>
    public CameraState state = CameraState.idle;
    public float m_lockoutAspectRatioX = 16f;
    public float m_lockoutAspectRatioY = 9f;
    private float blackScreenAlpha = 1f;

    private Vector3 m_originPosition;
    private Quaternion m_originQuaternion;
    private float m_shakeDecay;
    private float m_shakeIntensity;

    private Animator m_animator;

    private Texture2D blackTexture = null;
    private bool b_finishedBlackFadeIn = false;

    [HideInInspector]
    List<CameraMove> Steps = new List<CameraMove>();
    public float moveduration = 0.4f;
    /// <summary>
    /// Hidden, disabled camera used only as a snapshot to interpolate from; Camera.CopyFrom also
    /// copies the source transform, which is why StepIn can read the start position and rotation
    /// from this object.
    /// </summary>
    private Camera previousCamera;
    private float m_starttime;

    private bool isPaused;

    private bool b_waitingforHUD;
    private float m_originalScreenX;
    private float m_originalScreenY;

    public IEnumerator Start()
    {
        blackTexture = Resources.Load("Textures/BlackSquare") as Texture2D;

        previousCamera = new GameObject("previousCamera", typeof(Camera)).camera;
        previousCamera.enabled = false;

        previousCamera.CopyFrom(GetComponent<Camera>());

        m_animator = GetComponent<Animator>();

        int GCD = GameManager.GCD(Screen.height, Screen.width);

        // Reduces the resolution to its smallest whole ratio, e.g. 1920x1080 has a GCD of 120,
        // giving 16 and 9.
        m_originalScreenX = Screen.width / GCD;
        m_originalScreenY = Screen.height / GCD;
        // The height term goes in as targetHeight and the width term as targetWidth, so the ratio
        // matches the screen and the first letterbox fills the whole view.
        setLetterBox(m_originalScreenY, m_originalScreenX);

        SF_SetKey("YOUR-SCALEFORM-KEY");
        SF_SetTextureCount(50);

        return base.Start();
    }

    void OnEnable()
    {
        // These events are reached through the GameEventManager type, so each += here needs its
        // matching -= in OnDisable, or a disabled or destroyed camera would still be called.
        GameEventManager.GamePauseEvent += OnPauseEvent;
        GameEventManager.GameUnPauseEvent += OnUnPauseEvent;
        GameEventManager.HUDScareAnimationFinishedEvent += HandleOnHUDAnimationDone;
		GameEventManager.CharStateChangeEvent += HandleCharStateChangeEvent;
    }

    void OnDisable()
    {
        GameEventManager.GamePauseEvent -= OnPauseEvent;
        GameEventManager.GameUnPauseEvent -= OnUnPauseEvent;
        GameEventManager.HUDScareAnimationFinishedEvent -= HandleOnHUDAnimationDone;
		GameEventManager.CharStateChangeEvent -= HandleCharStateChangeEvent;
    }
	
	private void HandleCharStateChangeEvent(CharacterBehaviour character)
	{
	}

    public void OnPauseEvent()
    {
        isPaused = true;

        CreateGameHud();

        // The movie is built once and kept; later pauses call Pause on the existing object until
        // DestroyGameHud clears the field.
        if (pauseMenu == null)
        {
            SFMovieCreationParams movieCP = SFCamera.CreateMovieCreationParams("PauseMenu.swf");
            movieCP.IsInitFirstFrame = false;

            pauseMenu = new PauseMenu(SFCamera.SFMgr, movieCP);
        }
        else
        {
            pauseMenu.Pause();
        }
    }

    public void OnUnPauseEvent()
    {
        isPaused = false;

        GameManager.instance.GameState = GameManager.WMState.Playing;
    }

    private void CreateGameHud()
    {
        GameManager.instance.GameState = GameManager.WMState.InGameMenu;
    }

    public void DestroyGameHud()
    {
        if (pauseMenu != null)
        {
            GameManager.instance.GameState = GameManager.WMState.Playing;
            pauseMenu.Destroy();
            pauseMenu = null;
        }
    }

    public void ShowVictoryScreen()
    {
        // Builds the movie only when none exists, so repeated calls keep one screen;
        // DestroyVictoryScreen nulls the field so the next call builds a fresh one.
        if (victoryScreen == null)
        {
            SFMovieCreationParams movieCP = SFCamera.CreateMovieCreationParams("VictoryScreen.swf");
            movieCP.IsInitFirstFrame = false;
            victoryScreen = new VictoryScreen(SFCamera.SFMgr, movieCP);
        }
    }

    public void DestroyVictoryScreen()
    {
        if (victoryScreen != null)
        {
            victoryScreen.Destroy();
            victoryScreen = null;
        }
    }

    public void ShowTalkie(GameObject talkieGo, string nameplate, Queue<string> talkieHtmlText, Talkie.Portrait portrait)
    {
        if (talkie == null)
        {
            SFMovieCreationParams movieCP = SFCamera.CreateMovieCreationParams("Talkie.swf");
            movieCP.IsInitFirstFrame = false;
            talkie = new Talkie(SFCamera.SFMgr, movieCP, nameplate, talkieHtmlText, portrait, talkieGo);
        }
        else
        {
            talkie.ShowTalkie(nameplate, talkieHtmlText, portrait, talkieGo);
        }
    }

    public void DestroyTalkie()
    {
        if (talkie != null)
        {
            talkie.Destroy();
            talkie = null;
        }
    }


    public bool IsPaused()
    {
        return isPaused;
    }

    private void HandleOnHUDAnimationDone()
    {
        if (b_waitingforHUD)
        {
            b_waitingforHUD = false;
            NextInQueue();
        }

    }


    public void HandleCamStepEvent(string endtrigger)
    {
        if (Steps.Count <= 0)
        {
            return;
        }
        // Triggers are matched only against the first step and only once StepIn has set
        // waitingforEvent; a trigger that arrives earlier or names another step is dropped, not
        // stored.
        if (state == CameraState.waitingforEvent)
        {
            if (Steps[0].camevent == endtrigger)
            {
                PopStep();
            }
        }
    }

    public void AddToCamQueue(CameraMove newmove)
    {
        Steps.Add(newmove);
        // While a sequence is running the new step is only appended, and PopStep reaches it
        // through NextInQueue once the steps before it are done.
        if (state == CameraState.idle)
        {
            NextInQueue();
        }
    }

    void NextInQueue()
    {

        // Resetting the start time makes StepIn's t begin at 0 for the next step; actors are
        // frozen even when the list is empty, in which case state is left as it was.
        m_starttime = Time.time;
		GameManager.instance.level.FreezeActors();
        GameManager.instance.level.SetCharacterAnimationSpeed(0f);
        if (Steps.Count == 0)
        {
            return;
        }
        GameManager.instance.level.lockGestures(gameObject, true);
        state = CameraState.steppingIn;
    }

    /// <summary>
    /// Reached through Invoke and IsInvoking by its name string, so renaming it breaks the timed
    /// path. The snapshot is taken before the snap, so the next step blends from this step's
    /// pre-snap pose.
    /// </summary>
    void PopStep()
    {
        previousCamera.CopyFrom(GetComponent<Camera>());
        GetComponent<Camera>().fieldOfView = Steps[0].camera.fieldOfView;
        transform.position = Steps[0].camera.transform.position;
        transform.rotation = Steps[0].camera.transform.rotation;
        Steps.RemoveAt(0);
        if (Steps.Count == 0)
        {
            FinishSequence();
        }
        else
        {
            NextInQueue();
        }
    }

    void FinishSequence()
    {
        // OnCamQueueDone is raised while actors are still frozen and gestures locked; both are
        // released only after the handlers return.
        state = CameraState.idle;
        if (OnCamQueueDone != null)
        {
            OnCamQueueDone();
        }
        GameManager.instance.level.unlockGestures(gameObject);
        GameManager.instance.level.UnFreezeActors();
        GameManager.instance.level.SetCharacterAnimationSpeed(1f);
    }

    void StepIn()
    {
        // Fraction of the step's duration since NextInQueue; e.g. 0.25 s into a 0.5 s step gives t
        // = 0.5. It passes 1 later, but the Slerp and Lerp calls below clamp it.
        var t = (Time.time - m_starttime) / Steps[0].duration;

        // Once PopStep is scheduled the blend is over, so this keeps later calls from queuing a
        // second Invoke.
        if (IsInvoking("PopStep"))
        {
            return;
        }

        if (state == CameraState.waitingforEvent)
        {
            return;
        }
        // Vector3.Slerp treats both positions as vectors from the world origin, so the path curves
        // around that point rather than running straight.
        transform.position = Vector3.Slerp(previousCamera.transform.position, Steps[0].camera.transform.position, t);

        transform.rotation = Quaternion.Slerp(previousCamera.transform.rotation, Steps[0].camera.transform.rotation, t);

        GetComponent<Camera>().fieldOfView = Mathf.Lerp(previousCamera.fieldOfView, Steps[0].camera.fieldOfView, t);

        if (t >= 1)
        {
            GameManager.instance.level.UnFreezeActors();
            GameManager.instance.level.SetCharacterAnimationSpeed(1f);

            if (Steps[0].camevent == null)
            {
                Invoke("PopStep", Steps[0].waitTime);
            }
            else
            {
                state = CameraState.waitingforEvent;
            }
        }
    }





    public void setLetterBox(float targetHeight, float targetWidth)
    {

        // Height is screen ratio over target ratio. For a 16:9 target on a 1024x768 screen, 1.333
        // / 1.778 = 0.75, so the view is 75% high with y = 0.125, leaving equal bars. A screen
        // wider than the target gives a height above 1 and a negative y.
        float fHorRatio = targetWidth / targetHeight;
        float fVerRatio = (float)Screen.width / (float)Screen.height;

        Single correctHeight = fVerRatio / fHorRatio;

        Camera cam = GetComponent<Camera>();
        Rect rect = cam.rect;

        rect.width = 1f;
        rect.height = correctHeight;
        rect.x = 0f;
        rect.y = (1f - correctHeight) / 2f;

        cam.rect = rect;
    }

    public void stopScreenPan()
    {
        Invoke("queuedEndPan", 0.3f);
    }

    /* ======================= UPDATE ================================ */
    public void FixedUpdate()
    {
        if (GameManager.instance.level == null)
        {
            return;
        }

        if (m_shakeIntensity > 0)
        {
            transform.position = m_originPosition + UnityEngine.Random.insideUnitSphere * m_shakeIntensity;
            transform.rotation = new Quaternion(
                m_originQuaternion.x + UnityEngine.Random.Range(-m_shakeIntensity, m_shakeIntensity) * .2f,
                m_originQuaternion.y + UnityEngine.Random.Range(-m_shakeIntensity, m_shakeIntensity) * .2f,
                m_originQuaternion.z + UnityEngine.Random.Range(-m_shakeIntensity, m_shakeIntensity) * .2f,
                m_originQuaternion.w + UnityEngine.Random.Range(-m_shakeIntensity, m_shakeIntensity) * .2f);
            // With Shake's values, 0.1 falls by 0.002 per fixed step, so shaking lasts about 50
            // steps, about one second at a 0.02 s fixed step.
            m_shakeIntensity -= m_shakeDecay;

            if (m_animator != null && m_shakeIntensity <= 0)
            {
                ToggleAnimator(true);
            }

        }

        base.Update();
    }

    public void Shake()
    {
        // The animator is switched off so it does not write the transform during the shake;
        // FixedUpdate turns it back on at zero intensity. Calling Shake mid-shake saves the
        // current jittered pose as the new origin.
        if (m_animator != null)
        {
            ToggleAnimator(false);
        }

        m_originPosition = transform.position;
        m_originQuaternion = transform.rotation;
        m_shakeIntensity = 0.1f;
        m_shakeDecay = .002f;
    }

    private void ToggleAnimator(bool toggle)
    {
        if (m_animator != null)
        {
            m_animator.enabled = toggle;
        }
    }


    public override void OnGUI()
    {
        base.OnGUI();

        if (b_finishedBlackFadeIn)
        {
            return;
        }

        if (blackTexture == null)
        {
            return;
        }

        // OnGUI can run more than once per frame, once per GUI event, and each call subtracts
        // again; with a 0.02 s frame one call removes 0.004, so 250 calls empty it.
        blackScreenAlpha -= Mathf.Clamp01(Time.deltaTime / 5f);
        if (blackScreenAlpha <= 0)
        {
            b_finishedBlackFadeIn = true;
        }
        GUI.color = new Color(0, 0, 0, blackScreenAlpha);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);



    }

}
