/*
 * Describes a ClassBackup table row: a serialized class stored as medium text under its class
 * name, with a user name, several identity-service ids and a user id. It inherits Version and
 * TimeStamp from SyncableObject.
 */
using RalroRo.Tools.MySQL;

[TableName("ClassBackup")]
[System.Serializable]
public class SyncableClass : SyncableObject
{
	#region API
	// User Keys
	[MySQLField(PrimaryKey=true,Length="100",NotNull=true)]
	public string ClassName;
	
	[MySQLField(MediumText=true)]
	public string SerializedClass;
	
	[MySQLField(Length="200")]
	public string UserName;
	
	/// <summary>
	/// PrimaryKey is set to false here, so ClassName is the only field of this class marked as a
	/// key.
	/// </summary>
	[MySQLField(PrimaryKey=false,Length="100",NotNull=true)]
	public string FacebookId;
	
	[MySQLField(PrimaryKey=false,Length="100",NotNull=true)]
	public string iOSGCId;
	
	[MySQLField(PrimaryKey=false,Length="100",NotNull=true)]
	public string GoogleGCId;
	
	[MySQLField(PrimaryKey=false,Length="100",NotNull=true)]
	public string AmazonGCId;
	
	[MySQLField(Length="200")]
	public string UserId;
	#endregion
}
