using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The saved state of the downloaded asset bundles: the build they were downloaded for and the
/// version of each bundle kept on the device, by bundle ID.
/// </summary>
[ProtoContract]
public class RalroRoBundleData
{
    [ProtoMember(1)]
    public int CurrentGameVersion;

    [ProtoMember(2)]
    public Dictionary<int, int> OfflineBundleVersion = new Dictionary<int, int>();

    public static RalroRoBundleData Instance
    {
        get { return StorageManager.Data<RalroRoBundleData>(); }
    }

    public static void Save()
    {
        StorageManager.Save<RalroRoBundleData>(false);
    }

    /// <summary>
    /// The version of the bundle kept on the device, 0 when none is.
    /// </summary>
    public int GetOfflineVersion(int bundleID)
    {
        int version;
        return OfflineBundleVersion.TryGetValue(bundleID, out version) ? version : 0;
    }
}
