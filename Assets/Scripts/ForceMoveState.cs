/*
 * Slides the character straight to a ground-level destination by setting transform.position
 * directly, with gestures locked until end. It uses movingspeed or the character's own speed. On
 * arrival it snaps exactly onto the destination, rescans the navigation graph and pops.
 */
using UnityEngine;

  public class ForceMoveState : SKState<CharacterBehaviour>
  {
    private Vector3 destination;
    public float movingspeed = -1f;

    public ForceMoveState(Vector3 destination)
    {
      // y is forced to 0, so the character is also pulled toward ground height.
      this.destination = new Vector3(destination.x, 0.0f, destination.z);
      this.animation = string.Empty;
    }

    public ForceMoveState(Vector3 destination, string animation, float moveSpeed)
    {
      this.destination = new Vector3(destination.x, 0.0f, destination.z);
      this.movingspeed = moveSpeed;
      this.animation = animation;
    }

    public override void begin()
    {
      GameManager.instance.level.lockGestures(this._machine.context.gameObject, true);

      // Any speed of zero or less, including the default -1, falls back to the character's speed.
      if (this.movingspeed <= 0f)
        this.movingspeed = this._machine.context.speed;

      if ((this.animation.Length >= 1))
        this._machine.context.PlayBeatAnimation(this.animation);
    }

    public override void update(float deltaTime)
    {
      Vector3 position = this._machine.context.transform.position;
      this._machine.context.transform.position = Vector3.MoveTowards(position, this.destination, this.movingspeed * deltaTime);
      // This checks the position from before this frame's move. Once a frame starts within 0.2
      // units, the character snaps onto the destination.
      if (Vector3.Distance(position, this.destination) >= 0.2f)
        return;

      this._machine.context.transform.position = this.destination;
      BuildGraph.instance.DynamicScan();
      this._machine.popState();
    }

    public override void end()
    {
      GameManager.instance.level.unlockGestures(this._machine.context.gameObject);
    }
  }
