/*
 * Represents an account row: an auto-increment ID, names, a Facebook id, a user id, an email, a
 * coin balance and a creation time. ID starts at -1, which UserManager treats as not yet
 * registered. Each new instance gets a fresh GUID as its UserId.
 */
using System;

[Serializable]
public class User
{
	#region API
	
	/// <summary>
	/// The constants are excluded from both the JSON and the MySQL mappings, so they are never
	/// stored or sent.
	/// </summary>
	[RalroRo.Tools.MySQL.MySQLField(Ignore=true)]
	[JsonIgnore(JsonIgnoreWhen.Serializing|JsonIgnoreWhen.Deserializing)]
	public const int TYPE_FACEBOOK = 1;
	[RalroRo.Tools.MySQL.MySQLField(Ignore=true)]
	[JsonIgnore(JsonIgnoreWhen.Serializing|JsonIgnoreWhen.Deserializing)]
	public const int TYPE_USERID = 2;
	
	[RalroRo.Tools.MySQL.MySQLField(PrimaryKey=true,NotNull=true,AutoIncrement=true)]
	public int ID = -1;
	[RalroRo.Tools.MySQL.MySQLField(Length="100",NotNull=true)]
	public string Name;
	[RalroRo.Tools.MySQL.MySQLField(Length="100")]
	public string FBName;
	[RalroRo.Tools.MySQL.MySQLField(Length="100")]
	public string FBID;
	/// <summary>
	/// A new GUID is made on every construction, so even an unsaved User has a distinct UserId.
	/// </summary>
	[RalroRo.Tools.MySQL.MySQLField(Length="100")]
	public string UserId = Guid.NewGuid().ToString();
	[RalroRo.Tools.MySQL.MySQLField(Length="100")]
	public string Email;
	[RalroRo.Tools.MySQL.MySQLField(DefaultValue="0",NotNull=true)]
	public int CyritiaCoin;
	[RalroRo.Tools.MySQL.MySQLField(DefaultValue="CURRENT_TIMESTAMP",NotNull=true)]
	public DateTime CreateTime;
	
	public override string ToString(){ return string.Format("ID: {0}, Name: {1}, FBID: {2}, UserId: {3}, Email: {4}, CyritiaCoin: {5}",ID,Name,FBID,UserId,Email,CyritiaCoin); }
	
	#endregion
}
