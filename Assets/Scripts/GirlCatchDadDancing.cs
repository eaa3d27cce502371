  /// <summary>
  /// Pops at once from begin if the level has no "Dad" character. Otherwise, after 0.4 seconds on a
  /// StopWatch, it has Dad run his caught-dancing scare against this character and pops.
  /// </summary>
  public class GirlCatchDadDancing : SKState<CharacterBehaviour>
  {
    public StopWatch stopwatch = new StopWatch();

    public override void begin()
    {
      this.stopwatch.Start(false);
      if (GameManager.instance.level.levelcharacters.ContainsKey("Dad"))
        return;

      this._machine.popState();
    }

    public override void update(float deltaTime)
    {
      this.stopwatch.Update();
      if (this.stopwatch.RetrieveTimeElapsed() < 0.4f)
        return;

      DadBehaviour dadBehaviour = GameManager.instance.level.levelcharacters["Dad"] as DadBehaviour;
      dadBehaviour.DoCaughtDancingScare(this._machine.context);
      this._machine.popState();
    }

    public override void end()
    {
    }
  }
