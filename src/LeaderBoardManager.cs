/*
 * Talks to the game server's crud.php endpoint for leaderboards and best scores. GetLeaderBoard
 * posts search criteria with the target LeaderBoard as holder; the response is decrypted, parsed
 * and copied into that same object, and then OnLeaderBoardLoaded fires. A failed request raises
 * OnLeaderBoardLoadCancelled. PostResult and AddResult send scores fire-and-forget when the
 * leaderboard component is enabled. Best-score requests save the user and raise OnScoreUpdated on
 * a non-empty reply. All events start with empty delegates, so they can be raised without
 * subscribers.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using RalroRo.Tools.MySQL;
using RalroRo.Helpers;
using RalroRo.Extensions;
using RalroRo.Settings.Component;

[TableName("LeaderBoard")]
public class LeaderBoardTableEntry
{
	[MySQLField(PrimaryKey = true, NotNull = true)]
	public int ID;
	[MySQLField(NotNull = true)]
	public int Score;
}

public class LeaderBoardSearchCriteria
{
	/// <summary>
	/// Marked ignored for both the table mapping and JSON, so only FilterString and ResultCount are
	/// sent.
	/// </summary>
	[MySQLField(Ignore = true), JsonIgnore]
	public const int TYPE_FACEBOOK = 1;
	[MySQLField(Ignore = true), JsonIgnore]
	public const int TYPE_USERID = 2;

	public string FilterString;
	public int ResultCount;
}

public static class LeaderBoardManager
{
    public static event Action OnLeaderBoardLoaded = delegate {};
	public static event Action OnLeaderBoardLoadCancelled = delegate {};
	public static event Action OnScoreUpdated = delegate {};

    public static void GetLeaderBoard(LeaderBoard leaderboard)
    {
        GetLeaderBoard(StorageManager.Data<User>().ID, leaderboard);
    }

    /// <summary>
    /// How many of the best entries a leaderboard asks for.
    /// </summary>
    public const int LeaderBoardSize = 10;

    /// <summary>
    /// Asks for the best entries and the rank of the user with the given id; the result fills the
    /// leaderboard (OnLeaderBoardResult), a failed request cancels the load.
    /// </summary>
    public static void GetLeaderBoard(int id, LeaderBoard leaderboard)
    {
        // Cleared before sending, so the board reads as not loaded until OnLeaderBoardResult sets
        // the flag again.
        leaderboard.IsLoaded = false;
        NetworkController.POST(string.Format("{0}/crud.php?operation=GetLeaderBoard", URLHelper.BaseGamesURLWithBundle),
            new LeaderBoardSearchCriteria{
                FilterString = id.ToString(),
                ResultCount = LeaderBoardSize,
            }.ToJson().PackPostData(),
            (success, result, holder) =>
            {
                // A failure goes through OnPopUpClick(false), which is what raises the cancel
                // event.
                if (success) OnLeaderBoardResult(success, result, holder);
                else OnPopUpClick(false);
            },
            leaderboard);
    }

    public static void GetCountryLeaderBoard(LeaderBoard leaderboard)
    {
    }

	static void OnPopUpClick(bool l)
	{
		if(!l)
			OnLeaderBoardLoadCancelled();
	}

    public static void OnLeaderBoardResult(bool success, WWW result, params object[] holder)
    {
        var lb = holder[0] as LeaderBoard;
        // The reply is decrypted before parsing, unlike the country variant, which parses plain
        // JSON.
        var newLeaderBoard = CryptoHelper.Decrypt(result.text).FromJsonString<LeaderBoard>();
        // Fields are copied into the existing object rather than replacing it, so anyone holding
        // this LeaderBoard sees the new data.
        lb.Table = newLeaderBoard.Table;
        lb.MyRank = newLeaderBoard.MyRank;
        lb.MyName = newLeaderBoard.MyName;
		lb.TotalCount = newLeaderBoard.TotalCount;
        lb.IsLoaded = true;
        if (OnLeaderBoardLoaded != null)
            OnLeaderBoardLoaded();
    }

    public static void OnCountryLeaderBoardResult(bool success, WWW result, params object[] holder)
    {
        var lb = holder[0] as LeaderBoard;
        // Only the table is replaced here; rank, name and count keep their previous values.
        var newLeaderBoard = result.text.FromJsonString<List<LeaderBoardEntry>>();
        lb.Table = newLeaderBoard;
        lb.IsLoaded = true;
        if (OnLeaderBoardLoaded != null)
            OnLeaderBoardLoaded();

    }

    public static void PostResult(int Id, int bestScore)
    {
        // Fire-and-forget: with no callback the request gets a unique key, and failures go
        // unnoticed.
        if (!ComponentSettings.Instance.LeaderBoard) return;
		NetworkController.POST(string.Format("{0}/crud.php?operation=InsertLeaderBoardEntry", URLHelper.BaseGamesURLWithBundle),
			new LeaderBoardTableEntry{
				ID = Id,
				Score = bestScore,
			}.ToJson().PackPostData()
		);
    }

    /// <summary>
    /// Same gating and payload as PostResult, but it calls the AddToLeaderBoardEntry operation.
    /// </summary>
    public static void AddResult(int Id, int bestScore)
    {
        if (!ComponentSettings.Instance.LeaderBoard) return;
		NetworkController.POST(string.Format("{0}/crud.php?operation=AddToLeaderBoardEntry", URLHelper.BaseGamesURLWithBundle),
			new LeaderBoardTableEntry{
				ID = Id,
				Score = bestScore,
			}.ToJson().PackPostData()
		);
    }

	public static void HandleFacebookUpdate(UpdateInfo info)
	{
		// Code 2 asks the server to merge entries with OnBestScore as the callback. Code 1
		// refetches the best score for the stored user. Any other code is ignored.
		if(info.Code == 2)
		{
			NetworkController.POST(string.Format("{0}/crud.php?operation=MergeLeaderBoardEntries", URLHelper.BaseGamesURLWithBundle), info.ToJson().PackPostData(), OnBestScore);
		}
		else if(info.Code == 1)
		{
			GetBestScore(StorageManager.Data<User>());
		}
	}

	public static void GetBestScore(User user)
	{
		NetworkController.POST(string.Format("{0}/crud.php?operation=GetBestScore", URLHelper.BaseGamesURLWithBundle), user.ToJson().PackPostData(), OnBestScore);
	}

	public static void OnBestScore(bool success, WWW result)
	{
		if(!success)
			return;

		// An empty reply means nothing to update. The reply text is not read further: only the
		// stored user is saved and listeners are notified.
		if(string.IsNullOrEmpty(result.text))
			return;
		
		StorageManager.Save<User>(true);
		OnScoreUpdated();
	}
}
