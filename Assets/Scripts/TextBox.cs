using UnityEngine;
using System.Collections.Generic;
using System;

public class TextBox : MonoBehaviour {
	
	// Defines the text box position
	public enum TextBoxPosition
	{
		left,
		right
	};
	
	// text variables
	private Color[] textcolors;
	private GameObject blackgradient;
	private float textwidth;
	private bool bLevelSpecific;
	
	TextBoxPosition position;
	
	private static Dictionary<string, int> fh;
	
	public void setTextBox () {
	}
	
	public void Init () {
	}
	public void DestroyTextBox(){
		// Destroy the whole component class:
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Removes [color] ... [/color] tags and stores one color for each character left, e.g.
	/// "a[red]b[/]c" gives "abc" with black, red, black.
	/// </summary>
	string GetTextMarkups(string line)
	{
		int i = 0;
		string color = "black";
		List<Color> tmpcolors = new List<Color>();
		bool start = true;
		// Go through all characters
		while(i < line.Length)
		{	
			// Check for [
			if(line[i] == '[')
			{
				// If it's a [ character remove it from the String
				// because we don't need to print it
				line = line.Remove(i,1);
				
				// A '/' right after '[' marks a closing tag.
				if(i >= line.Length || line[i] != '/')
					start = true;
				else
					start = false;
				
				// An opening tag starts a new color name; a closing tag keeps the current one
				// until its ']'.
				color = start ? string.Empty : color;
				
				while(i < line.Length)
				{
					// Loop through the characters until we find the next ]
					if(line[i] != ']')
					{
						if(start)
							color+= line[i];
						line = line.Remove(i,1);
					}
					else
					{	// Back to default color again
						line = line.Remove(i,1);
						if(!start)
							color="black";
						break;
					}
				}
			}
			else
			{
				// Set color
				tmpcolors.Add(StrToColor(color));
				// i only moves forward on printed characters, so textcolors matches the returned
				// string one to one.
				i++;
			}
		}
		
		textcolors = new Color[tmpcolors.Count];
		for(int j = 0; j<tmpcolors.Count; j++)
		{
			textcolors[j]=tmpcolors[j];
		}
		return line;
	}
	
	Color StrToColor(string colorstring)
	{
		switch(colorstring)
		{
			case "blue":
				return Color.blue;
			case "black":
				return Color.black;
			case "red":
				return Color.red;
			case "yellow":
				return Color.yellow;
			case "green":
				return Color.green;
			case "grey":
			case "gray":
				return Color.gray;
			// Unknown color names show as black.
			default:
				return Color.black;
		}
	}
}
