/*
 * Keeps the girl in this state until the bunny's state reads throwing, checking on every update,
 * then pops.
 */
using UnityEngine;

  public class GirlHoldBunny : SKState<CharacterBehaviour>
  {
    private BunnyBehaviour bunny;

    public GirlHoldBunny(BunnyBehaviour bunny)
    {
      this.bunny = bunny;
    }

    public override void begin()
    {
    }

    public override void update(float deltaTime)
    {
      if (this.bunny.state != BunnyBehaviour.BunnyState.throwing)
        return;

      this._machine.popState();
    }

    public override void end()
    {
    }
  }
