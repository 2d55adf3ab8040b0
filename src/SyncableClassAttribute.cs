/*
 * Declares an empty marker attribute that can be placed only on classes.
 */
using System;

[AttributeUsage (AttributeTargets.Class)]
public class SyncableClassAttribute : Attribute
{
	#region API
	#endregion
}
