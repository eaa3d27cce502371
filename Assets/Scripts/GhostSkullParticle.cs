/*
 * Moves a particle in a straight line from a start point to an end point over
 * GLOBALS.SKULLFLIGHTTOHUDDURATION seconds, then raises a finished event. Init must run first: it
 * stores both endpoints, starts the stopwatch, places the particle at the start and sets the state
 * to moving.
 */
using UnityEngine;

public class GhostSkullParticle : MonoBehaviour
{
    public enum GhostSkullParticleState
    {
        dormant,
        moving,
    }

    public enum GhostSKullParticleType
    {
        normal,
        triangulating
    }

    StopWatch m_stopwatch = new StopWatch();

    Vector3 m_newSkullPosition;

    Vector3 m_startPos;
    Vector3 m_endPos;

    GameObject m_FloatingSkull;


    public GameObject floatingSkull { get { return m_FloatingSkull; } }

    public GhostSKullParticleType particletype;

    public GhostSkullParticleState state;
    public HUDBehaviour.HUDSkullType skulltype = HUDBehaviour.HUDSkullType.normal;

    public void Init(Vector3 startPos, Vector3 endPos, GhostSKullParticleType type, GameObject floatingskull = null)
    {
        m_startPos = startPos;
        m_endPos = endPos;

        // The flight progress is measured from this moment, so calling Init again restarts the
        // flight from the new start point.
        m_stopwatch.Start(false);

        state = GhostSkullParticleState.moving;

        transform.position = m_startPos;

        particletype = type;

        m_FloatingSkull = floatingskull;
    }

    void FixedUpdate()
    {
        m_stopwatch.Update();

        if (state == GhostSkullParticleState.moving)
        {
            // Each axis is interpolated by elapsed/duration. For example, with a duration of 2 and
            // 0.5 seconds elapsed, t is 0.25, so x becomes start.x + 0.25 * (end.x - start.x).
            if (m_stopwatch.RetrieveTimeElapsed() < GLOBALS.SKULLFLIGHTTOHUDDURATION)
            {
                m_newSkullPosition.x = Mathf.Lerp(m_startPos.x, m_endPos.x, m_stopwatch.RetrieveTimeElapsed() / GLOBALS.SKULLFLIGHTTOHUDDURATION);
                m_newSkullPosition.y = Mathf.Lerp(m_startPos.y, m_endPos.y, m_stopwatch.RetrieveTimeElapsed() / GLOBALS.SKULLFLIGHTTOHUDDURATION);
                m_newSkullPosition.z = Mathf.Lerp(m_startPos.z, m_endPos.z, m_stopwatch.RetrieveTimeElapsed() / GLOBALS.SKULLFLIGHTTOHUDDURATION);

                transform.position = m_newSkullPosition;
            }
            else
            {
                // The state stays moving here, so this event is raised on every later FixedUpdate
                // until something else changes the state or removes the object.
                GameEventManager.TriggerGhostSkullParticleFinished(this);
            }
        }
    }
}
