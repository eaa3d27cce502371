/*
 * Loops the "Dance" animation with a looping dance clip and has no timer or exit of its own. end
 * stops the loop animation.
 */
using UnityEngine;


public class DadDancingState : SKState<CharacterBehaviour>
{
  public override void begin()
  {
    this.animation = "Dance";
    this._machine.context.PlaySoundClip("_Dance", true);
    this._machine.context.SetLoopAnimation(this.animation);
  }

  public override void update(float deltaTime)
  {
  }

  public override void end()
  {
    this._machine.context.StopLoopAnimation();
  }
}
