/*
 * Spawns a fight-cloud prefab at the attacker and waits GLOBALS.CHARACTERFIGHTDURATION on a
 * StopWatch. It then beats up the victim and pops. end removes the cloud and plays the win clip.
 */
using UnityEngine;

  public class BeatingUpState : SKState<CharacterBehaviour>
  {
    private CharacterBehaviour victim;
    private GameObject fightcloud;
    private StopWatch m_watch = new StopWatch();

    public BeatingUpState(CharacterBehaviour victim)
    {
      this.victim = victim;
    }

    public override void begin()
    {
      this.m_watch.Start(false);
      this.fightcloud = Object.Instantiate(Resources.Load("Prefabs/Doodads/FightCloud")) as GameObject;
      this.fightcloud.transform.position = this._machine.context.transform.position;
    }

    public override void update(float deltaTime)
    {
      this.m_watch.Update();

      if (this.m_watch.RetrieveTimeElapsed() < GLOBALS.CHARACTERFIGHTDURATION)
        return;

      // The victim is hit only after the full fight duration has elapsed, just before the pop.
      victim.GetBeatenUp();
      this._machine.popState();
    }

    public override void end()
    {
      Object.Destroy(this.fightcloud);
      this._machine.context.PlaySoundClip("_Win", false);
    }
  }
