/// <summary>
/// Objects that expose and accept a timestamp string so they can be synced.
/// </summary>
public interface ISyncableObject
{
    string GetTimeStamp();
    void SetTimeStamp(string currentTime);
}
