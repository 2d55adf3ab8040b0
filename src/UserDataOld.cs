/// <summary>
/// Syncable record of ad-free and pro flags and a best score, marked with SyncableClass.
/// </summary>
[SyncableClass]
public class UserDataOld : SyncableObject
{
	#region API
	
	public bool AdFree;
	public bool Pro;
	public int BestScore;
	
	#endregion
}
