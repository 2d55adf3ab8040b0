/*
 * Row shape for the Roles table, keyed by UserId, holding an admin flag.
 */
using RalroRo.Tools.MySQL;

[TableName("Roles")]
public class Role
{
    [MySQLField(PrimaryKey = true, Length = "100", NotNull = true)]
    public string UserId;
    [MySQLField]
    public bool IsAdmin;
}
