/*
 * Turns any object into UTF-8 JSON bytes with ToJson and back with FromJsonString, as a singleton
 * ISerializer with version byte 1. Saving and loading files are handed to SerializerFile.
 */
using System;
using System.Text;
using RalroRo.Extensions;

/// <summary>
/// Saves the classes that the protobuf model can't handle, as UTF-8 JSON through the game's mapper
/// (so the attributes in JsonSerializer.cs apply). Its file is the one every serializer writes
/// (SerializerFile).
/// </summary>
public class JsonSerializer : BasicSingleton<JsonSerializer>, ISerializer
{
	public byte VersionNumber
	{
		get { return 1; }
	}

	/// <summary>
	/// Any class the mapper can create again: not abstract, with a parameterless constructor.
	/// </summary>
	public bool IsSerializable(Type t)
	{
		// Value types always pass because they need no constructor. A class passes only with a
		// public parameterless constructor, and abstract types and interfaces never pass.
		return !t.IsAbstract && !t.IsInterface && (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null);
	}

	public byte[] SerializeObject(object o)
	{
		return Encoding.UTF8.GetBytes(o.ToJson());
	}

	public object DeserializeObject(Type t, byte[] b)
	{
		return Encoding.UTF8.GetString(b).FromJsonString(t);
	}

	public void Save(Type t, object o, string fileName)
	{
		// The type argument is not used here; this instance is passed in its place.
		SerializerFile.Save(this, o, fileName);
	}

	public bool TryLoad(Type t, ref object returnType, string fileName)
	{
		return SerializerFile.TryLoad(t, ref returnType, fileName);
	}
}
