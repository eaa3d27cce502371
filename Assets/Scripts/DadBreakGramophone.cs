/*
 * Waits time seconds on a StopWatch (1 by default), then plays "Punch" and pops. end breaks the
 * gramophone.
 */
using UnityEngine;


  public class DadBreakGramophone : SKState<CharacterBehaviour>
  {
    private GramophoneBehaviour gramophone;
    private float time;
    private StopWatch stopWatch;

    public DadBreakGramophone(GramophoneBehaviour gramophone, float time = 1f)
    {
      this.gramophone = gramophone;
      this.time = time;
      this.stopWatch = new StopWatch();
    }
    public override void begin()
    {
      this.stopWatch.Start(false);
    }

    public override void update(float deltaTime)
    {
      this.stopWatch.Update();
      if (this.stopWatch.RetrieveTimeElapsed() < this.time)
        return;

      // The punch animation is triggered only after the wait, on the same update as the pop.
      this._machine.context.PlayBeatAnimation("Punch");
      this._machine.popState();
    }

    public override void end()
    {
      this.gramophone.Break();
    }
  }
