/*
 * A butler that guards the level against Dad. When Dad enters a cell while the level is playing,
 * the butler lunges if the screen isn't folded, Dad isn't drunk, fewer than six tentacles are
 * spent, and Dad is at most six grid rows below. The lunge turns Dad, scares him back to his
 * anchor, and locks gestures until he gets there. A punch or bottle hit knocks the butler out and
 * retracts the tentacle at currentTentacle, then advances that index. After a bottle hit,
 * FixedUpdate runs a recovery timer, and when it ends the butler reopens a folded screen and can
 * lunge again. b_ableToLunge is the gate that the lunge, the hits and the recovery all switch.
 */
using UnityEngine;

public class TentacleButlerBehaviour : CharacterBehaviour
{
    public ScreenBehaviour m_attachedScreen;

    private StopWatch m_timer = new StopWatch();

    public GameObject[] tentacles;
    /// <summary>
    /// Index of the next tentacle to use or retract. Each hit that finds one left increases it by
    /// one.
    /// </summary>
    int currentTentacle;

    /// <summary>
    /// True while the bottle-hit recovery timer runs in FixedUpdate.
    /// </summary>
    bool b_recoveringFromPunch = false;
    private bool b_ableToLunge = true;
    //tracks if lunging is available at the moment

    private WaterBarrelBehaviour m_waterbarrel;
	
    public override void Start()
    {
        base.Start();

        // Each tag must exist in the scene: FindGameObjectWithTag returns null otherwise, and
        // GetComponent on null throws.
        this.m_attachedScreen = GameObject.FindGameObjectWithTag("screen").GetComponent<ScreenBehaviour>();
        this.tentacles = GameObject.FindGameObjectsWithTag("tentacle");
        this.m_waterbarrel = GameObject.FindGameObjectWithTag("waterbarrel").GetComponent<WaterBarrelBehaviour>();
    }
    #region Event Subscription
    public override void OnEnable()
    {
        base.OnEnable();
        GameEventManager.CharEnteredCellEvent += HandleCharEnteredCellEvent;
    }
    public override void OnDisable()
    {
        base.OnDisable();
        GameEventManager.CharEnteredCellEvent -= HandleCharEnteredCellEvent;
    }
    #endregion
    #region Event Handler
    private void HandleCharEnteredCellEvent(CharacterBehaviour character)
    {
        if (b_ableToLunge  &&  character.name == "Dad" && GameManager.instance.level.state == LevelBehaviour.WMLevelState.playing)
        {
            // A fixed cap: after six tentacles are spent the butler never lunges, whatever
            // tentacles.Length is.
            if (currentTentacle >= 6)
                return;
            if (m_attachedScreen == null)
            {
                return;
            }
            if (m_attachedScreen.state == ScreenBehaviour.ChinaScreenState.folded)
            {
                return;
            }
            // Assumes the character named "Dad" is a DadBehaviour. If not, the cast yields null
            // and the isDrunk read throws.
            DadBehaviour dad = (character as DadBehaviour);
            if (dad.isDrunk)
            {
                return;
            }
            // The butler's grid row minus Dad's. For example, butler y 10 and Dad y 5 gives 5,
            // which passes. A negative value, with Dad higher up, also passes.
            int verticalDistance = BuildGraph.instance.GetGridPosition(this.transform.position).y - BuildGraph.instance.GetGridPosition(character.transform.position).y;
            if (verticalDistance <= 6)
            {
                //dad will queue the turn away
                character._machine.changeState<TurnState>(this.transform.position);
                LungeAtDad(dad);
            }
        }
    }
    #endregion

    public void RaisePunchingTentacles()
    {
        this.PlaySoundClip("_Tentacle");
        foreach (GameObject tentacle in tentacles)
        {
            TentaclePunchingBehaviour punchingTentacle = tentacle.GetComponent<TentaclePunchingBehaviour>();
            if (punchingTentacle != null)
            {
                // Each tentacle with a TentaclePunchingBehaviour runs Rise by name after its own
                // random delay of 0 to 0.5 s, so they don't rise together. Tentacles without the
                // component are skipped.
                punchingTentacle.Invoke("Rise", Random.Range(0f, 0.5f));
            }
        }
        GameEventManager.TriggerPunchingTentaclesRaised(this);
    }

