/*
 * Plays the sweep animation and sound on the character and the "clean" animation on its anchor
 * cobweb. It waits cleanDuration seconds, GLOBALS.MAIDCLEANTIME by default, then pops. end marks
 * the anchor cobweb cleaned.
 */
using UnityEngine;

  public class CleaningAnchorState : SKState<CharacterBehaviour>
  {
    private float starttime;
    public float cleanDuration = GLOBALS.MAIDCLEANTIME;

    public override void begin()
    {
      this.starttime = Time.time;

      // The FT_CLEAN text appears only outside the idle loop. The animation and sound play either
      // way.
      if (!this._machine.context.inIdleLoop)
        this._machine.context.DisplayFloatingText("FT_CLEAN");

      this._machine.context.PlayBeatAnimation("Sweep");
      this._machine.context.m_AnchorObject.GetComponent<CobwebBehaviour>().PlayAnimation("clean", -1f, true, 1f);
      this._machine.context.PlaySoundClip("_SWEEP", false);
    }

    public override void update(float deltaTime)
    {
      if (Time.time - this.starttime < this.cleanDuration)
        return;

      this._machine.popState();
    }

    public override void end()
    {
      this._machine.context.m_AnchorObject.GetComponent<CobwebBehaviour>().GetCleaned();
    }
  }
