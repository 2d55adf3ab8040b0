namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// The method called when something that changes the state of
    /// the match occurs, such as adding a participant or data being
    /// received from one of the other players.
    /// </summary>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
