using UnityEngine;
using System;

/// <summary>
/// Level 4-1. When Dad is caught dancing (DadBehaviour.DoCaughtDancingScare) the Girl peeks in:
/// from off screen she comes in through the character exit, laughs at him and goes back out.
/// </summary>
public class w4l1Behaviour : LevelBehaviour
{
	/// <summary>
	/// Only an off-screen Girl standing at her outer anchor peeks, so a Girl already in the room
	/// (for example the one who caught him) is left alone.
	/// </summary>
	public void HaveGirlPeek()
	{
		if(!levelcharacters.ContainsKey("Girl") || !levelcharacters.ContainsKey("Dad"))
		{
			return;
		}

		GirlBehaviour girl = levelcharacters["Girl"] as GirlBehaviour;
		if(girl == null || !girl.startsOffScreen || !BuildGraph.instance.AreNeighbors(girl.transform.position, girl.outerAnchor, 0))
		{
			return;
		}

		Vector3 dadPosition = levelcharacters["Dad"].transform.position;

		girl.inIdleLoop = false;
		girl.characterExit.Open();
		girl._machine.changeState<MovingToState>(girl.innerAnchor);
		girl._machine.AddToQueue<CustomActionState>(new Action(() => girl.characterExit.Close()));
		girl._machine.AddToQueue<TurnState>(dadPosition);
		girl._machine.AddToQueue<TimedAnimateState>("Laugh", "_Laugh");
		girl._machine.AddToQueue<CustomActionState>(new Action(() => girl.DisplayFloatingText("FT_LAUGH")));
		girl._machine.AddToQueue<TurnState>(girl.outerAnchor);
		girl._machine.AddToQueue<CustomActionState>(new Action(() => girl.characterExit.Open()));
		girl._machine.AddToQueue<MovingToState>(girl.outerAnchor);
		girl._machine.AddToQueue<CustomActionState>(new Action(() => girl.characterExit.Close()));
	}
}
