using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The method called when an invitation has been
    /// received from another player.
    /// </summary>
    /// <param name='invitation'>
    /// The Invitation object that was received.
    /// </param>
    public delegate void InvitationReceivedDelegate(
        Invitation invitation, bool shouldAutoAccept);
}
