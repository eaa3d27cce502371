/*
 * Snaps the character in place, loops the "Treasure" animation and sets inIdleLoop, with no exit
 * of its own. end only stops the animation.
 */
using UnityEngine;

public class GoonTryToLootState : SKState<CharacterBehaviour>
{
  public GoonTryToLootState()
  {
    this.animation = "Treasure";
  }

  public override void begin()
  {
    this._machine.context.snapToAngle();
    this._machine.context.snapToGrid();
    this._machine.context.SetLoopAnimation(this.animation);
    this._machine.context.inIdleLoop = true;
  }

  public override void update(float deltaTime)
  {
  }

  public override void end()
  {
    this._machine.context.StopLoopAnimation();
  }
}
