using RalroRo.Tools.MySQL;
using System;

[Serializable]
public class WebTestClass:SyncableObject
{
    /// <summary>
    /// Value is stored as a non-null column of at most 100 characters.
    /// </summary>
    [MySQLField(NotNull = true, Length = "100")]
    public string Value;
}
