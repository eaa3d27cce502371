/*
 * Snaps the character in place, plays "PickUpTrunk" and has the chest picked up by this character
 * right in begin. After 0.5 seconds it rescans the navigation graph and pops.
 */
using UnityEngine;

  public class GoonGrabChest : SKState<CharacterBehaviour>
  {
    private ChestBehaviour chest;
    private StopWatch stopwatch = new StopWatch();

    public GoonGrabChest(ChestBehaviour chest)
    {
      this.chest = chest;
    }

    public override void begin()
    {
      this._machine.context.snapToAngle();
      this._machine.context.snapToGrid();
      this.stopwatch.Start(false);
      this._machine.context.PlayBeatAnimation("PickUpTrunk");
      this.chest.GetPickedUp(this._machine.context);
    }

    public override void update(float deltaTime)
    {
      this.stopwatch.Update();
      if (this.stopwatch.RetrieveTimeElapsed() < 0.5f)
        return;

      // The rescan runs once, after the wait and just before the pop.
      BuildGraph.instance.DynamicScan();
      this._machine.popState();
    }

    public override void end()
    {
    }
  }
