/*
 * Reports level 2-1 achievements for a glove punch and a character stuck in a trap at once, and
 * counts bottle hits for a four-hit achievement.
 */
using UnityEngine;

public class w2l1Behaviour : LevelBehaviour
{
	int m_bottleHits = 0;

	public override void OnEnable()
	{
		base.OnEnable();
		GameEventManager.CharPunchedByGlove += HandleCharPunchedByGlove;
		GameEventManager.CharGotHitByBottle += HandleCharGotHitByBottle;
		GameEventManager.CharStuckInTrapEvent += HandleCharStuckInTrapEvent;
	}
	public override void OnDisable()
	{
		base.OnDisable();
		GameEventManager.CharPunchedByGlove -= HandleCharPunchedByGlove;
		GameEventManager.CharGotHitByBottle -= HandleCharGotHitByBottle;
		GameEventManager.CharStuckInTrapEvent -= HandleCharStuckInTrapEvent;
	}

	void HandleCharStuckInTrapEvent(CharacterBehaviour character)
	{
		AchievementManager.ReportAchievement("ACH_2-1_MOUSETRAP", 100.0f);
	}

	void HandleCharGotHitByBottle(CharacterBehaviour character)
	{
		m_bottleHits++;
		// Reported at the fourth hit and again on every later hit.
		if(m_bottleHits>=4) {
			AchievementManager.ReportAchievement("ACH_2-1_FOUR_BOTTLE_SCARES", 100.0f);
		}
	}


	void HandleCharPunchedByGlove(CharacterBehaviour character)
	{
		AchievementManager.ReportAchievement("ACH_2-1_GLOVE_SCARE", 100.0f);
	}
}
