/*
 * A trap that cycles through idle, active, occupied and crumbled. Tapping switches between idle
 * and active, a character entering a trap that is neither idle nor crumbled gets stuck, and
 * TrapVictim and ReleaseVictim move the trap to occupied and then to crumbled. When the maid
 * exists, she is told of each trapped character, and her touch on a trap holding a victim releases
 * that victim instead of springing the trap.
 */
using UnityEngine;

public class MouseTrapBehaviour : ItemBehaviour {

	public MouseTrapState state;
	
	private GameObject m_trappedVictim;
	/// <summary>
	/// Found in Start by the object name Maid. It stays null when no such object exists, and the
	/// null checks below then skip the maid.
	/// </summary>
	private MaidBehaviour maid;

	public override void Start() {
		base.Start();
		GameObject maidObject = GameObject.Find("Maid");
		if(maidObject != null) {
			maid = maidObject.GetComponent<MaidBehaviour>();
		}
	}

	public override void OnTriggerEnter(Collider collider) {
		switch (collider.gameObject.tag) {
			case "character":
				// An idle or crumbled trap lets characters pass, while an occupied trap still
				// springs on a character that isn't the maid.
				if (state == MouseTrapState.idle || state == MouseTrapState.crumbled)
					break;
				
				CharacterBehaviour character = collider.GetComponent<CharacterBehaviour>();
				if(character.GetType() == typeof(MaidBehaviour) && m_trappedVictim != null && m_trappedVictim.GetComponent<CharacterBehaviour>() != null)
				{
					m_trappedVictim.GetComponent<CharacterBehaviour>().LeaveMouseTrap();
				}	
				else
				{
					PlayAnimation("spring", -1, true);
					character.GetStuckinMouseTrap(this);	
				}
				break;
			case "rat":
				// A rat stops the trap only while it is sliding, whereas any other tag stops it,
				// snaps it to the grid and fires the stopped event every time.
				if (b_isMoving) {
					b_isMoving = false;
					snapToGrid();
					SetAnchorPosition();
					GameEventManager.TriggerSlidingItemHasStopped(this);
				}
				break;
			default:
				b_isMoving = false;
				snapToGrid();
				SetAnchorPosition();
				GameEventManager.TriggerSlidingItemHasStopped(this);
				break;
		}
	}

	public override void OnTap() {
		if (GameManager.instance.level.ghostLevel < Level)
			return;

		switch (state) {
			case MouseTrapState.idle:
				DoTapGhostParticles();
				PlayAnimation("arm", -1, true);
				GameManager.instance.PlayClip(GLOBALS.MOUSETRAPARMCLIP, false);
				state = MouseTrapState.active;
				break;
			case MouseTrapState.active:
				DoTapGhostParticles();
				PlayAnimation("disarm", -1, true);
				state = MouseTrapState.idle;
				break;
		}
	}

	
	
	public void TrapVictim(GameObject victim) {
		state = MouseTrapState.occupied;
		m_trappedVictim = victim;
		// Disabling the collider keeps further triggers away from the trap while it holds the
		// victim.
		collider.enabled = false;
		GameManager.instance.PlayClip(GLOBALS.MOUSETRAPSPRINGCLIP, false);
		if(maid != null && victim.GetComponent<CharacterBehaviour>() != null)
		{
			maid.FreeFromTrap(this);	
		}
		clickable = false;
	}

	public void ReleaseVictim() {
		PlayAnimation("crumble", -1, true);
		state = MouseTrapState.crumbled;
		clickable = false;
		m_trappedVictim = null;
	}

	public void DisarmTrap() {
		if (state != MouseTrapState.idle) {
			PlayAnimation("disarm", -1, true);
			state = MouseTrapState.idle;
			m_trappedVictim = null;
		}
	}

	public void SnapShut() {
		// Unlike DisarmTrap, this plays the spring animation, but both leave the trap idle and
		// empty.
		if (state != MouseTrapState.idle) {
			PlayAnimation("spring", -1, true);
			state = MouseTrapState.idle;
			m_trappedVictim = null;
		}
	}

	public enum MouseTrapState {
		idle,
		active,
		occupied,
		crumbled
	}

	public GameObject victim {
		get {return m_trappedVictim;}
	}
}
