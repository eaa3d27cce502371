/*
 * Draws a menu with two side-by-side boxes holding one-column world and level selection grids,
 * plus a Load button spanning both, and sends the chosen pair to GameManager to load the level
 * asynchronously.
 */
using UnityEngine;

public class MainMenuBehaviour : MonoBehaviour {
	
	private int worldGridIndex = 0;
	private int levelGridIndex = 0;
	public int boxWidth = 350;
	public int boxHeight = 500;	
	public int boxLeft = 80;
	public int boxTop = 30;
	public int boxBorder = 20;
	public int boxMidSpace = 30;
	public int loadButtonHeight = 100;
	private string[] worldSelectionStrings = new string[] {"1", "2", "3", "4", "5"};
	private string[] levelSelectionStrings = new string[] {"1", "2", "3", "4", "5"};
	
	void OnGUI(){
		
		// X of the Level box, right of the World box plus the gap; with the defaults 80 + 350 + 30
		// = 460.
		int rightside = boxLeft + boxWidth + boxMidSpace;
		
		GUI.Box(new Rect(boxLeft, boxTop, boxWidth, boxHeight), "World");
		GUI.Box(new Rect(rightside, boxTop, boxWidth, boxHeight), "Level");
		
		// Each grid is inset by boxBorder on every side, e.g. 350 - 40 = 310 wide; storing the
		// returned index keeps the selection across frames.
		worldGridIndex = GUI.SelectionGrid(new Rect(boxLeft + boxBorder, boxTop + boxBorder, boxWidth - (boxBorder*2), boxHeight - (boxBorder*2)), worldGridIndex, worldSelectionStrings, 1);
		levelGridIndex = GUI.SelectionGrid(new Rect(rightside + boxBorder, boxTop + boxBorder, boxWidth - (boxBorder*2), boxHeight - (boxBorder*2)), levelGridIndex, levelSelectionStrings, 1);
		
		if(GUI.Button(new Rect(boxLeft, boxTop + boxHeight + boxBorder, boxWidth * 2 + boxMidSpace, loadButtonHeight), "Load"))
		{
			loadLevel();
		}
	}
	
	/* load level that the player has selected in the grids; */
	void loadLevel(){
		// Zero-based grid indices become a one-based "world-level" name, e.g. indices 2 and 0 give
		// "3-1".
		string level = (worldGridIndex + 1) + "-" + (levelGridIndex +1);
		GameManager.instance.LoadAsyncLevel(level);
	}
}
