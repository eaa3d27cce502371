using UnityEngine;

/// <summary>
/// Walks to the trap through the seeker. The victim is freed in end.
/// </summary>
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
    // The trap may have no victim, or a victim without a CharacterBehaviour. Either way nothing is
    // freed.
    GameObject gameObject = this.trap.victim;
    this._machine.context.StopLoopAnimation();
    
    if (gameObject == null)
      return;
      
    CharacterBehaviour component = gameObject.GetComponent<CharacterBehaviour>();
    
    if (component == null)
      return;

    component.LeaveMouseTrap();
  }
}
