using UnityEngine;

/// <summary>
/// Handlers for the menu screens; only the level button does anything yet.
/// </summary>
public class MenuBehaviour : MonoBehaviour {
	
	public int activeworld = 1;

	// Use this for initialization
	void Start () {
	}
	
	// Called after the menu clicked the world number from the world selection screen
	public void openWorldMenu(int activeworld)
	{
	}
	
	// Called when the menu closes the World menu
	public void closeWorldMenu()
	{
	}
	
	// Called when clicking a button that has 'back'
	public void BackButton()
	{
	}
	
	// Called when the menu goes to the trophy screen
	public void TrophyButton()
	{
	}
	
	// Called when a level button is pressed in the world selection screen
	public void LevelButton(int levelnumber)
	{
		// Builds the level name from the chosen world and level number, e.g. world 2, level 3
		// gives "2-3".
		GameManager.instance.LoadAsyncLevel(activeworld + "-" + levelnumber);
	}
	
	// Called when the menu goes to the gift screen
	public void GiftButton()
	{
	}
	
	// Called when the menu goes to the options screen
	public void OptionsButton()
	{
	}
}
