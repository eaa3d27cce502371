using System.Collections.Generic;
using Scaleform;
using Scaleform.GFx;
using UnityEngine;

/// <summary>
/// Dialogue box that shows queued lines of text with a nameplate and portrait, pausing the game
/// until the last line is dismissed.
/// </summary>
public class Talkie : Movie
{
	// Defines the portrait shown in the talkie
	public enum Portrait
	{
		/// <summary>
		/// The values are passed to the movie's setPortrait as frame numbers, so they start at 1.
		/// </summary>
		MOOSE = 1,
		CAT = 2,
		GARGOYLE = 3,
		RAVEN = 4,
		HOUSE = 5
	};
	
  	protected Value movieId;
  	private string nameplate;
	private Queue<string> talkieHtmlText;
	private Portrait portrait;
	private GameObject talkieGo;
	
  	public Talkie(SFManager sfmgr, SFMovieCreationParams cp, string nameplate, Queue<string> talkieHtmlText, Portrait portrait, GameObject talkieGo) : base(sfmgr, cp)
  	{
    	this.SFMgr = sfmgr;
    	this.SetFocus(true);
		
		// inits:
		this.nameplate = nameplate;
		// Copied so the caller's queue is left untouched when lines are dequeued.
		this.talkieHtmlText = new Queue<string>(talkieHtmlText);
		this.portrait = portrait;
		this.talkieGo = talkieGo;
		
		// pause game:
		GameManager.instance.Pause();
		
		// tell the game logic that a talkie is active
		GameManager.instance.isTextBoxActive = true;
		
		// hook for click:
		FingerGestures.OnFingerUp += HandleOnFingerUp;
        FingerGestures.OnFingerDown += HandleOnFingerDown;
  	}
	
	int fingerIndex = -1;
	/// <summary>
	/// Only the first finger down is tracked, so a second finger can't advance the text.
	/// </summary>
	void HandleOnFingerDown( int fingerIndex, Vector2 fingerPos ) {
		
		// If no finger is currently down, register this finger as the first one:
		if (this.fingerIndex == -1)
        	this.fingerIndex = fingerIndex;
    }
	void HandleOnFingerUp( int fingerIndex, Vector2 fingerPos, float timeHeldDown ) {
		
		// If the current finger is up, do something:
		if(fingerIndex == this.fingerIndex)
		{
			// The movie decides whether to finish writing the text or go on to the next line.
			movieId.Invoke("handleClick");
			// Deregister this finger so we don't have to deal with the hold-timer:
			this.fingerIndex = -1;
		}
    }
  	
  	public void OnRegisterSWFCallback(Value movieRef)
  	{
    	this.movieId = movieRef;
    	this.SetElements();
		movieId.SetMember("visible", new Value(true, movieId.GetMovieId()));
		
		// tell the game logic that the talkie has started
		GameEventManager.TriggerTalkieStart();
  	}
	
	// Reloads all the textboxcomponents with new/ pushed text
	public void ShowTalkie(string nameplate, Queue<string> talkieHtmlText, Portrait portrait, GameObject talkieGo)
	{
		// inits:
		this.nameplate = nameplate;
		this.talkieHtmlText = new Queue<string>(talkieHtmlText);
		this.portrait = portrait;
		this.talkieGo = talkieGo;
		
		// set elements to the new values
		SetElements();
		
		// pause game:
		GameManager.instance.Pause();
		
		// tell the game logic that a talkie is active
		GameManager.instance.isTextBoxActive = true;
		
		// hook for click:
		FingerGestures.OnFingerUp += HandleOnFingerUp;
        FingerGestures.OnFingerDown += HandleOnFingerDown;
		
		// tell the game logic that the talkie has started
		GameEventManager.TriggerTalkieStart();
		
		// Show the movie
		movieId.SetMember("visible", new Value(true, movieId.GetMovieId()));
	}
	
	// Sets all talkie elements
	private void SetElements(){
		movieId.GetMember("labelNameplate").SetMember("htmlText", nameplate);
		movieId.Invoke("setPortrait", (int) portrait);
		// Shows the next line; the queue must not be empty here or Dequeue throws.
		movieId.Invoke("fillTalkieText", talkieHtmlText.Dequeue());
		movieId.GetMember("textIndicator").SetMember("visible", false);
	}
	
	// Called when the textfield inside the talkie has finished writing
	public void SFIn_TextDone()
	{
		// The next-line marker only shows when more lines remain.
		if(talkieHtmlText.Count > 0)
		{
			movieId.GetMember("textIndicator").SetMember("visible", true);
		}
	}
	
	// Called when a text component is clicked on the textbox
	public void ExitTalkie()
	{
		// Closes only after the last line; until then each click shows the next one.
		if(talkieHtmlText.Count == 0)
		{
			movieId.SetMember("visible", new Value(false, movieId.GetMovieId()));
			// Unfreeze the actors
			GameManager.instance.level.UnFreezeActors();
			// Tell the game logic that the talkie is off
			GameManager.instance.isTextBoxActive = false;
			GameManager.instance.level.unlockGestures(talkieGo);
			
			// remove hook for click:
			FingerGestures.OnFingerUp -= HandleOnFingerUp;
        	FingerGestures.OnFingerDown -= HandleOnFingerDown;
			
			GameManager.instance.UnPause();
			
			// tell the game logic that the talkie has stopped
			GameEventManager.TriggerTalkieStop();
		}
		else
		{
			// Show next portion of text
			SetElements();
		}
	}
}