	public void LungeAtDad(DadBehaviour dad)
	{
        // Only the last action queued on Dad's machine sets this back. Any further cell entries by
        // Dad during the whole sequence are therefore ignored.
        this.b_ableToLunge = false;
        GameManager.instance.level.lockGestures(gameObject);
        this._machine.changeState<TimedAnimateState>("Tentacle", "_Tentacle");
        // Queued behind the butler's timed "Tentacle" animation. It plays the lunge on the next
        // unspent tentacle, then scares Dad.
        this._machine.AddToQueue<CustomActionState>(() =>
        {
            if (this.tentacles[currentTentacle] != null)
                this.tentacles[currentTentacle].GetComponent<TentaclePunchingBehaviour>().PlayAnimation("Lunge");
            this.PlaySoundClip("_Chant", true);

            dad.DisplayFloatingText("FT_SEEBUTLER_SOBER");
            dad._machine.changeState<TimedAnimateState>("Scared");

            dad.DoFearSound();

            // Dad dashes back to his anchor. Only after that does the following action restore
            // lunging and unlock gestures.
            dad._machine.AddToQueue<MovingToState>(dad.m_anchorPosition, "Dash", true);
            dad._machine.AddToQueue<CustomActionState>(() =>
            {
                this.b_ableToLunge = true;
                GameManager.instance.level.unlockGestures(gameObject);
            });
        });
	}
	
	public override void GetHitByBottle(Vector3 hitSpot)
	{
        b_ableToLunge = false;
        GameManager.instance.PlayClip(GLOBALS.TENTACLEHITCLIP,false);
        DisplayFloatingText("FT_PUNCHED");
        PlaySoundClip(GLOBALS.KOCLIP);
        SetLoopAnimation("KO");
        GameEventManager.TriggerCharPunched(this);
		// With all tentacles spent, the KO effects and the punched event still happen. Nothing is
		// retracted, no recovery starts, and lunging stays off.
		if(currentTentacle >= tentacles.Length)
		{
		    return;
		}
        tentacles[currentTentacle].GetComponent<TentaclePunchingBehaviour>().DescendAndDisappear();
        currentTentacle++;
        // This starts only if a tentacle remains after the increment. Otherwise the butler stays
        // knocked out.
        StartPunchRecoveryTimer();
        if (GameManager.instance.level.levelcharacters["Dad"] != null)
        {
            GameManager.instance.level.levelcharacters["Dad"].SpawnFloatingSkull(HUDBehaviour.HUDSkullType.good);
        }
	}
	/// <summary>
	/// Does nothing once every tentacle is spent, because FixedUpdate would index past the array.
	/// </summary>
	public void StartPunchRecoveryTimer()
	{
		if(currentTentacle >= this.tentacles.Length)
			return;
		this.m_timer.Start(false);
		this.b_recoveringFromPunch = true;
	}
    public void TakePunch()
    {
        // Unlike GetHitByBottle, this also makes the water barrel produce water and never starts
        // the recovery timer.
        b_ableToLunge = false;
        GameManager.instance.PlayClip(GLOBALS.TENTACLEHITCLIP,false);
        DisplayFloatingText("FT_PUNCHED");
        SetLoopAnimation("KO");
        PlaySoundClip(GLOBALS.KOCLIP);
        m_waterbarrel.MakeWater();
        GameEventManager.TriggerCharPunched(this);
        if (currentTentacle >= tentacles.Length)
        {
            return;
        }
        tentacles[currentTentacle].GetComponent<TentaclePunchingBehaviour>().DescendAndDisappear();
        currentTentacle++;
        if (GameManager.instance.level.levelcharacters["Dad"] != null)
        {
            GameManager.instance.level.levelcharacters["Dad"].SpawnFloatingSkull(HUDBehaviour.HUDSkullType.good);
        }
    }
    #region update
    public override void FixedUpdate()
    {
        base.FixedUpdate();
        // The recovery timer advances only while the level is playing, so a pause lengthens the
        // recovery.
        if (GameManager.instance.level.state != LevelBehaviour.WMLevelState.playing)
        {
            return;
        }
        if (b_recoveringFromPunch && currentTentacle < this.tentacles.Length)
		{
			this.m_timer.Update();
            if (this.m_timer.RetrieveTimeElapsed() >= GLOBALS.BUTLERPUNCHRECOVERYTIME)
			{
			    // If the screen was folded in the meantime, the next tentacle flicks it open. This
			    // re-enables the screen check that gates lunges.
			    if (m_attachedScreen.state == ScreenBehaviour.ChinaScreenState.folded)
			    {
			        this.tentacles[currentTentacle].GetComponent<TentaclePunchingBehaviour>().PlayAnimation("Flick");
                    m_attachedScreen.Unfold();
			    }
                StopLoopAnimation();
                PlaySoundClip("_Chant", true);
                b_recoveringFromPunch = false;
                b_ableToLunge = true;
                // Clears the elapsed time so the next StartPunchRecoveryTimer counts from zero.
                this.m_timer.Reset();
			}
		}
    }
    #endregion
}
