/*
 * Reports level 1-4 achievements for rat tail scares, rats killed by firecrackers, and explosions
 * close to every character.
 */
using UnityEngine;
using System.Collections.Generic;

public class w1l4Behaviour : LevelBehaviour
{
	int m_tailscares = 0;

	public override void OnEnable()
	{
		base.OnEnable();
		GameEventManager.CharScaredByRatTail += HandleCharScaredByRatTail;
		GameEventManager.RatKilledByFirecrackerEvent+=HandleRatKilledByFirecracker;
		GameEventManager.ExplosionEvent+=HandleExplosion;
	}
	public override void OnDisable()
	{
		base.OnDisable();
		GameEventManager.CharScaredByRatTail -= HandleCharScaredByRatTail;
		GameEventManager.RatKilledByFirecrackerEvent-=HandleRatKilledByFirecracker;
		GameEventManager.ExplosionEvent-=HandleExplosion;
	}

	void HandleExplosion(ItemBehaviour item)
	{
		// Reports only when every level character is within 1.5 units of the explosion; one
		// character further away blocks it. With no characters listed, it reports.
		bool scareAllCharacters = true;
		foreach (KeyValuePair<string, CharacterBehaviour> character in levelcharacters)
		{
			if (character.Value.distanceTo(item.transform.position) > 1.5f)
				scareAllCharacters = false;
		}
		if(scareAllCharacters)
			AchievementManager.ReportAchievement("ACH_1-4_EXPLOSION_DOUBLE_SCARE", 100.0f);
	}
	
	void HandleRatKilledByFirecracker(ItemBehaviour item)
	{
		AchievementManager.ReportAchievement("ACH_1-4_RAT_EXPLOSION", 100.0f);
	}

	void HandleCharScaredByRatTail(CharacterBehaviour character)
	{
		m_tailscares++;
		// Reported at the second tail scare and again at each later one.
		if(m_tailscares>=2) {
			AchievementManager.ReportAchievement("ACH_1-4_TWO_TAIL_SCARES", 100.0f);
		}
	}
}
