/*
 * Turns the character toward lookAtPoint over several updates without an animation. It pops once
 * progress reaches 0.5, and end then snaps the angle and rescans the navigation graph.
 */
using UnityEngine;


  public class GrandpaPatrolTurnState : SKState<CharacterBehaviour>
  {
    private Vector3 lookAtPoint;
    private float turnduration;
    private float rate;
    private float progress;

    public GrandpaPatrolTurnState(Vector3 destination, float duration)
    {
      this.lookAtPoint = destination;
      this.turnduration = duration;
    }

    public override void begin()
    {
      // rate is progress per second. With duration 2 it is 0.5, so progress reaches 0.5 after 1
      // second. A duration of 0 gives an infinite rate and pops on the first update.
      this.rate = 1f / this.turnduration;
    }

    public override void update(float deltaTime)
    {
      Quaternion targetRotation;
      if (this.lookAtPoint - this._machine.context.transform.position == Vector3.zero)
        targetRotation = Quaternion.identity;
      else
        targetRotation = Quaternion.LookRotation(this.lookAtPoint - this._machine.context.transform.position);
      this.progress = this.progress + this.rate * deltaTime;
      // A fixed 0.5 Slerp halves the remaining angle each update regardless of deltaTime, so 90
      // degrees becomes 45, then 22.5. Pitch and roll are then zeroed.
      this._machine.context.transform.rotation = Quaternion.Slerp(this._machine.context.transform.rotation, targetRotation, 0.5f);

      Vector3 localEulerAngles = this._machine.context.transform.localEulerAngles;
      int angle;
      for (angle = Mathf.RoundToInt(localEulerAngles.y); angle > 360; angle -= 360)
        ;

      this._machine.context.transform.eulerAngles = new Vector3(0.0f, this._machine.context.transform.eulerAngles.y, 0.0f);
      if (this.progress < 0.5f)
        return;

      this._machine.popState();
    }

    public override void end()
    {
      this._machine.context.snapToAngle();
      BuildGraph.instance.DynamicScan();
    }
  }
