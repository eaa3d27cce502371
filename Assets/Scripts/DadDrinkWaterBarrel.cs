/*
 * Plays Dad's "Barrel" animation alongside the barrel's "drinking" animation. After one second it
 * shows wine or water text, sets isDrunk for wine, locks gestures and calls GoToButlerScreen.
 */
using UnityEngine;

  public class DadDrinkWaterBarrel : SKState<CharacterBehaviour>
  {
    private WaterBarrelBehaviour water;
    private StopWatch watch = new StopWatch();

    public DadDrinkWaterBarrel(WaterBarrelBehaviour water)
    {
      this.water = water;
    }

    public override void begin()
    {
      this._machine.context.PlayBeatAnimation("Barrel");
      this.water.PlayAnimation("drinking", -1f, true, 1f);
      this.watch.Start(false);
    }

    public override void update(float deltaTime)
    {
      this.watch.Update();
      if (this.watch.RetrieveTimeElapsed() < 1f)
        return;

      // Nothing here pops, so leaving this state rests on GoToButlerScreen. Both casts need a
      // DadBehaviour context, and any other type makes the cast null.
      if (this.water.isWine)
      {
        this._machine.context.DisplayFloatingText("FT_DRINK_WINE_BARREL");
        (this._machine.context as DadBehaviour).isDrunk = true;
      }
      else
      {
        this._machine.context.DisplayFloatingText("FT_DRINK_WATER_BARREL");
      }
      GameManager.instance.level.lockGestures(this._machine.context.gameObject, true);

      (this._machine.context as DadBehaviour).GoToButlerScreen();
    }

    public override void end()
    {
    }
  }
