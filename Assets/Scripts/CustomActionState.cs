/*
 * Calls the supplied Action exactly once, on the first update, then pops. A null action throws at
 * that call.
 */
using System;

  public class CustomActionState : SKState<CharacterBehaviour>
  {
    private Action action;

    public CustomActionState(Action action)
    {
      this.action = action;
    }

    public override void begin()
    {
    }

    public override void update(float deltaTime)
    {
      this.action();
      this._machine.popState();
    }

    public override void end()
    {
    }
  }
