/*
 * Sends any character that enters its trigger back to its anchor.
 */
using UnityEngine;
using System.Linq.Expressions;

public class ScareBarrierBehaviour : ItemBehaviour 
{
	public override void OnTriggerEnter(Collider collision)
	{
		switch(collision.tag)
		{
		case "character":
			collision.GetComponent<CharacterBehaviour>().ReturnToAnchor();
			break;
		}
	}
}
