/*
 * Holds world and level numbers and converts them to and from a "world-level" string. For example,
 * "2-5" gives world 2 and level 5, and ToString returns "2-5".
 */
using System;
using UnityEngine;

/// <summary>
/// level structure so we can place levels in world corresponding level buttons
/// </summary>
public struct WMLevel
{
	public int world;
	public int level;

	public WMLevel(int world, int level)
	{
		this.world = world;
		this.level = level;
	}

	public WMLevel(string levelstring)
	{
		string [] splitString = levelstring.Split('-');

		// The string must split into exactly two parts. Otherwise both values become 0. A negative
		// value such as "-1-3" splits into three parts and counts as corrupt. Parts that are not
		// numbers pass this check, and int.Parse then throws.
		if(!IsReadableString(levelstring))
		{
			Debug.LogWarning("corrupt serialized level: " + levelstring);

			world = 0;
			level = 0;
		}
		else
		{
			world = int.Parse(splitString[0]);
			level = int.Parse(splitString[1]);
		}
	}

	public static bool IsReadableString(string levelstring)
	{
		string [] splitString = levelstring.Split('-');

		bool isreadable = true;

		if(splitString.Length != 2)
		{
			Debug.LogWarning("corrupt serialized level: " + levelstring);
			isreadable = false;
		}

		return isreadable;
	}

	public override string ToString()
	{
		return world.ToString() + '-' + level.ToString();
	}
}
