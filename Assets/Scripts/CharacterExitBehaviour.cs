using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A character exit.
/// </summary>

public class CharacterExitBehaviour : ItemBehaviour
{
    private bool isOpen = false;
    /// <summary>
    /// This guard stops a second Close from being scheduled.
    /// </summary>
    private bool hasClosed = false; //ensure nothing causes the door to close twice
    public int numIgnoreCharacters = 0;		// this is not used for anything..
    private Dictionary<string, CharacterBehaviour> levelCharacters;

    public override void Start()
    {
        base.Start();
        // this makes a COPY of the level characters. This is necessary to track
        // not only which level characters remain, but also who has already exited.
        levelCharacters = new Dictionary<string, CharacterBehaviour>(GameManager.instance.level.levelcharacters);
    }

    public void Open()
    {
        PlayAnimation("open");
        isOpen = true;
    }

    public void Close()
    {
        PlayAnimation("closed");
        isOpen = false;
    }

	/// <summary>
	/// Sent when another object enters a trigger collider attached to this
	/// object.
	/// </summary>
	/// <param name="collider">The other collider involved in this collision.</param>
	public override void OnTriggerEnter(Collider collider)
    {
        if (GameManager.instance.level.state == LevelBehaviour.WMLevelState.finalscare)
        {
            switch (collider.tag)
            {
                case "character":
                    if (!isOpen)
                        Open();
                    break;
            }
        }
    }


    public override void StartFinalScareSwirl(float height)
    {
    }

    public void OnTriggerExit(Collider collider)
    {
        if (GameManager.instance.level.state == LevelBehaviour.WMLevelState.finalscare)
        {
            switch (collider.tag)
            {
                case "character":
                    // Remove returns false for a name that is not present or was removed earlier.
                    bool removed = levelCharacters.Remove(collider.name);
                    // Close once the last tracked character has gone, on that character's exit.
                    // The close waits one second.
                    if (levelCharacters.Count == 0 && isOpen && removed && !hasClosed)
                    {
                        hasClosed = true;
                        Invoke("Close", 1.0f);
                    }
                    
                    break;
            }
        }
    }
}
