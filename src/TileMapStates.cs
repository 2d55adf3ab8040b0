/*
 * Keeps per-level progress in the saved data's states dictionary, keyed by field name followed by
 * level number. A lookup creates and stores an empty entry the first time a key is asked for. The
 * summaries (best field, best level, star totals) rebuild the completed set from valid fields on
 * every access.
 */
using System.Collections.Generic;
using RalroRo;
using RalroRo.Extensions;

/// <summary>
/// Static facade over BrisabexData.Instance.states, keyed by field name plus level number.
/// </summary>
public static class TileMapStates
{
    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    private static Dictionary<string, TileMapState> completedStates;

    public static TileMapState GetTileMapState(FieldTypes field, int level)
    {
        TileMapState state;
        // A missing key is filled in, so even read-only callers add entries to the saved data.
        if (!BrisabexData.Instance.states.TryGetValue(GetStateName(field, level), out state))
        {
            state = new TileMapState {Field = (int) field, Level = level};
            BrisabexData.Instance.states.Add(GetStateName(field, level), state);
        }

        return state;
    }

    public static void SetTileMapState(FieldTypes field, int level, TileMapState state)
    {
        BrisabexData.Instance.states[GetStateName(field, level)] = state;
    }

    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public static Dictionary<string, TileMapState> CompletedStates
    {
        get
        {
            // Rebuilt on each get, so reading it inside a loop scans all states every time.
            completedStates =
                BrisabexData.Instance.states.FindAll(
                    s => s.Value.IsCompleted && BrisabexData.ValidFields.Contains((FieldTypes) s.Value.Field));
            return completedStates;
        }
    }

    public static string GetStateName(FieldTypes field, int level)
    {
        // For example, Kingdom and 3 give "Kingdom3".
        return field + level.ToString();
    }

    public static TileMapState GetCurrentState()
    {
        return GetTileMapState(UserData.SelectedField, UserData.SelectedLevel);
    }

    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public static FieldTypes BestField
    {
        get
        {
            var state = CompletedStates.Max(s => s.Value.Field).Value;
            // Falls back to Kingdom when Max yields no state.
            return state != null ? (FieldTypes) state.Field : FieldTypes.Kingdom;
        }
    }

    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public static int BestLevel
    {
        get
        {
            // Field is weighted by 100 so a later field outranks an earlier one, for example field
            // 2 level 5 (205) beats field 1 level 7 (107), as long as levels stay under 100.
            var state = CompletedStates.Max(s => s.Value.Field*100 + s.Value.Level).Value;
            return state != null ? (int) state.Level : 0;
        }
    }

    public static bool IsLevelCompleted(Shop.LevelDependence dep)
    {
        // Searches by value fields instead of building a key, so a missing level is not created
        // here.
        var st = BrisabexData.Instance.states.FindValue(s => s.Field == (int) dep.Field && s.Level == dep.Level);
        return st != null && st.IsCompleted;
    }

    [JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
    public static int TotalStars
    {
        get
        {
            var result = 0;

            foreach (var keyValuePair in CompletedStates)
            {
                result += (int) keyValuePair.Value.StarCount;
            }

            return result;
        }
    }

    public static int Stars(FieldTypes field)
    {
        var sum = 0;
        foreach (var keyValuePair in CompletedStates.FindAll(t => t.Value.Field == (int) field))
        {
            sum += (int) keyValuePair.Value.StarCount;
        }
        return sum;
    }

	public static void UnlockAllLevels()
	{
		foreach (var field in BrisabexData.ValidFields)
		{
			// Covers levels 0–7 of each valid field, adding a stat with all three flags set.
			for (var i = 0; i < 8; i++)
			{
				var state = TileMapStates.GetTileMapState(field, i);
				state.AddStat(new TileMapStat() { MapSpecific = new bool[] { true, true, true } });
				TileMapStates.SetTileMapState(field, i, state);
			}
		}
	}
}
