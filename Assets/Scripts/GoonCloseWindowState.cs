/*
 * Snaps the character in place and plays "Window", then runs two 0.5 second phases on one
 * StopWatch. The first phase closes the window and restarts the watch. The second pops, so the
 * whole state lasts about one second.
 */
using UnityEngine;

  public class GoonCloseWindowState : SKState<CharacterBehaviour>
  {
    private bool b_alreadyClosedWindow;
    private CurtainedWindowBehaviour window;
    private StopWatch stopwatch = new StopWatch();

    public GoonCloseWindowState(CurtainedWindowBehaviour window)
    {
      this.window = window;
    }

    public override void begin()
    {
      this._machine.context.snapToAngle();
      this._machine.context.snapToGrid();
      this.stopwatch.Start(false);
      this._machine.context.PlayBeatAnimation("Window");
    }

    public override void update(float deltaTime)
    {
      this.stopwatch.Update();
      if (this.stopwatch.RetrieveTimeElapsed() < 0.5f)
        return;

      if (this.b_alreadyClosedWindow)
        this._machine.popState();
      else
      {
        this.window.CloseWindow();
        // The flag makes CloseWindow run once, and the restart delays the pop by a further 0.5
        // seconds.
        this.b_alreadyClosedWindow = true;
        this.stopwatch.Start(false);
      }
    }

    public override void end()
    {
    }
  }
