/*
 * Manages rat holes that share one rat through the static m_holeWithRat, the hole currently
 * holding it. Tapping an empty hole at a high enough ghost level, or any character charge crash,
 * calls MakeRatComeHere. That empties the holding hole and spawns a rat there aimed at this hole,
 * and on arrival the rat calls FillHole, making this hole the holder. Crumble takes a hole out of
 * play, and if no hole holds the rat and no rat object exists, AssignRatToNewHole refills a random
 * intact hole. The FakeRat child shows the rat sitting in the hole.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq.Expressions;
using System;

public class RatHoleBehaviour : ItemBehaviour
{
	public enum RatHoleState
	{
		full,
        active,
		empty,
		crumbled
	}
	
	public RatHoleState state = RatHoleState.empty;
	
	public bool hasRat;

	private StopWatch m_stopwatch = new StopWatch();
	
	/// <summary>
	/// Shared by every hole. It is null while the rat is out travelling between holes.
	/// </summary>
	private static GameObject m_holeWithRat;
	
	 /// <summary>
	 /// base.Start is not called here, so only these four setup steps run.
	 /// </summary>
	 public override void Start()
	{
		SetItemID();
		SetMaterialName();
        AddGhostParticleEffect();
		SetAnchorPosition();
		
		if (hasRat)
		{
			m_holeWithRat = gameObject;
			state = RatHoleState.full;
			ShowClickableEffect(false);

            // A hole at Level 1 or below shows its rat immediately. A higher-level hole shows it
            // later, in HandleGhostLeveled, once the ghost level reaches the hole's Level.
            if (Level <= 1)
            {
                ShowFakeRat(true);
                PlayAnimation("idle", -1, false, 1);
                animationStopWatch.Start();
            }
            else
            {
                ShowFakeRat(false);
                PlayAnimation("exithole", -1, true, 1);
            }
        }
		else
		{
			state = RatHoleState.empty;
            ShowFakeRat(false);
            PlayAnimation("exithole", -1, true, 1);
            if (Level == 1)
            {
                ShowClickableEffect(true);
            }
            else
            {
                ShowClickableEffect(false);
            }
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
		
		// Subscribing in OnEnable and unsubscribing in OnDisable means only enabled holes answer
		// charge crashes.
		GameEventManager.CharChargeCrashEvent += HandleCharChargeCrash;
	}
	
	public override void OnDisable()
	{
		base.OnDisable();

		GameEventManager.CharChargeCrashEvent -= HandleCharChargeCrash;
	}
	

	public override void HandleGhostLeveled ()
	{
		// Reacts once the ghost level reaches this hole's Level. Crumbled holes are skipped
		// entirely.
		if (GameManager.instance.level.ghostLevel >= Level )
        {
            if (state != RatHoleState.crumbled)
            {
                if (clickable && !hasRat)
                    ShowClickableEffect(true);
                else if (hasRat)
                {
                    ShowFakeRat(true);
                    PlayAnimation("idle", -1, false, 1);
                    animationStopWatch.Start();
                }

                DoLevelUpGhostParticles();
                DoIdleShake();
            }
			
		}
	}
	
	public override void OnTap()
	{
		// Only an empty hole responds. The active state then blocks further taps until FixedUpdate
		// returns the hole to empty after 1 on the stopwatch.
		if (GameManager.instance.level.ghostLevel < Level)
			return;
		
		switch(state)
		{
		case RatHoleState.empty:
			DoTapGhostParticles();
            state = RatHoleState.active;
			m_stopwatch.Start();
			MakeRatComeHere();
			break;
		}
	}

    private void ShowFakeRat(bool toggle)
    {
        // When the first entry of currentLevel is 5, FakeRat stays hidden whatever toggle says.
        if (GameManager.instance.currentLevel[0] == 5)
        {
            transform.Find("FakeRat").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("FakeRat").gameObject.SetActive(toggle);
        }
    }


    private void HandleCharChargeCrash(CharacterBehaviour character)
	{
		MakeRatComeHere();
	}
	
	private void MakeRatComeHere()
	{
		// Nothing happens if the rat is already out travelling (the holder is null) or is already
		// in this hole.
		if (m_holeWithRat == null || m_holeWithRat.GetInstanceID() == gameObject.GetInstanceID())
			return;
		
		RatHoleBehaviour sourceRathole = m_holeWithRat.GetComponent<RatHoleBehaviour>();
		sourceRathole.EmptyHole();

        // The rat spawns at the source hole. Its origin is set before SetDestination so the rat
        // knows both holes.
        GameObject ratClone = GameManager.instance.level.SpawnItem ("Rat", sourceRathole.transform.position, "Rat");
		ratClone.GetComponent<RatBehaviour>().originHole = sourceRathole;
		ratClone.GetComponent<RatBehaviour>().SetDestination(this);
	}

    /// <summary>
    /// Unlike MakeRatComeHere, this ignores m_holeWithRat and does not empty the origin hole. It
    /// spawns a world5 rat under a "Rats" container, creating that container if needed.
    /// </summary>
    public void ForceRatToHole(RatHoleBehaviour originHole)
    {
        if (FROZEN)
            return;

        GameObject ratsorigin = GameObject.Find("Rats");
        if (ratsorigin == null)
            ratsorigin = new GameObject("Rats");

        GameObject ratClone = GameManager.instance.level.SpawnItem("Rat", originHole.transform.position, "Rat");
        ratClone.transform.parent = ratsorigin.transform;
        ratClone.GetComponent<RatBehaviour>().type = RatBehaviour.RatType.world5;
        ratClone.GetComponent<RatBehaviour>().originHole = originHole;
        ratClone.GetComponent<RatBehaviour>().SetDestination(this);
    }

	public void EmptyHole()
	{
        PlayAnimation("exithole", -1,true,1);
		hasRat = false;
		m_holeWithRat = null;
        if (GameManager.instance.currentLevel[0] != 5)
            GameManager.instance.PlayClip(GLOBALS.RATHOLEOPENCLIP);

        state = RatHoleState.empty;
        clickable = true;
        ShowFakeRat(false);
    }
	
	public void FillHole()
	{
		hasRat = true;
		// A crumbled hole keeps its crumbled state but still records the rat and becomes the
		// holder.
		if (state != RatHoleState.crumbled)
			state = RatHoleState.full;
        if(GameManager.instance.currentLevel[0] != 5)
		    GameManager.instance.PlayClip(GLOBALS.RATHOLEOPENCLIP);

		PlayAnimation("enterhole",-1,true,1);
		QueueAnimation("idle", -1, false);
		m_holeWithRat = gameObject;
        clickable = false;
        ShowFakeRat(true);
    }
	
	public void Crumble()
	{
        GameManager.instance.PlayClip(GLOBALS.RATTAILCRUMBLECLIP);

		state = RatHoleState.crumbled;
		clickable = false;
		// Removing the collider means rats no longer trigger on this hole.
		Destroy (gameObject.GetComponent<BoxCollider>());
		PlayAnimation("crumble", -1, true, 1);

        // Reassigns only when no hole holds the rat and no object tagged rat exists. This hole is
        // already marked crumbled, so it cannot be picked.
        if (m_holeWithRat == null && GameObject.FindGameObjectWithTag("rat") == null)
        {
            AssignRatToNewHole();
        }

        GameEventManager.TriggerItemDestroyed(this);

    }

    public void AssignRatToNewHole()
    {
        List<RatHoleBehaviour> newHoles = new List<RatHoleBehaviour>();
        GameObject[] ratHoles = GameObject.FindGameObjectsWithTag("rathole");

        // Every intact hole is emptied, with its exithole animation and clip, before one is
        // chosen. Random.Range with ints excludes the maximum, so with 3 holes the index is 0, 1
        // or 2.
        foreach (GameObject rathole in ratHoles)
        {
            if (rathole.GetComponent<RatHoleBehaviour>().state != RatHoleState.crumbled)
            {
                newHoles.Add(rathole.GetComponent<RatHoleBehaviour>());
                rathole.GetComponent<RatHoleBehaviour>().EmptyHole();
            }
        }

        if (newHoles.Count > 0)
            newHoles[UnityEngine.Random.Range(0, newHoles.Count)].FillHole();
    }
	
	 public override void FixedUpdate()
	{
		base.FixedUpdate();
		
		if (state == RatHoleState.active)
		{
			m_stopwatch.Update();
			
			// After 1 on the stopwatch, the active hole goes back to empty and gestures are
			// unlocked.
			if (m_stopwatch.RetrieveTimeElapsed() >= 1)
			{
				state = RatHoleState.empty;
				GameManager.instance.level.unlockGestures(gameObject);
			}
		}

        UpdateAnimationLogic();
    }

    public override void StartFinalScareSwirl(float height) { }

    public override void DoIdleShake(){}

}
