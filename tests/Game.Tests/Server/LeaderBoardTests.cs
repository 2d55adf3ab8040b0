/*
 * Posts two scores for a freshly logged-in user and checks three things: the server keeps only the
 * higher one, a loaded leaderboard ranks that user first of one, and asking for the best score
 * raises OnScoreUpdated.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LeaderBoardTests : ServerTest
    {
        [Fact]
        public void TheBestPostedScoreComesBack()
        {
            User player = null;
            // Login delivers the user through the callback; its ID is the key scores are posted
            // under.
            UserManager.Login(user => player = user);
            RunUntil(() => player != null);

            LeaderBoardManager.PostResult(player.ID, 120);
            LeaderBoardManager.PostResult(player.ID, 80);
            int best;
            // Posts are asynchronous; the stored best must settle at 120, so the later, lower 80
            // never replaces it.
            RunUntil(() => Server.Store.Scores().TryGetValue(player.ID, out best) && best == 120);

            var board = new LeaderBoard();
            LeaderBoardManager.GetLeaderBoard(board);
            RunUntil(() => board.IsLoaded);
            Assert.Equal(120, board.Table[0].Score);
            // MyRank is a string; with one entry the user is ranked "1".
            Assert.Equal("1", board.MyRank);
            Assert.Equal(1, board.TotalCount);

            bool updated = false;
            System.Action onUpdate = () => updated = true;
            // OnScoreUpdated is static, so the handler is removed in finally to keep it from
            // outliving this test.
            LeaderBoardManager.OnScoreUpdated += onUpdate;
            try
            {
                LeaderBoardManager.GetBestScore(player);
                RunUntil(() => updated);
            }
            finally
            {
                LeaderBoardManager.OnScoreUpdated -= onUpdate;
            }
        }
    }
}
