/*
 * Points the character at the target's current position on every update, with no timer or exit of
 * its own. LookAt also tilts it when heights differ.
 */
using UnityEngine;

  public class StareAtState : SKState<CharacterBehaviour>
  {
    private GameObject target;

    public StareAtState(GameObject target)
    {
      this.target = target;
    }

    public override void begin()
    {
    }

    public override void update(float deltaTime)
    {
      this._machine.context.transform.LookAt(this.target.transform.position);
    }

    public override void end()
    {
    }
  }
