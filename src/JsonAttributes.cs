/*
 * Declares attributes for the JSON mapper to read: JsonIgnore holds when a member is skipped,
 * JsonRenameAttribute and JsonDeleteAttribute may be repeated on one class, and JsonSerialize
 * marks a member and carries no data.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class JsonIgnore : Attribute
{
	/// <summary>
	/// With no argument, both flags are combined into one value.
	/// </summary>
	public JsonIgnore(JsonIgnoreWhen usage = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)
	{
		this.Usage = usage;
	}

	public JsonIgnoreWhen Usage { get; private set; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class JsonRenameAttribute : Attribute
{
	public string From;
	public string To;
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class JsonDeleteAttribute : Attribute
{
	public string Name;
}

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class JsonSerialize : Attribute
{
}
