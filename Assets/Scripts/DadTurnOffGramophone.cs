/*
 * Plays "Curtain", waits one second, then sends Dad back to his anchor. end turns the gramophone
 * off.
 */
using UnityEngine;

  public class DadTurnOffGramophone : SKState<CharacterBehaviour>
  {
    private GramophoneBehaviour gramophone;
    private float time = 1f;
    private StopWatch stopWatch;

    public DadTurnOffGramophone(GramophoneBehaviour gramophone)
    {
      this.gramophone = gramophone;
      this.stopWatch = new StopWatch();
    }

    public override void begin()
    {
      this._machine.context.PlayBeatAnimation("Curtain");
      this.stopWatch.Start(false);
    }

    public override void update(float deltaTime)
    {
      this.stopWatch.Update();
      if (this.stopWatch.RetrieveTimeElapsed() < this.time)
        return;

      // There is no popState here. The state's exit depends on what ReturnToAnchor does, and until
      // then this call repeats on every update.
      this._machine.context.ReturnToAnchor();
    }

    public override void end()
    {
      this.gramophone.TurnOff();
    }
  }
