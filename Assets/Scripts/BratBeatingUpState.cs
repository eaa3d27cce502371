/*
 * Sums deltaTime until maxTime (2 seconds by default), then pops. end frees the twin from the
 * mouse trap and switches its machine to TwinRunToTwinState.
 */
using UnityEngine;

public class BratBeatingUpState : SKState<CharacterBehaviour>
{
  private float timer;
  private float maxTime;
  private TwinBehaviour character;

  public BratBeatingUpState(TwinBehaviour character, float maxTime = 2f)
  {
    this.character = character;
    this.maxTime = maxTime;
  }

  public override void begin()
  {
  }

  public override void update(float deltaTime)
  {
    this.timer += deltaTime;

    if (this.timer < this.maxTime)
      return;

    this._machine.popState();
  }

  public override void end()
  {
    this.character.LeaveMouseTrap();
    // This changes the twin's own machine, not this state's.
    this.character._machine.changeState<TwinRunToTwinState>();
  }
}
