/*
 * A SyncableClass-marked object with a float, a string list and a string-to-int dictionary. The
 * bool constructor fills them with random data.
 */
using System.Collections.Generic;
using RalroRo.Extensions;
using UnityEngine;

[SyncableClass]
public class SyncableClassTest : SyncableObject
{
	#region API
	
	public float FloatTest;
	public List<string> ListTest;
	public Dictionary<string,int> DictionaryTest;
	
	/// <summary>
	/// Leaves every field at its default, so ListTest and DictionaryTest stay null.
	/// </summary>
	public SyncableClassTest()
	{
		
	}
	
	public SyncableClassTest(bool generate)
	{
		FloatTest = Random.Range(0f,1000f);
		// Unity's integer Random.Range excludes its upper bound, so count falls in 10–99, and each
		// generated string is 10–99 long.
		var count = Random.Range(10,100);
		
		ListTest = new List<string>();
		for (int i = 0; i < count; i++) {
			ListTest.Add(StringExtension.Generate(Random.Range(10,100)));
		}
		
		DictionaryTest = new Dictionary<string, int>();
		// The dictionary uses the same count as the list; Add throws if two generated keys happen
		// to match.
		for (int i = 0; i < count; i++) {
			DictionaryTest.Add(StringExtension.Generate(Random.Range(10,100)), Random.Range(10,100));
		}
	}
	
	#endregion
}
