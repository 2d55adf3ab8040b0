using System;
using System.Collections.Generic;

/// <summary>
/// The log of one play of a map, for the level designers: the player's path, the actions taken
/// (attack, jump), the switches used and the deaths, each with where and when (seconds since the
/// play started) it happened.
/// </summary>
[Serializable]
public class LogGamePlay
{
	[Serializable]
	public class Entry
	{
		public string Name;
		public float X;
		public float Y;
		public float Time;
	}

	public string MapName;
	public string Revision;
	/// <summary>
	/// When the play started, in UTC ticks.
	/// </summary>
	public long StartTime;

	public List<Entry> Path = new List<Entry>();
	public List<Entry> Actions = new List<Entry>();
	public List<Entry> Switches = new List<Entry>();
	public List<Entry> Deaths = new List<Entry>();
}
