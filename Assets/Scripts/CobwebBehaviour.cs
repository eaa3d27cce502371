using UnityEngine;

/// <summary>
/// Cobwebs that can be swept away and respawn after a while.
/// </summary>

public class CobwebBehaviour : ItemBehaviour
{
	StopWatch m_Stopwatch = new StopWatch();
	public float respawnTime = 4.0f;

    public override void HandleGhostLeveled()
    {
    }

    public override void StartFinalScareSwirl(float height)
    {
    }

    public override void FixedUpdate()
    {
		m_Stopwatch.Update ();
		// The timer runs only after GetCleaned starts it. After the respawn it stops until the
		// next cleaning.
		if (m_Stopwatch.RetrieveTimeElapsed() >= respawnTime)
        {
			m_Stopwatch.Stop ();
			Respawn();
		}
	}

	//called by the trashbarrel when sweeping
	public void GetCleaned()
    {
		PlayAnimation("crumble");
		m_Stopwatch.Reset ();
		m_Stopwatch.Start ();
	}

	void Respawn()
    {
		// A negative speed plays "crumble" backwards from the end, so the web re-forms.
		PlayAnimation ("crumble", -1, true, -1);
	}
}
