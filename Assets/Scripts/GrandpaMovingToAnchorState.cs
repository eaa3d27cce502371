/*
 * Starts a Seeker path to the target point, plays the walk clip and loops "Walk". Arrival is not
 * checked here. end stops the Seeker and calls snapToAngle.
 */
using UnityEngine;

  public class GrandpaMovingToAnchorState : SKState<CharacterBehaviour>
  {
    public Vector3 target;

    public GrandpaMovingToAnchorState(Vector3 destination)
    {
      this.target = destination;
      this.animation = "Walk";
    }

    public override void begin()
    {
      Seeker seeker = this._machine.context.GetComponent<Seeker>();
      seeker.startMovingToTarget(this.target, false, true, null);
      this._machine.context.PlaySoundClip(GLOBALS.L1WALKCLIP, false);
      this._machine.context.SetLoopAnimation(this.animation);
    }

    public override void reason()
    {
    }

    public override void update(float deltaTime)
    {
    }

    public override void end()
    {
      this._machine.context.GetComponent<Seeker>().stopMovement();
      this._machine.context.snapToAngle();
    }
  }
