/*
 * A character state that turns its owner to face a victim and then pops itself off the machine
 * once the stopwatch reaches the given duration.
 */
using UnityEngine;

public class MaidScoldingState : SKState<CharacterBehaviour> {

		private GameObject victim;
		private float duration;
		private StopWatch stopwatch;

		/// <summary>
		/// If no duration is passed, GLOBALS.SCOLDDURATION is used.
		/// </summary>
		public MaidScoldingState (GameObject victim, float duration = GLOBALS.SCOLDDURATION) {
				this.victim = victim;
				this.duration = duration;

				this.stopwatch = new StopWatch ();
		}

		override public void begin () 
		{
				stopwatch.Start (false);
				_machine.context.transform.LookAt (victim.transform.position);
		}

		override public void update (float deltaTime) 
		{
				stopwatch.Update ();
				// This is checked on every update, so the pop happens on the first frame at or
				// past the duration.
				if (stopwatch.RetrieveTimeElapsed () >= duration) {
						_machine.popState ();
				}
		}

		override public void end() 
		{
		}

}
