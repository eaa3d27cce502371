/*
 * Holds for one update, which pops. end unfolds the screen, passing true.
 */
using UnityEngine;

  public class DadCloseScreen : SKState<CharacterBehaviour>
  {
    private ScreenBehaviour screen;

    public DadCloseScreen(ScreenBehaviour screen)
    {
      this.screen = screen;
    }

    public override void begin()
    {
    }

    public override void update(float deltaTime)
    {
      this._machine.popState();
    }

    public override void end()
    {
      this.screen.Unfold(true);
    }
  }
