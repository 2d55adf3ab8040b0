/// <summary>
/// Leaderboard scopes: global all-time, weekly or daily, and friends all-time.
/// </summary>
public enum LeaderboardScope
{
    GlobalAllTime,
    GlobalWeek,
    GlobalDay,
    FriendsAllTime
}
