/*
 * Locks gestures on the character, then checks the target against cleanRadius, which is 1 unless
 * given. In range, the character sweeps for GLOBALS.MAIDCLEANTIME on a StopWatch and then pops.
 * Out of range, the state pops at once from begin. end cleans the character's anchor cobweb, not
 * the target, and unlocks gestures.
 */
using UnityEngine;

  public class CleaningState : SKState<CharacterBehaviour>
  {
    public float cleanRadius;
    private GameObject target;
    private StopWatch m_watch = new StopWatch();

    public CleaningState(GameObject target)
    {
      this.target = target;
      this.cleanRadius = 1f;
    }

    public CleaningState(GameObject target, float radius)
    {
      this.target = target;
      this.cleanRadius = radius;
    }

    public override void begin()
    {
      GameManager.instance.level.lockGestures(this._machine.context.gameObject, true);
      // This is full 3D distance. A target 1 unit away across the floor but 0.5 higher measures
      // about 1.12, so it fails the default radius of 1.
      if (this.distanceTo(this.target) <= this.cleanRadius)
      {
        this.m_watch.Start(false);
        this._machine.context.PlayBeatAnimation("Sweep");
        this._machine.context.PlaySoundClip("_SWEEP", false);
      }
      else
        this._machine.popState();
    }

    public override void update(float deltaTime)
    {
      this.m_watch.Update();

      if (this.m_watch.RetrieveTimeElapsed() < GLOBALS.MAIDCLEANTIME)
        return;

      this._machine.popState();
    }

    public override void end()
    {
      this._machine.context.m_AnchorObject.GetComponent<CobwebBehaviour>().GetCleaned();
      GameManager.instance.level.unlockGestures(this._machine.context.gameObject);
    }

    public float distanceTo(GameObject item)
    {
      return Vector3.Distance(this._machine.context.transform.position, item.transform.position);
    }
  }
