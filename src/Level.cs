using System;

/// <summary>
/// One level of the game: the map prefab that is played, the message of its intro screen, and the
/// reward settings (the conditions of its three stars, then the other rewards, in the order of
/// MapRewardSettingEnum).
/// </summary>
[Serializable]
public class Level
{
	public RalroRoBundleObject Prefab = new RalroRoBundleObject();
	public IntroMessage IntroMessage = new IntroMessage();
	public MapRewardSetting[] MapRewardSettings = new MapRewardSetting[0];

	/// <summary>
	/// The number a level is shown with: the first field starts with the tutorial at index 0, so its
	/// levels count from 0; the other fields count from 1.
	/// </summary>
	public static string RealLevelName(FieldTypes field, int level)
	{
		return (field == FieldTypes.Kingdom ? level : level + 1).ToString();
	}
}
