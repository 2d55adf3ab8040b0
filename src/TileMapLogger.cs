using System;
using RalroRo.Extensions;
using UnityEngine;

/// <summary>
/// Logs how the current map is played (LogGamePlay): the player's path, actions, switches and
/// deaths. The log starts again when a map is assigned and is sent to the game's server when the
/// level ends, if the map asks for it.
/// </summary>
public class TileMapLogger : BasicSingleton<TileMapLogger>
{
	/// <summary>
	/// Whether UploadGamePlay sends the log (TileMap.SendPlayerLog).
	/// </summary>
	public bool SendGamePlayLog;

	public LogGamePlay CurrentGamePlay = new LogGamePlay();

	private float startTime;

	public static string UploadGamePlayURL
	{
		get { return string.Format("{0}/crud.php?operation=InsertGamePlay", URLHelper.BaseGamesURLWithBundle); }
	}

	/// <summary>
	/// Starts a new log for the map of that name and revision.
	/// </summary>
	public void Reset(string mapName, string revision)
	{
		CurrentGamePlay = new LogGamePlay
		{
			MapName = mapName,
			Revision = revision,
			StartTime = DateTime.UtcNow.Ticks
		};
		startTime = Time.time;
	}

	public void LogPath()
	{
		CurrentGamePlay.Path.Add(CreateEntry(string.Empty));
	}

	public void LogAction(string action)
	{
		CurrentGamePlay.Actions.Add(CreateEntry(action));
	}

	public void LogSwitchUsed(string switchName)
	{
		CurrentGamePlay.Switches.Add(CreateEntry(switchName));
	}

	public void LogDeath(string cause)
	{
		CurrentGamePlay.Deaths.Add(CreateEntry(cause));
	}

	/// <summary>
	/// Sends the log to the server when the map asks for it.
	/// </summary>
	public void UploadGamePlay()
	{
		if (!SendGamePlayLog)
		{
			return;
		}
		NetworkController.POST(UploadGamePlayURL, CurrentGamePlay.ToJson().PackPostData());
	}

	private LogGamePlay.Entry CreateEntry(string name)
	{
		Vector2 position = Player.GetPosition();
		return new LogGamePlay.Entry { Name = name, X = position.x, Y = position.y, Time = Time.time - startTime };
	}
}
