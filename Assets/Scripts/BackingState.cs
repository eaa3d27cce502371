/*
 * Pushes a character backwards along a direction while a spin loop animation plays, until
 * something ends the state. On end the character is snapped to the grid, and the pathfinding graph
 * is rescanned.
 */
using UnityEngine;

public class BackingState : SKState<CharacterBehaviour>
{
    Vector3 vDirection;
    private bool useForward = false;

    public BackingState()
    {
        animation = "SpinLoop";
        useForward = true;
    }

    public BackingState(string animation)
    {
        this.animation = animation;
        useForward = true;
    }

    public BackingState(string animation, Vector3 direction)
    {
        vDirection = direction;
        this.animation = animation;
    }

    public override void begin()
    {
        // Only the two-argument constructor leaves useForward false; the other constructors take
        // the facing direction at begin time, not at construction.
        if (useForward)
            vDirection = _machine.context.transform.forward;
        _machine.context.PlaySoundClip(GLOBALS.BACKUPCLIP, false);
        animation = "SpinLoop";
        _machine.context.SetLoopAnimation(animation);
    }

    public override void reason()
    {
    }

    public override void update(float deltaTime)
    {
        int distanceToBack = 2; 
        
        // The target is rebuilt from the current position every frame, so it is never reached and
        // movement continues until the state ends.
        Vector3 targetPosition = _machine.context.transform.position + vDirection.normalized * distanceToBack;
        targetPosition.y = 0;
        Vector3 newPosition = Vector3.MoveTowards(_machine.context.transform.position, targetPosition, _machine.context.speed * GLOBALS.BACKINGSTATESPEEDMULTIPLIER * deltaTime);

        _machine.context.rigidbody.MovePosition(newPosition);
    }

    public override void end()
    {
        _machine.context.snapToGrid();
        _machine.context.StopLoopAnimation();
        BuildGraph.instance.DynamicScan();
    }
}
