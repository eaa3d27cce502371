/*
 * Turns the character toward a stored aim point, plays the one-shot "Shoot" animation, and pops
 * once the character's reactiontime has passed. The aim point is copied when the state is built. A
 * GameObject target that moves afterwards is still faced at its old position.
 */
using UnityEngine;

public class ArrowShootingState : SKState<CharacterBehaviour>
{
  public Vector3 targetPosition;
  private float starttime;
  public GameObject target;

  public ArrowShootingState(GameObject target)
  {
    this.targetPosition = target.transform.position;
    this.animation = "Shoot";
    this.target = target;
  }

  public ArrowShootingState(Vector3 targetposition)
  {
    this.targetPosition = targetposition;
    this.animation = "Shoot";
  }

  public override void begin()
  {
    this._machine.context.transform.LookAt(this.targetPosition);
    this.starttime = Time.time;
    this._machine.context.snapToAngle();
    this._machine.context.PlayBeatAnimation(this.animation);
  }

  public override void update(float deltaTime)
  {
    // Measured with Time.time from the start time recorded in begin, and reactiontime is re-read
    // from the context on every update.
    if (Time.time - this.starttime < this._machine.context.reactiontime)
      return;

    GrandpaBehaviour grandpaBehaviour = this._machine.context.gameObject.GetComponent<GrandpaBehaviour>();

    if (grandpaBehaviour == null)
      this._machine.popState();
    else
      this._machine.popState();
  }

  public override void end()
  {
  }
}
