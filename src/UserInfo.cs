/*
 * Snapshot of the device and account sent to the server. Field initializers read the device UUID,
 * Unity's SystemInfo, the current timestamp, and the stored User's ID and UserId. Constructing one
 * therefore loads User through StorageManager if it isn't already cached.
 */
using UnityEngine;
using RalroRo.Tools.MySQL;


public class UserInfo
{
	#region API
	
	public const string DEVICETYPE_IPHONE = "iPhone";
	public const string DEVICETYPE_ANDROID = "Android";
	public const string DEVICETYPE_EDITOR = "Editor";
	public const string DEVICETYPE_UNDEFINED = "Undefined";
	
	[MySQLField(PrimaryKey=true,Length="50",NotNull=true)]
	public string UUID = RalroRo.Helpers.UUIDHelper.ID;
	
	[MySQLField(Length="50",NotNull=true)]
	public string DeviceType;
	[MySQLField(NotNull=true)]
	public int CyritiaID = StorageManager.Data<User>().ID;
	[MySQLField(Length="50",NotNull=true)]
	public string UserId = StorageManager.Data<User>().UserId;
	[MySQLField(Length="100",NotNull=true)]
	public string DeviceName = SystemInfo.deviceName;
	[MySQLField(Length="100",NotNull=true)]
	public string DeviceModel = SystemInfo.deviceModel;
	[MySQLField(Length="100",NotNull=true)]
	public string OperatingSystem = SystemInfo.operatingSystem;
	[MySQLField(Skip=true)]
	public bool InfoSent;
	[MySQLField(Length="14",NotNull=true)]
	public string TimeStamp = RalroRo.Helpers.DateHelper.GetTimeStamp();
	
	/// <summary>
	/// The constructor runs after the field initializers and sets DeviceType to Android on every
	/// platform.
	/// </summary>
	public UserInfo() 
	{
		DeviceType = DEVICETYPE_ANDROID;
	}
	
	#endregion
}
