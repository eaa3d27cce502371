/*
 * Sends a character to a target through its Seeker at a multiplied speed, with gestures on it
 * locked and a dash animation looping. begin saves the Seeker's speed before scaling it, and end
 * restores that speed, so the two must pair. end also stops movement, snaps the character onto the
 * target when close, and unlocks gestures.
 */
using UnityEngine;

public class DashState : SKState<CharacterBehaviour>
{
	public Vector3 target;
    private bool goToClosest = false;
    public float normalSpeed;
    public float Speedmultiplier;

    public DashState(Vector3 target, float Speedmultiplier)
	{
		this.target = target;
        this.Speedmultiplier = Speedmultiplier; 
    }

    public DashState(Vector3 target, float Speedmultiplier, bool goToClosest)
    {
        this.target = target;
        this.Speedmultiplier = Speedmultiplier;
        this.goToClosest = goToClosest;
    }

    public override void begin()
	{
		animation = "Dash";
		GameManager.instance.level.lockGestures(_machine.context.gameObject, true);
		if (_machine.context.transform.Find("group1") != null )
			_machine.context.transform.Find("group1").localEulerAngles = new Vector3(0, 0, 0);                

        Seeker mover = _machine.context.GetComponent<Seeker>();

        normalSpeed = mover.speed;
        // normalSpeed is read before scaling so end can undo the multiplier, e.g. speed 3 with
        // multiplier 2 dashes at 6 and is restored to 3.
        mover.speed = normalSpeed * Speedmultiplier;        
        mover.startMovingToTarget(target, goToClosest, true);
        
		_machine.context.PlaySoundClip("_Dash", false);
		_machine.context.SetLoopAnimation( animation );
    }
	
	
	public override void update( float deltaTime )
	{
		_machine.context.snapToAngle();
	}

	
	public override void end()
	{
		// Within 0.6 units the position is set exactly to the target, e.g. a dash that stops 0.4
		// short lands on it.
		if(_machine.context.distanceTo(target) < 0.6)
			_machine.context.transform.position = target;

		_machine.context.GetComponent<Seeker>().stopMovement();
        _machine.context.GetComponent<Seeker>().speed = normalSpeed;
		_machine.context.snapToAngle();
		_machine.context.StopLoopAnimation();
		GameManager.instance.level.unlockGestures(_machine.context.gameObject);
	}
}
