/*
 * Server leaderboard data: the top entries, the user's name and rank, and the total count.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderBoard : NotSyncableObject
{
	/// <summary>
	/// Not serialized; it is set locally once a response has been copied in.
	/// </summary>
	[JsonIgnore]
    public bool IsLoaded = false;
    public List<LeaderBoardEntry> Table = new List<LeaderBoardEntry>();
    public string MyName;
    public string MyRank;
	public int TotalCount;
}

public class LeaderBoardEntry
{
    public string Name;
    public int Score;
}
