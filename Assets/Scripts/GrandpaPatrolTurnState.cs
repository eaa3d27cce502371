using UnityEngine;


  /// <summary>
  /// Patrol turn toward a point. It ends after half of duration and then snaps the facing and
  /// rescans.
  /// </summary>
  public class GrandpaPatrolTurnState : SKState<CharacterBehaviour>
  {
    private Vector3 LookAtPoint;
    private float turnduration;
    private float rate;
    private float str;

    public GrandpaPatrolTurnState(Vector3 destination, float duration)
    {
      this.LookAtPoint = destination;
      this.turnduration = duration;
    }

    public override void begin()
    {
      // A duration of 4 ends the turn after 2 s, and a duration of zero ends it on the first
      // update.
      this.rate = 1f / this.turnduration;
    }

    public override void update(float deltaTime)
    {
      Quaternion quaternion;
      // LookRotation needs a non-zero direction, so standing on the point gives identity.
      if (this.LookAtPoint - this._machine.context.transform.position == Vector3.zero)
        quaternion = Quaternion.identity;
      else
        quaternion = Quaternion.LookRotation(this.LookAtPoint - this._machine.context.transform.position);
      this.str = this.str + this.rate * deltaTime;
      // Each frame closes half the remaining angle.
      this._machine.context.transform.rotation = Quaternion.Slerp(this._machine.context.transform.rotation, quaternion, 0.5f);

      Vector3 localEulerAngles = this._machine.context.transform.localEulerAngles;
      int angle;
      for (angle = Mathf.RoundToInt(localEulerAngles.y); angle > 360; angle -= 360)
        ;

      // Only yaw is kept so the character never tilts.
      this._machine.context.transform.eulerAngles = new Vector3(0.0f, this._machine.context.transform.eulerAngles.y, 0.0f);
      if (this.str < 0.5f)
        return;

      this._machine.popState();
    }

    public override void end()
    {
      this._machine.context.snapToAngle();
      BuildGraph.instance.DynamicScan();
    }
  }
