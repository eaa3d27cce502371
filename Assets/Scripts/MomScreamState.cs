/*
 * A state that locks the character's gestures and plays a scream sound and animation. It pops
 * itself once the clip's length has elapsed, and end unlocks the gestures.
 */
using UnityEngine;

public class MomScreamState : SKState<CharacterBehaviour> {

	float duration = GLOBALS.MOMSCREAMDURATION;
	StopWatch watch = new StopWatch();

	public override void begin()
	{
		GameManager.instance.level.lockGestures (_machine.context.gameObject, true);
		// This overwrites the GLOBALS default with the length that PlaySoundClip returns.
		duration = _machine.context.PlaySoundClip ("_Scream", false);
		_machine.context.PlayBeatAnimation ("Scream");
		watch.Start (false);
	}

	public override void update(float deltaTime) 
	{
		watch.Update ();
		if (watch.RetrieveTimeElapsed () >= duration)
			_machine.popState ();
	}

	public override void end()
	{
		GameManager.instance.level.unlockGestures (_machine.context.gameObject);
	}
}
