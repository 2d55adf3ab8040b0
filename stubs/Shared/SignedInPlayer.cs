// Not a stand-in of any SDK: the sign-in stand-ins' setting. An environment variable of the machine
// names the player a sign-in platform signs in, as "id:name"; a list of players (Facebook's friends)
// is such entries separated by commas. Unset or empty, no one signs in.
using System;
using System.Collections.Generic;

internal sealed class SignedInPlayer
{
    public readonly string Id;
    public readonly string Name;

    SignedInPlayer(string id, string name)
    {
        Id = id;
        Name = name;
    }

    /// <summary>The player the variable names, null when it names none.</summary>
    public static SignedInPlayer Named(string variable)
    {
        List<SignedInPlayer> players = AllNamed(variable);
        return players.Count > 0 ? players[0] : null;
    }

    /// <summary>The players the variable names, in its order; an entry without a name takes its id.</summary>
    public static List<SignedInPlayer> AllNamed(string variable)
    {
        var players = new List<SignedInPlayer>();
        string value = Environment.GetEnvironmentVariable(variable) ?? "";
        foreach (string entry in value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = entry.Split(new[] { ':' }, 2);
            string id = parts[0].Trim();
            if (id.Length == 0) continue;
            players.Add(new SignedInPlayer(id, parts.Length > 1 && parts[1].Trim().Length > 0 ? parts[1].Trim() : id));
        }
        return players;
    }
}
