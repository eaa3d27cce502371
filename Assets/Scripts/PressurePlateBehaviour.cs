/*
 * Turns a trigger plate into a switch for a punching glove. The first character to enter while the
 * plate is unpressed holds it down: the "on" animation plays, the glove starts punching and the
 * switch clip sounds. Only that same character leaving the trigger releases the plate, which stops
 * the glove. If no glove is assigned in the inspector, Start finds one by its tag.
 */
using UnityEngine;
using System.Linq.Expressions;

public class PressurePlateBehaviour : ItemBehaviour
{
	public enum PressurePlateState
	{
		pressed,
		unpressed
	}
	
    public PressurePlateState state = PressurePlateState.unpressed;
	public GloveBehaviour gloveBehaviour;
	/// <summary>
	/// Character holding the plate down. It is null while the plate is unpressed, and it is checked
	/// so that a second character cannot press the plate again.
	/// </summary>
	CharacterBehaviour m_steppingCharacter;
	
	 public override void Start()
	{
		base.Start();
		
		if (gloveBehaviour == null)
			gloveBehaviour = GameObject.FindGameObjectWithTag("boxingglove").GetComponent<GloveBehaviour>();
	}

	public override void OnTriggerEnter(Collider collider)
	{
		Debug.Log(collider+" collisions with me");
		
		switch(collider.gameObject.tag)
		{
		case "character":
			if (state == PressurePlateState.unpressed && m_steppingCharacter == null)
				Press(collider.gameObject.GetComponent<CharacterBehaviour>());
			break;
		}
		
		
	}
	
	public void OnTriggerExit(Collider collider)
	{
		if (state == PressurePlateState.unpressed)
			return;
		
		switch(collider.tag)
		{
		case "character":
			// Instance IDs are compared so that another character walking off does not release the
			// plate while the first one still stands on it.
			if (collider.gameObject.GetInstanceID() == m_steppingCharacter.gameObject.GetInstanceID())
				Release ();
			else
				Debug.Log("ids not the same");
			break;
		}
	}
	
	public void Press(CharacterBehaviour character)
	{
		if (character == null)
			return;
		
		m_steppingCharacter = character;
		state = PressurePlateState.pressed;
		PlayAnimation("on",-1,true,1);
		
		if (gloveBehaviour != null)
			gloveBehaviour.StartPunching();
		GameManager.instance.PlayClip(GLOBALS.SWITCHPULLCLIP);
	}
	
	public void Release()
	{
		state = PressurePlateState.unpressed;
		m_steppingCharacter = null;
		PlayAnimation("off",-1,true,1);
		
		if (gloveBehaviour != null)
			gloveBehaviour.StopPunching();
		GameManager.instance.PlayClip(GLOBALS.SWITCHPULLCLIP);
	}

}
