/*
 * Copies the current settings held by GameManager into a Scaleform options movie: the resolution
 * dropdown, music and effects sliders and fullscreen checkbox, using the movie reference passed in
 * at construction.
 */
using UnityEngine;
using System.Collections.Generic;
using Scaleform;
using Scaleform.GFx;

public class OptionsScreen
{
  	private Value movieId;
	public OptionsScreen(Value movieId)
	{
		this.movieId = movieId;
	}
	
	public void SetOptions()
	{
		SetResolutionOptions();
	  		movieId.GetMember("musicSlider").SetMember("value", GameManager.instance.MUSIC_VOLUME);

		movieId.GetMember("sfxSlider").SetMember("value", GameManager.instance.SOUND_VOLUME);	
		movieId.GetMember("fullscreenCheckbox").SetMember("selected", GameManager.instance._fullScreen);
	}
	
	private void SetResolutionOptions()
	{
		string resolutions = string.Empty;
		// If no supported resolution matches the current one, the selection stays at index 0.
		int currentindex = 0, selectedindex = 0;
		foreach (Resolution res in GameManager.instance._supportedResolutions)
		{
			string resolution = res.width + " X " + res.height + "|";
			// Entries are joined with "|", e.g. "800 X 600|1024 X 768|" before the trailing pipe
			// is removed.
			resolutions += resolution;
			// Match is found by comparing the two resolutions' string forms.
			if (res.ToString() == GameManager.instance._screenresolution.ToString())
				selectedindex = currentindex;
			currentindex++;
		}
		
		if (resolutions.Length > 0)
			resolutions = resolutions.Remove(resolutions.Length - 1);
		// The dropdown shows at most three rows at once.
		movieId.GetMember("resolutionDropdown").SetMember("menuRowCount", Mathf.Min(3, GameManager.instance._supportedResolutions.Length));	
		movieId.Invoke("SetResolutionOptions", resolutions);
		// The selected index is set after the entries have been sent, so it refers to the new
		// list.
		movieId.GetMember("resolutionDropdown").SetMember("selectedIndex", selectedindex);
	}
}
