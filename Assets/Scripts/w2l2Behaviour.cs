/*
 * Reports level 2-2 achievements from game events: bottle hits, doll vomit that lands near both
 * the mom and a dress, and a final scare reached only through messy-dress scares.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class w2l2Behaviour : LevelBehaviour
{
	int m_bottlehits = 0;
	/// <summary>
	/// Counts messy-dress events; DoFinalScare compares it with the level's total scares.
	/// </summary>
	int m_momputsonmessydress = 0;

	public override void OnEnable()
	{
		base.OnEnable();
		GameEventManager.CharGotHitByBottle += HandleCharGotHitByBottle;
		GameEventManager.DollVomitingEvent+=HandleDollVomitingEvent;
		GameEventManager.CharPutsOnMessyDress += HandleCharPutsOnMessyDress;
	}
	public override void OnDisable()
	{
		base.OnDisable();
		GameEventManager.CharGotHitByBottle -= HandleCharGotHitByBottle;
		GameEventManager.DollVomitingEvent -= HandleDollVomitingEvent;
		GameEventManager.CharPutsOnMessyDress -= HandleCharPutsOnMessyDress;
	}

	void HandleCharPutsOnMessyDress(CharacterBehaviour character)
	{
		Debug.Log("puts on messy dress");
		m_momputsonmessydress++;
	}

	void HandleDollVomitingEvent(ItemBehaviour item)
	{
		bool momHasBeenHitByVomit = false;
		bool momHasMessyDress = false;
		// The mom counts as hit if the doll's flag says so or if she is a path-graph neighbor of
		// the doll.
		if(item.GetComponent<DollBehaviour>().b_vomitedonmom||BuildGraph.instance.AreNeighbors(levelcharacters["Mom"].gameObject, item.gameObject))
		{
			momHasBeenHitByVomit = true;
		}
		GameObject[] outfits = GameObject.FindGameObjectsWithTag("dress");
		// Any dress-tagged object next to the doll counts; the doll does not need to be near the
		// mom for this part.
		foreach(GameObject outfit in outfits)
		{
			if(BuildGraph.instance.AreNeighbors(outfit.gameObject, item.gameObject))
				momHasMessyDress = true;
		}

		if(momHasBeenHitByVomit && momHasMessyDress)
			AchievementManager.ReportAchievement("ACH_2-2_EFFICIENT_VOMIT", 100.0f);

	}

	void HandleCharGotHitByBottle(CharacterBehaviour character)
	{
		m_bottlehits++;
		if(m_bottlehits>=2) {
			AchievementManager.ReportAchievement("ACH_2-2_BOTTLES_ON_MOM", 100.0f);
		}
	}

	public override IEnumerator DoFinalScare()
	{
		// Reported when every scare came from a messy dress, for example 3 scares and 3 dress
		// events; 0 and 0 also match.
		if (m_totalScares == m_momputsonmessydress)
			AchievementManager.ReportAchievement("ACH_2-2_ONLY_DRESS_SCARES", 100.0f);
		// The base final scare runs as its own coroutine, and this one ends after one frame.
		StartCoroutine(base.DoFinalScare());
		yield return null;
	}
}
