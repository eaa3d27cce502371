/*
 * A one-step state. If the character has a BratBehaviour, it advances to the next hiding hole, and
 * the state then pops straight from begin without waiting for an update.
 */
using UnityEngine;

public class BratSetNextHidingHoleState : SKState<CharacterBehaviour>
{
  public override void begin()
  {
    BratBehaviour bratBehaviour = this._machine.context.GetComponent<BratBehaviour>();
    if (bratBehaviour != null)
    {
      bratBehaviour.SetNextHidingHole();
    }

    this._machine.popState();
  }

  public override void update(float deltaTime)
  {
  }

  public override void end()
  {
  }
}
