/*
 * Maps one row of the SyncableDataTable table, keyed by user id plus class name. The row holds a
 * serialized class blob, its serialization type and a 14-character timestamp that starts at "0".
 * The class also builds the HTTP header dictionaries for backup and restore requests from one
 * shared set of header names.
 */
using RalroRo.Helpers;
using RalroRo.Tools.MySQL;

[TableName("SyncableDataTable")]
public class DBSyncableDataTable
{
	[MySQLField(PrimaryKey=true,NotNull=true)]
	public int UserId;
	
	[MySQLField(NotNull=true)]
	public int SerializationType;
	
	[MySQLField(PrimaryKey=true,Length="30",NotNull=true)]
	public string ClassName;
	
	[MySQLField(MediumBlob=true)]
	public byte[] ClassData;
	
	[MySQLField(Length="14",NotNull=true)]
	public string TimeStamp = "0";
	
	#region HTTP Request Headers
	
	public const string HEADERId = "RALRORO-ID";
	public const string HEADERProvider = "RALRORO-PROV";
	public const string HEADERSerializationType = "RALRORO-ST";
	public const string HEADERClassName = "RALRORO-CN";
	public const string HEADERTimeStamp = "RALRORO-T";
	
	/// <summary>
	/// Sets all five headers, with the serialization type turned into a string first.
	/// Dictionary.Add would throw on a repeated key, but the five constant names all differ.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string,string> HTTPBackupParams(string id, string provider, int serializationType, string className, string timeStamp)
	{
		System.Collections.Generic.Dictionary<string,string> headers = new System.Collections.Generic.Dictionary<string, string>();
		headers.Add(HEADERId,id);
		headers.Add(HEADERProvider,provider);
		headers.Add(HEADERSerializationType,serializationType.ToStringFast());
		headers.Add(HEADERClassName,className);
		headers.Add(HEADERTimeStamp,timeStamp);
		return headers;
	}
	
	
	/// <summary>
	/// Restore carries only the id, provider and class name headers, which are a subset of the
	/// backup headers.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string,string> HTTPRestoreParams(string id, string provider, string className)
	{
		System.Collections.Generic.Dictionary<string,string> headers = new System.Collections.Generic.Dictionary<string, string>();
		headers.Add(HEADERId,id);
		headers.Add(HEADERProvider,provider);
		headers.Add(HEADERClassName,className);
		return headers;
	}
	
	#endregion
}
