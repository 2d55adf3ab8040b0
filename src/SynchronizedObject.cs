/*
 * Holds a single Synced flag, which the MySQL mapping is told to ignore.
 */
using System;
using RalroRo.Tools.MySQL;

[Serializable]
public class SynchronizedObject
{
	[MySQLField(Ignore=true)]
	public bool Synced;
}
