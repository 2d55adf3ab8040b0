/*
 * Serializable wrapper over a string list that offers read-only indexing and Count.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SerializedLink
{
	public List<string> target = new List<string>();
	
	public string this[int i]
	{
		// An out-of-range index throws.
		get { return target[i]; }
	}
	
	public int Count
	{
		get { return target.Count; }
	}
}
