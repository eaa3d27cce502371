/*
 * Turns the character toward LookAtPoint while looping an animation, "Idle" unless one is given,
 * and pops once progress reaches 0.5. end snaps the angle, stops the animation and rescans the
 * navigation graph.
 */
using UnityEngine;

  public class TurnState : SKState<CharacterBehaviour>
  {
    private Vector3 LookAtPoint;
    private float turnduration;
    private float rate;
    private float progress;

    public TurnState(Vector3 destination)
    {
      this.LookAtPoint = destination;
      this.turnduration = 1.5f;
      this.animation = "Idle";
    }

    public TurnState(Vector3 destination, float duration, bool silent = false)
    {
      this.LookAtPoint = destination;
      this.turnduration = duration;
      this.animation = "Idle";
    }

    public TurnState(Vector3 destination, string animation, float duration, bool silent = false)
    {
      this.LookAtPoint = destination;
      this.turnduration = duration;
      this.animation = animation;
    }

    public override void begin()
    {
      // rate is progress per second. progress reaches 0.5 after half of turnduration, so the default
      // 1.5 s ends in 0.75 s. A duration of zero makes the rate infinite, which ends the turn on
      // the first update.
      this.rate = 1f / this.turnduration;
      this._machine.context.SetLoopAnimation(this.animation);
    }

    public override void update(float deltaTime)
    {
      Quaternion targetRotation;
      // When the point equals the character's position, there is no direction to look along, so
      // identity is used instead.
      if (this.LookAtPoint - this._machine.context.transform.position == Vector3.zero)
        targetRotation = Quaternion.identity;
      else
        targetRotation = Quaternion.LookRotation(this.LookAtPoint - this._machine.context.transform.position);
      this.progress = this.progress + this.rate * deltaTime;
      // A fixed 0.5 Slerp halves the remaining angle each update regardless of deltaTime. An 80
      // degree gap becomes 40, then 20, then 10, leaving 80/2^n after n updates.
      this._machine.context.transform.rotation = Quaternion.Slerp(this._machine.context.transform.rotation, targetRotation, 0.5f);

      Vector3 localEulerAngles = this._machine.context.transform.localEulerAngles;
      int angle;
      for (angle = Mathf.RoundToInt(localEulerAngles.y); angle > 360; angle -= 360)
        ;

      // Only the yaw is kept. Facing a higher or lower point would otherwise tilt the character.
      this._machine.context.transform.eulerAngles = new Vector3(0.0f, this._machine.context.transform.eulerAngles.y, 0.0f);
      if (this.progress < 0.5f)
        return;

      this._machine.popState();
    }

    public override void end()
    {
      this._machine.context.snapToAngle();
      this._machine.context.StopLoopAnimation();
      BuildGraph.instance.DynamicScan();
    }
  }
