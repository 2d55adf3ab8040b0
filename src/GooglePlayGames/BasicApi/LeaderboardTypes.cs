using System.Runtime.CompilerServices;

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// A simple enumeration to control the timespan for the leaderboard t
	/// be loaded.  These map to constants in the
	/// com.google.android.gms.games.leaderboard.LeaderboardVariant class.
	/// </summary>
	public enum LeaderboardTimeSpan
	{
		/// <summary>
		/// Starts at 1, so default(LeaderboardTimeSpan), which is 0, names no member.
		/// </summary>
		Daily = 1,
		Weekly,
		AllTime
	}

	/// <summary>
	/// A simple enumeration to control which leaderboard is loaded - the
	/// social leaderboard (aka "With Friends") or the public leaderboard
	/// (aka "Public").v
	/// </summary>
	public enum LeaderboardCollection
	{
		/// <summary>
		/// Social becomes 2 by counting on from Public = 1.
		/// </summary>
		Public = 1,
		Social
	}

	/// <summary>
	/// Where the loaded leaderboard scores start: the top scores or
	/// the scores around the current player.
	/// </summary>
	public enum LeaderboardStart
	{
		/// <summary>
		/// Both values are explicit, so reordering the members keeps their numbers.
		/// </summary>
		TopScores = 1,
		PlayerCentered = 2
	}
}
