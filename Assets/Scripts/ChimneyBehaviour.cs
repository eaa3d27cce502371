/*
 * MakeGoonPeekOut plays "Out", shows the GOON child, starts the stopwatch and raises an event.
 * FixedUpdate then waits CHIMNEYGOONPEEKDURATION, plays "In" and hides the child.
 */
using UnityEngine;

/// <summary>
/// A chimney. Letting passing characters choke on smoke and fall asleep.
/// </summary>

public class ChimneyBehaviour : ItemBehaviour
{
    private StopWatch m_watch = new StopWatch();
    enum ChimneyState { idle, goonpeeking}
    /// <summary>
    /// Because of this initial value, FixedUpdate polls the watch before any call to
    /// MakeGoonPeekOut.
    /// </summary>
    ChimneyState state = ChimneyState.goonpeeking;

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (state == ChimneyState.goonpeeking)
        {
            m_watch.Update();
            if (m_watch.RetrieveTimeElapsed() >= GLOBALS.CHIMNEYGOONPEEKDURATION)
            {
                state = ChimneyState.idle;
                PlayAnimation("In");
                transform.Find("GOON").gameObject.SetActive(false);
            }
        }
    }

    public void MakeGoonPeekOut()
    {
        PlayAnimation("Out");
        transform.Find("GOON").gameObject.SetActive(true);
        m_watch.Start();
        state = ChimneyState.goonpeeking;
        GameManager.instance.PlayClip("Characters/GOON/GOON_ChimneyEnter");
        GameEventManager.TriggerGoonPeeksOutOfChimney(this);

    }

    public override void StartFinalScareSwirl(float height)
    {

    }
}
