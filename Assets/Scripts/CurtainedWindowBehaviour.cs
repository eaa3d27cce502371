/*
 * Toggles a curtained window open or closed on tap. Both transitions raycast along the window's
 * forward direction for the nearest item. Closing tells that item through
 * HandleCurtainedWindowClosed, and opening pushes it unless the graph reports it blocked. Opening
 * locks gestures, and FixedUpdate calls unlockGestures once m_windowtimer has elapsed. FixedUpdate
 * does nothing while FROZEN.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A curtained window that can be opened and closed.
/// </summary>

public class CurtainedWindowBehaviour : ItemBehaviour
{
    private float m_starttime;
	private float m_timefrozen;
	private float m_elapsedtime;
	/// <summary>
	/// Seconds after opening before FixedUpdate starts calling unlockGestures.
	/// </summary>
	private float m_windowtimer = 0.1f;
	public enum CurtainedWindowState {open, closed};
	public CurtainedWindowState state = CurtainedWindowState.closed;

	//switch the curtainedwindow
	public override void OnTap ()
	{
        if (GameManager.instance.level.ghostLevel < Level)
        {
            return;
        }
        switch (state)
        {
		case CurtainedWindowState.open:
            DoTapGhostParticles();
			CloseWindow();
			break;
		case CurtainedWindowState.closed:
            DoTapGhostParticles();
			OpenWindow();
			break;
		default:
			break;
		}
	}

    public void CloseWindow()
    {
		// The state guard makes a repeated close, or a repeated open below, a no-op.
		if (state != CurtainedWindowState.closed)
        {
			state = CurtainedWindowState.closed;
			ItemBehaviour tItemBehaviour;
			RaycastHit tRaycastHit;
			GetFirstItem(out tItemBehaviour, out tRaycastHit);
            PlayAnimation("close");
			// GetFirstItem leaves the item null when nothing qualifying is hit.
			if (tItemBehaviour != null)
				tItemBehaviour.HandleCurtainedWindowClosed(this, tRaycastHit);   
            GameManager.instance.PlayClip(GLOBALS.CURTAINEDWINDOWCLOSECLIP);
            GameEventManager.TriggerCurtainedWindow(this);
		}
	}

	public void OpenWindow()
    {
		if (state != CurtainedWindowState.open)
        {
			state = CurtainedWindowState.open;
            GameManager.instance.level.lockGestures(gameObject, true);
			m_starttime = Time.time;
            m_elapsedtime = 0;
            m_timefrozen = 0;
            GameManager.instance.PlayClip(GLOBALS.CURTAINEDWINDOWOPENCLIP);
            PlayAnimation("open");
            Instantiate(Resources.Load("Prefabs/Particles/GlitterFX"), transform.position, Quaternion.Euler(270, 0, 0));
			// push the item that intersects the windows forward direction if any(pushed when closed condition)
			ItemBehaviour tItemBehaviour;
			RaycastHit tRaycastHit;
			GetFirstItem(out tItemBehaviour, out tRaycastHit);
			// The item is pushed only if BuildGraph says no neighbor blocks it along the window's
			// forward direction.
			if (tItemBehaviour != null && !BuildGraph.instance.IsBlockedByNeighbor(tItemBehaviour.gameObject, this.transform.forward))
				tItemBehaviour.GetPushedByCurtainedWindow(this, tRaycastHit);
            GameEventManager.TriggerCurtainedWindow(this);
		}
	}

    public override void DoIdleShake()
    {
		if (state == CurtainedWindowState.open)
            return;
        base.DoIdleShake();
    }

    void GetFirstItem(out ItemBehaviour item, out RaycastHit hit)
    {
        item = null;
        hit = new RaycastHit();
        // The ray starts 0.2 up at the window's x and z and has no length limit; the 50-unit
        // DrawRay only shows it in the editor.
        Vector3 tOrigin = new Vector3(transform.position.x, 0.2f, transform.position.z);
        var tAllHit = new List<RaycastHit>(Physics.RaycastAll(tOrigin, transform.forward));
        Debug.DrawRay(tOrigin, transform.forward * 50, Color.blue, 5.0f);
        // sorting the hit list by distance
        tAllHit = tAllHit.OrderBy(rhit => rhit.distance).ToList();
		foreach (var rayCastHit in tAllHit)
        {
            ItemBehaviour tTargetItemBehaviour = rayCastHit.collider.gameObject.GetComponent<ItemBehaviour>();
            // Colliders tagged "curtainedwindow", including this one, are skipped.
            if (tTargetItemBehaviour != null && tTargetItemBehaviour.tag != "curtainedwindow")
            {
                item = tTargetItemBehaviour;
                hit = rayCastHit;
                break;
            }
        }
    }

    public override void StartFinalScareSwirl(float height)
    {
    }

    public override void FixedUpdate()
    {
        if (FROZEN)
            return;
        base.FixedUpdate();
        if (state == CurtainedWindowState.open)
        {
            // Example: opened at 10.00, now 10.12, with no frozen time, gives 0.12 ≥ 0.1, so
            // unlockGestures is called. It is called on every later step while the window stays
            // open.
            m_elapsedtime = Time.time - m_starttime - m_timefrozen;
            if (m_elapsedtime >= m_windowtimer)
            {
				GameManager.instance.level.unlockGestures(gameObject);
            }
        }
	}

}
