/// <summary>
/// Result of a server update: server id, local id and a result code, with constants for success and
/// multiple. ToString joins the three numbers with spaces, so 7, 3, 1 gives "7 3 1".
/// </summary>
public class UpdateInfo
{
	[JsonIgnore(JsonIgnoreWhen.Serializing|JsonIgnoreWhen.Deserializing)]
	[RalroRo.Tools.MySQL.MySQLField(Ignore=true)]
	public const int CODE_SUCCESS = 1;
	[JsonIgnore(JsonIgnoreWhen.Serializing|JsonIgnoreWhen.Deserializing)]
	[RalroRo.Tools.MySQL.MySQLField(Ignore=true)]
	public const int CODE_MULTIPLE = 2;
	
	public int ServerID;
	public int LocalID;
	[RalroRo.Tools.MySQL.MySQLField(PrimaryKey=true)]
	public int Code;
	
	public override string ToString()
	{
		return ServerID + " " + LocalID + " " + Code;
	}
}
