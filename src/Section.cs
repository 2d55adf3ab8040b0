using System;
using System.Collections.Generic;

/// <summary>
/// The levels of one field, by level index (an empty entry is a level that does not exist yet).
/// </summary>
[Serializable]
public class Section
{
	public FieldTypes Field;
	public List<Level> Levels = new List<Level>();

	/// <summary>
	/// The level the player selected in this field.
	/// </summary>
	public Level CurrentLevel
	{
		get { return Levels[UserData.SelectedLevel]; }
	}
}
