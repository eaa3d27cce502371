/*
 * Rise and DescendAndDisappear drive an Animator on the child named by m_itemID through
 * PlayAnimation. DescendAndDisappear also switches the state to descending and starts a stopwatch,
 * which FixedUpdate then polls each step. Once a second has elapsed, FixedUpdate plays the recoil
 * clip and destroys the object.
 */
using UnityEngine;

/// <summary>
/// Tentacle that rises, takes one hit and destroys itself one second later.
/// </summary>
public class TentaclePunchingBehaviour : ItemBehaviour
{
    enum PunchingTentacleState
    {
        idle,
        descending
    }

    /// <summary>
    /// Starts as idle, the enum's default, and only DescendAndDisappear changes it.
    /// </summary>
    PunchingTentacleState state;
    StopWatch m_watch = new StopWatch();

    public void Rise()
    {
        PlayAnimation("Rise");
    }
    public void DescendAndDisappear()
    {
        PlayAnimation("Hit");
        state = PunchingTentacleState.descending;
        // Restarting the watch here makes the one-second delay count from the hit.
        m_watch.Start(false);
    }
    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (state == PunchingTentacleState.descending)
        {
            m_watch.Update();
            if (m_watch.RetrieveTimeElapsed() >= 1.0f)
            {
                GameManager.instance.PlayClip(GLOBALS.TENTACLERECOILCLIP,false);
                Destroy(this.gameObject);
            }
        }
    }
    public override void DoIdleShake()
    {
        GameManager.instance.PlayClip(GLOBALS.TENTACLEIDLECLIP ,false);
    }
    
    /// <summary>
    /// Every animation name becomes an Animator trigger on the child named by m_itemID, except
    /// "idle", which is ignored.
    /// </summary>
    public override void PlayAnimation(string animationname, float duration = -1, bool lockgestures = true, float speed = 1)
    {
        if (animationname == "idle")
        {
            return;
        }
        transform.Find(m_itemID).GetComponent<Animator>().SetTrigger(animationname);
    }
    /// <summary>
    /// Stopping, queuing, rewinding and replacing animations are all ignored, so a trigger already
    /// set cannot be cancelled through these calls.
    /// </summary>
    public override void stopAnimation()
    {
        
    }
    public override void stopAnimation(string oldanimation)
    {
        
    }
    public override void QueueAnimation(string animationname, float duration, bool lockgestures)
    {
    }
    public override void RewindAnimation(string animationname)
    {
    }
    public override void ReplaceAndPlayAnimation(string rewind, string play)
    {
    }
}
