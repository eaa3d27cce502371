/*
 * Loops "Trapped" with a looping clip and a floating skull, sets canChangeState false and rescans
 * the graph. end stops the clip and the animation and leaves the mouse trap.
 */
using UnityEngine;

  public class TrappedState : SKState<CharacterBehaviour>
  {
    private float maxTime = 0f;
    private float timer;

    public TrappedState(float maxTime = 0f)
    {
      this.animation = "Trapped";
      this.maxTime = maxTime;
    }

    public override void begin()
    {
      this._machine.canChangeState = false;
      BuildGraph.instance.DynamicScan();
      this._machine.context.SetLoopAnimation(this.animation);
      this._machine.context.SpawnFloatingSkull(HUDBehaviour.HUDSkullType.normal);
      this._machine.context.PlaySoundClip("_Trapped", true);
    }

    public override void update(float deltaTime)
    {
      // A maxTime of zero or less, the default, never times out. With 3, the state pops on the
      // first update where the summed deltaTime exceeds 3.
      if (this.maxTime <= 0f)
        return;

      this.timer += deltaTime;
      if (this.timer <= this.maxTime)
        return;

      this._machine.popState();
    }

    public override void end()
    {
      this._machine.context.stopClip();
      this._machine.context.StopLoopAnimation();
      this._machine.context.LeaveMouseTrap();
    }
  }
