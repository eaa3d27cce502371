using UnityEngine;

/// <summary>
/// The butler of level 5-7, the boss; the level script moves and animates him. Each of his
/// tentacles that gets hit hurts him, which scares him, and the scare gives the ghost a skull.
/// </summary>
public class ButlerBehaviour : CharacterBehaviour
{
	#region Tentacles
	/// <summary>
	/// Called by a tentacle that took damage (TentacleMoving/Shooting/SlammingBehaviour).
	/// Ignored during the final scare.
	/// </summary>
	public void GetHurt()
	{
		if(GameManager.instance.level.state == LevelBehaviour.WMLevelState.finalscare)
		{
			return;
		}

		inIdleLoop = false;
		DisplayFloatingText("FT_PUNCHED");
		_machine.changeState<ScaredState>();
	}
	#endregion
}
