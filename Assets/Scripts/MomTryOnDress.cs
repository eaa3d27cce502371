/*
 * A state that walks the mom into a dress, waits while the dress switches, then walks her back to
 * the dress's anchor and calls PutOnDress. update moves through the stages in order. It restarts
 * the one shared stopwatch at each change, so each threshold is timed from the start of that
 * stage. begin turns off clicking on all dresses, or pops the state at once if no dress was given.
 */
using UnityEngine;

public class MomTryOnDress : SKState<CharacterBehaviour>
{
	StopWatch m_stopwatch = new StopWatch ();
	DressBehaviour m_dress;

	enum MomTryOnDressStateStage
	{
		momenteringdress,
		momswitchingdress,
		momexitingdress,
		endstage
	}

	/// <summary>
	/// This starts at momenteringdress because that is the enum's default value.
	/// </summary>
	private MomTryOnDressStateStage stage;

	public MomTryOnDress(DressBehaviour dress)
	{
		m_dress = dress;
	}

	public override void begin()
	{
		if (m_dress == null)
		{
			_machine.popState ();
			return;
		}

		m_stopwatch.Start (false);
		m_dress.stopAnimation ();
		m_dress.PlayAnimation ("momenter");

		(_machine.context as MomBehaviour).ToggleAllDressesClickable (false);
	}

	public override void update(float deltaTime)
	{
		m_stopwatch.Update ();

		switch (stage)
		{
		case MomTryOnDressStateStage.momenteringdress :
			_machine.context.transform.LookAt (m_dress.transform.position);
			// MoveTowards moves the character at half its speed and never goes past the dress
			// position.
			_machine.context.transform.position = Vector3.MoveTowards(_machine.context.transform.position, m_dress.transform.position, _machine.context.speed * deltaTime / 2);
			if (m_stopwatch.RetrieveTimeElapsed () >= 0.6666667f)
			{
				stage = MomTryOnDressStateStage.momswitchingdress;
				m_dress.QueueAnimation ("dressswitch", 0.6666667f, true);

				m_stopwatch.Start (false);
			}
			break;

		case MomTryOnDressStateStage.momswitchingdress :
			// No movement happens in this stage; the character just waits for the switch to
			// finish.
			if (m_stopwatch.RetrieveTimeElapsed () >= GLOBALS.MOMTRYONDRESSDURATION)
			{
				stage = MomTryOnDressStateStage.momexitingdress;
				_machine.context.transform.LookAt (m_dress.anchorPosition);

				m_stopwatch.Start (false);
				m_dress.QueueAnimation ("momexit");
			}
			break;

		case MomTryOnDressStateStage.momexitingdress :
			// This walks back to anchorPosition at the same half speed used when entering.
			_machine.context.transform.position = Vector3.MoveTowards(_machine.context.transform.position, m_dress.anchorPosition, _machine.context.speed * deltaTime / 2);
			if (m_stopwatch.RetrieveTimeElapsed () >= 0.6666667f)
			{
				_machine.context.GetComponent<MomBehaviour>().PutOnDress(m_dress);
				stage = MomTryOnDressStateStage.endstage;
			}
			break;
		}

	}

	public override void end()
	{

	}

}
