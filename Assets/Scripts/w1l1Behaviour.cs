/*
 * Tracks level 1-1 events: it counts bottle hits and broken china to report achievements, and
 * shows a house talkie box at the china cabinet at set skull and ghost-level milestones.
 */
using UnityEngine;

public class w1l1Behaviour : LevelBehaviour
{
	int m_bottlehits = 0, m_chinabroken = 0;
	private GameObject lockingObject;

	public override void OnEnable()
	{
		base.OnEnable();
		GameEventManager.CharGotHitByBottle += HandleCharGotHitByBottle;
		GameEventManager.ItemDestroyedEvent += HandleItemDestroyedEvent;
		GameEventManager.GhostLeveledEvent += HandleGhostLeveledEvent;
		GameEventManager.GhostGainedSkull += HandleGhostGainedSkull;
	}
	public override void OnDisable()
	{
		base.OnDisable();
		GameEventManager.CharGotHitByBottle-=HandleCharGotHitByBottle;
		GameEventManager.ItemDestroyedEvent-=HandleItemDestroyedEvent;
		GameEventManager.GhostLeveledEvent-=HandleGhostLeveledEvent;
		GameEventManager.GhostGainedSkull-=HandleGhostGainedSkull;
	}

	public override void Start()
	{
		base.Start();
		// The china cabinet is where the talkie boxes below are shown.
		lockingObject = GameObject.FindGameObjectWithTag("chinacabinet");
	}

	void HandleGhostGainedSkull() {
		// Shown once the skull count equals 6 when this event fires.
		if (earnedSkulls == 6) {
			GameManager.instance.ShowTalkie(lockingObject, "Wayward Manor", GetLevelTextQueue("_HOUSE_BOX_FINAL_"), Talkie.Portrait.HOUSE);
		}
	}
	void HandleGhostLeveledEvent() {
		if(ghostLevel == 2) {
			GameManager.instance.ShowTalkie(lockingObject, "Wayward Manor", GetLevelTextQueue("_HOUSE_BOX_LEVEL_"), Talkie.Portrait.HOUSE );
		}
	}

    void HandleItemDestroyedEvent(ItemBehaviour item)
    {
		// Only wall-hanging objects and moving carts count as china. At the fourth break, and
		// again at every break after it, the achievement is reported.
		if (item.tag == "wallhangingobject" || item.tag == "movingcart") {
			m_chinabroken++;
			if (m_chinabroken >= 4) {
				AchievementManager.ReportAchievement("ACH_1-1_CRASH_CHINA_PLATES", 100.0f);
			}
		}
		else if (item.tag=="chinacabinet") {
			AchievementManager.ReportAchievement("ACH_1-1_CRASH_CHINA_SHELF", 100.0f);
		}

    }

    void HandleCharGotHitByBottle(CharacterBehaviour character)
    {
		m_bottlehits++;
		// Reported at the fourth hit and again on each later hit.
		if(m_bottlehits>=4) {
			AchievementManager.ReportAchievement("ACH_1-1_ALL_BOTTLES", 100.0f);
		}
    }
    
}
