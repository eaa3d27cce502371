using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Walks its character along a path of walkable BuildGraph cells at speed, one step each
/// FixedUpdate, and stands still while FROZEN. On arrival it pops the state that started the walk
/// when asked (the moving states never pop themselves), then calls the arrival action.
/// </summary>
public class Seeker : MonoBehaviour
{
	#region variables

	public float 					speed 		= 3.0f;		//units per second
	public bool 					FROZEN;						//when true, the walk is held where it is

	private CharacterBehaviour 		m_character;
	private SKState<CharacterBehaviour> m_ownerState;			//the state that started the walk
	private List<Vector3> 			m_path;
	private int 					m_pathIndex;
	private Vector3 				m_target;
	private bool 					b_moving;
	private bool 					b_goToClosest;
	private bool 					b_popStateOnArrival;
	private System.Action 			m_onArrival;
	private int 					m_scanCount 	= -1;		//the BuildGraph scan the path was planned on
	private int 					m_walkID;					//changes with every start and stop
	private BuildGraph.GridPosition m_currentCell;

	#endregion

	#region Properties
	private CharacterBehaviour character
	{
		get
		{
			if(m_character == null)
				m_character = GetComponent<CharacterBehaviour>();
			return m_character;
		}
	}
	#endregion

	#region Movement control

	/// <summary>
	/// Starts walking to target from the next FixedUpdate on. goToClosest: when the target cannot
	/// be reached, walk to the reachable cell nearest to it (else stand until a rescan opens a path).
	/// </summary>
	public void startMovingToTarget(Vector3 target, bool goToClosest, bool popStateOnArrival, System.Action onArrival = null)
	{
		m_walkID++;
		m_target = target;
		b_goToClosest = goToClosest;
		b_popStateOnArrival = popStateOnArrival;
		m_onArrival = onArrival;
		m_ownerState = (character != null && character._machine != null) ? character._machine.currentState : null;
		m_path = null;
		m_scanCount = -1;
		m_currentCell = BuildGraph.instance.GetGridPosition(transform.position);
		b_moving = true;
	}

	public void stopMovement()
	{
		m_walkID++;
		b_moving = false;
		m_path = null;
		m_onArrival = null;
		m_ownerState = null;
	}

	/// <summary>
	/// Answers through the character's ReactToPathpossibleQuery: the path's points, or null when
	/// the target cannot be reached.
	/// </summary>
	public void HasPathAvailable(Vector3 target)
	{
		character.ReactToPathpossibleQuery(BuildGraph.instance.FindPath(transform.position, target, false));
	}

	#endregion

	#region Update Logic

	void FixedUpdate()
	{
		if(!b_moving || FROZEN)
			return;

		// The state that asked for the walk has ended without stopping it.
		if(m_ownerState != null && character._machine.currentState != m_ownerState)
		{
			stopMovement();
			return;
		}

		// Planned here rather than when asked, and again whenever the grid was rescanned.
		if(m_scanCount != BuildGraph.instance.scanCount)
		{
			m_scanCount = BuildGraph.instance.scanCount;
			m_path = BuildGraph.instance.FindPath(transform.position, m_target, b_goToClosest);
			m_pathIndex = 0;
		}

		if(m_path == null)
			return;

		float step = speed * Time.deltaTime;
		Vector3 position = transform.position;
		while(m_pathIndex < m_path.Count)
		{
			Vector3 waypoint = new Vector3(m_path[m_pathIndex].x, position.y, m_path[m_pathIndex].z);
			float distance = Vector3.Distance(position, waypoint);
			if(distance > 0.001f)
			{
				transform.rotation = Quaternion.LookRotation(waypoint - position);
			}
			if(distance > step)
			{
				position = Vector3.MoveTowards(position, waypoint, step);
				break;
			}
			step -= distance;
			position = waypoint;
			m_pathIndex++;
		}
		transform.position = position;

		BuildGraph.GridPosition cell = BuildGraph.instance.GetGridPosition(position);
		if(cell.x != m_currentCell.x || cell.y != m_currentCell.y)
		{
			int walkID = m_walkID;
			m_currentCell = cell;
			GameEventManager.TriggerCharEnteredCell(character);
			// A handler may have changed the character's state, and with it the walk.
			if(walkID != m_walkID)
				return;
		}

		if(m_pathIndex >= m_path.Count)
		{
			Arrive();
		}
	}

	private void Arrive()
	{
		System.Action onArrival = m_onArrival;
		bool popState = b_popStateOnArrival;
		SKState<CharacterBehaviour> owner = m_ownerState;
		// Cleared first: the pop ends the moving state, which stops the seeker, and may begin a
		// next state that starts a new walk.
		stopMovement();

		// Only the state that asked is popped, never one that replaced it meanwhile.
		if(popState && owner != null && character._machine.currentState == owner)
		{
			character._machine.popState();
		}
		if(onArrival != null)
		{
			onArrival();
		}
	}

	#endregion
}
