/*
 * Sends the girl toward her innerAnchor through the given Seeker and has no exit of its own. end
 * stops the Seeker and unlocks gestures on her. The context must be a GirlBehaviour.
 */
using UnityEngine;

  public class GirlReturnToAnchor : SKState<CharacterBehaviour>
  {
    private GirlBehaviour girl;
    private Seeker seeker;

    public GirlReturnToAnchor(Seeker seeker)
    {
      this.seeker = seeker;
    }

    public override void begin()
    {
      this.girl = this._machine.context as GirlBehaviour;
      this.seeker.startMovingToTarget(this.girl.innerAnchor, false, true, null);
    }

    public override void update(float deltaTime)
    {
    }

    public override void end()
    {
      this.seeker.stopMovement();
      GameManager.instance.level.unlockGestures(this._machine.context.gameObject);
    }
  }
