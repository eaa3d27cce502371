/*
 * Reports level 1-2 achievements from game events. A rat trap or a backing-up bump reports at
 * once; bottle hits report from the second hit on.
 */
using UnityEngine;

public class w1l2Behaviour : LevelBehaviour
{
	public GUIStyle m_tempTutorialStyle;
	public GUIStyle m_tempButtonStyle;
	/// <summary>
	/// Counts bottle hits on characters for the whole level.
	/// </summary>
	int m_bottlehits = 0;
	
	public override void OnEnable()
	{
		base.OnEnable();
		GameEventManager.CharBumpedWhileBackingEvent+=HandleCharBumpedWhileBacking;
		GameEventManager.RatTrappedEvent+=HandleRatTrapped;
		GameEventManager.CharGotHitByBottle += HandleCharGotHitByBottle;
	}
	public override void OnDisable()
	{
		base.OnDisable();
		GameEventManager.CharBumpedWhileBackingEvent-=HandleCharBumpedWhileBacking;
		GameEventManager.RatTrappedEvent-=HandleRatTrapped;
		GameEventManager.CharGotHitByBottle -= HandleCharGotHitByBottle;
	}

	void HandleCharGotHitByBottle(CharacterBehaviour character)
	{
		m_bottlehits++;
		// Reaches the threshold on the second hit and reports again on every hit after it.
		if(m_bottlehits>=2) {
			AchievementManager.ReportAchievement("ACH_1-2_DOUBLE_BOTTLE", 100.0f);
		}
	}

	void HandleRatTrapped(ItemBehaviour item)
	{
		AchievementManager.ReportAchievement("ACH_1-2_RAT_TRAP", 100.0f);
	}

	void HandleCharBumpedWhileBacking(CharacterBehaviour character)
	{
		AchievementManager.ReportAchievement("ACH_1-2_TWO_BUMPERS_IN_A_ROW", 100.0f);
	}
	


}
