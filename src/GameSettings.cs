/*
 * Plain data: a version string plus key/value entries, each with an integer Type next to the
 * SettingsType enum.
 */
using System;
using System.Collections.Generic;

public class GameSettingsEntry
{
	public int Type;
	public string Key, Value;
	
	public enum SettingsType { String, Int, Float, Boolean };
}

public class GameSettings 
{
	public string Version;
	public List<GameSettingsEntry> Entries = new List<GameSettingsEntry>();
}
