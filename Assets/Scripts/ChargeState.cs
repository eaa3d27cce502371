/*
 * Drives the character along its facing with a looping "Charge" animation and locks gestures on it
 * until end unlocks them and stops the loop. The speed is its own speed times speedmultiplier,
 * which is 1.7 by default. The state has no exit of its own.
 */
using UnityEngine;

  public class ChargeState : SKState<CharacterBehaviour>
  {
    private float speedmultiplier = 1.7f;

    public ChargeState()
    {
      this.animation = "Charge";
    }

    public ChargeState(float speedmultiplier)
    {
      this.speedmultiplier = speedmultiplier;
      this.animation = "Charge";
    }

    public override void begin()
    {
      this._machine.context.snapToAngle();
      this._machine.context.snapToGrid();
      this._machine.context.PlaySoundClip("_Charge", false);
      this._machine.context.SetLoopAnimation(this.animation);
      GameManager.instance.level.lockGestures(this._machine.context.gameObject, true);
    }

    public override void reason()
    {
    }

    public override void update(float deltaTime)
    {
      int stepDistance = 2;
      Vector3 forward = this._machine.context.transform.forward;
      // The target is always 2 units ahead and flattened to y 0. While a frame's step is under 2,
      // MoveTowards moves the full speed*multiplier*deltaTime. For example, speed 3 at 60 fps
      // gives 3*1.7/60, about 0.085 per frame.
      Vector3 target = this._machine.context.transform.position + forward.normalized * stepDistance;
      target.y = 0.0f;
      Vector3 position = Vector3.MoveTowards(this._machine.context.transform.position, target, this._machine.context.speed * this.speedmultiplier * deltaTime);
      this._machine.context.rigidbody.MovePosition(position);
    }

    public override void end()
    {
      GameManager.instance.level.unlockGestures(this._machine.context.gameObject);
      this._machine.context.StopLoopAnimation();
    }
  }
