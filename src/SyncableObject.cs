/*
 * Base class for syncable data: a Version number that the MySQL mapping ignores and a 14-character
 * TimeStamp starting at "0". It adds empty virtual lifecycle hooks that subclasses can override.
 */
using System;
using RalroRo.Tools.MySQL;

[Serializable]
public class SyncableObject : IOnCreateNew, IOnInvalidate, IOnMerge, IOnReBuild, IOnSave
{
	#region API

	[MySQLField(Ignore = true)]
	public int Version;
	
	[MySQLField(Length="14",NotNull=true)]
	public string TimeStamp = "0";
	
	#endregion
	#region Interfaces
	virtual public void OnReBuild(){}	
	virtual public void OnCreateNew() {}
	virtual public void OnSave() {}
	virtual public void OnUpgrade() {}
	virtual public void OnInvalidate() {}
	public T[] Merge<T>(T[] a,T[] b)
	{
		return a;
	}
	#endregion
}
