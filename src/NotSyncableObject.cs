/// <summary>
/// An empty class with no members, holding only an empty region.
/// </summary>
public class NotSyncableObject
{
	#region API
	#endregion
}
