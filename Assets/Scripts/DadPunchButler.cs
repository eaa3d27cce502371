/*
 * Waits one second on a StopWatch. Then Dad shows the drunk-butler text, plays the punch sound and
 * animation, clears isDrunk and pops. end makes the butler take the punch.
 */
using UnityEngine;

  public class DadPunchButler : SKState<CharacterBehaviour>
  {
    private TentacleButlerBehaviour butler;
    private StopWatch watch = new StopWatch();

    public DadPunchButler(TentacleButlerBehaviour butler)
    {
      this.butler = butler;
    }

    public override void begin()
    {
      this.watch.Start(false);
    }

    public override void update(float deltaTime)
    {
      this.watch.Update();
      if (this.watch.RetrieveTimeElapsed() < 1f)
        return;

      this._machine.context.DisplayFloatingText("FT_SEEBUTLER_DRUNK");
      this._machine.context.PlaySoundClip("_Punch", false);
      this._machine.context.PlayBeatAnimation("Punch");
      (this._machine.context as DadBehaviour).isDrunk = false;
      this._machine.popState();
    }

    public override void end()
    {
      butler.TakePunch();
    }
  }
