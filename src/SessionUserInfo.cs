using RalroRo.Helpers;
using RalroRo.Tools.MySQL;
using UnityEngine;

/// <summary>
/// One row per device UUID, the primary key. CyritiaID stays -1 until an authenticate or Facebook
/// update sets it.
/// </summary>
[System.Serializable]
public class SessionUserInfo : SynchronizedObject
{
    [MySQLField(PrimaryKey = true, Length = "50", NotNull = true)]
    public string UUID = UUIDHelper.ID;
    [MySQLField(NotNull = true)]
    public int CyritiaID = -1;
    [MySQLField(Length = "50", NotNull = true)]
    public string UserId = StorageManager.Data<User>().UserId;
    [MySQLField(Length = "100", NotNull = true)]
    public string DeviceName = SystemInfo.deviceName;
    [MySQLField(Length = "100", NotNull = true)]
    public string DeviceModel = SystemInfo.deviceModel;
    [MySQLField(Length = "100", NotNull = true)]
    public string OperatingSystem = SystemInfo.operatingSystem;
    /// <summary>
    /// Captured when the object is constructed, like the device fields above.
    /// </summary>
    [MySQLField(Length = "14", NotNull = true)]
    public string TimeStamp = DateHelper.GetTimeStamp();
}
