/*
 * Removes the character from the level's character table by name, starts a StopWatch and sets
 * canChangeState false. With an exit given, update sets b_doorsequencedone after one second.
 * Without an exit it does nothing.
 */
using UnityEngine;

  public class FinalScaredState : SKState<CharacterBehaviour>
  {
    private CharacterExitBehaviour exit;
    private bool b_doorsequencedone;
    private StopWatch m_stopwatch = new StopWatch();

    public FinalScaredState()
    {
      this.animation = "Scared";
      this.exit = null;
    }

    public FinalScaredState(CharacterExitBehaviour exit)
    {
      this.animation = "Scared";
      this.exit = exit;
    }

    public override void begin()
    {
      GameManager.instance.level.levelcharacters.Remove(this._machine.context.name);
      this.m_stopwatch.Start(false);
      // Nothing in this state sets the flag back.
      this._machine.canChangeState = false;
    }

    public override void update(float deltaTime)
    {
      if (this.b_doorsequencedone || this.exit == null)
        return;

      this.m_stopwatch.Update();
      if (this.m_stopwatch.RetrieveTimeElapsed() < 1f)
        return;

      this.b_doorsequencedone = true;
    }

    public override void end()
    {
    }
  }
