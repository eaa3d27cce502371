/*
 * Faces the girl toward her outerAnchor and walks her there along a direction fixed in begin. On
 * the frame whose step would overshoot, she snaps onto the anchor and the state pops. The context
 * must be a GirlBehaviour.
 */
using UnityEngine;

  public class GirlExitRoom : SKState<CharacterBehaviour>
  {
    private GirlBehaviour girl;
    private Vector3 exitDir;

    public override void begin()
    {
      this.girl = this._machine.context as GirlBehaviour;
      this.exitDir = (this.girl.outerAnchor - this.girl.transform.position).normalized;
      this.girl.transform.LookAt(this.girl.outerAnchor);
    }

    public override void update(float deltaTime)
    {
      // The step is Time.deltaTime times speed. For example, speed 2 at 60 fps gives about 0.033,
      // so she snaps once she is closer than that.
      float step = Time.deltaTime * this.girl.speed;
      float remaining = Vector3.Distance(this.girl.transform.position, this.girl.outerAnchor);
      if (step > remaining)
      {
        this.girl.transform.position = this.girl.outerAnchor;
        this._machine.popState();
      }
      else
      {
        // exitDir is normalized, so she walks at her own speed.
        this.girl.transform.Translate(this.exitDir * step, Space.World);
      }
    }

    public override void end()
    {
    }
  }
