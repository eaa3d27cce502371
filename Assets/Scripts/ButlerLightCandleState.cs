/*
 * Snaps the character to grid and angle and plays "CandleOn" with floating text and a lighting
 * clip. It then holds for 4 seconds on a StopWatch before popping.
 */
using UnityEngine;

public class ButlerLightCandleState : SKState<CharacterBehaviour>
{
  public LightBehaviour candle;
  private StopWatch watch = new StopWatch();

  public ButlerLightCandleState(LightBehaviour candle)
  {
    this.animation = "CandleOn";
    this.candle = candle;
  }

  public override void begin()
  {
    this._machine.context.snapToAngle();
    this._machine.context.snapToGrid();
    this._machine.context.PlayBeatAnimation(this.animation);
    this._machine.context.DisplayFloatingText("FT_LIGHT_ON");
    // Random.Range with int arguments excludes the maximum, so the suffix is 1 or 2.
    this._machine.context.PlaySoundClip("_LightCandle_" + Random.Range(1, 3).ToString(), false);
    this.watch.Start(false);
  }

  public override void update(float deltaTime)
  {
    this.watch.Update();

    if (this.watch.RetrieveTimeElapsed() < 4f)
      return;

    this._machine.popState();
  }

  public override void end()
  {
  }
}
