/*
 * Plays "Throw" and waits time seconds on a StopWatch, then throws the item with a zero vector and
 * pops. end stops the watch.
 */
using UnityEngine;

  public class ThrowingState : SKState<CharacterBehaviour>
  {
    private ItemBehaviour item;
    private float time = 1f;
    private StopWatch stopWatch;

    public ThrowingState(ItemBehaviour item, float time)
    {
      this.item = item;
      // This replaces the field's initial 1 every time, since this is the only constructor.
      this.time = time;
      this.stopWatch = new StopWatch();
      this.animation = "Throw";
    }

    public override void begin()
    {
      this.stopWatch.Start(false);
      this._machine.context.PlayBeatAnimation(this.animation);
    }

    public override void update(float deltaTime)
    {
      this.stopWatch.Update();
      if (this.stopWatch.RetrieveTimeElapsed() < this.time)
        return;

      this.item.GetThrown(Vector3.zero);
      this._machine.popState();
    }

    public override void end()
    {
      this.stopWatch.Stop();
    }
  }
