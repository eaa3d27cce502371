/*
 * Starts the character walking to the trap with its Seeker and a looping walk animation, with no
 * arrival check of its own. end stops the animation and, if the trap's victim has a
 * CharacterBehaviour, releases it from the trap.
 */
using UnityEngine;

public class FreeMousetrapState : SKState<CharacterBehaviour>
{
  private MouseTrapBehaviour trap;

  public FreeMousetrapState(MouseTrapBehaviour trap)
  {
    this.trap = trap;
  }

  public override void begin()
  {
    Seeker seeker = this._machine.context.GetComponent<Seeker>();
    seeker.startMovingToTarget(this.trap.transform.position, true, true, null);
    this._machine.context.SetLoopAnimation("Walk");
  }

  public override void update(float deltaTime)
  {
  }

  public override void end()
  {
    GameObject victim = this.trap.victim;
    this._machine.context.StopLoopAnimation();
    
    if (victim == null)
      return;
      
    CharacterBehaviour character = victim.GetComponent<CharacterBehaviour>();
    
    if (character == null)
      return;

    character.LeaveMouseTrap();
  }
}
