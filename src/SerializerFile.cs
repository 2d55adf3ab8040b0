using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The save file that every serializer writes: its version byte, then the serialized object.
/// Loading reads the byte first and lets StorageManager.GetSerializerFromVersion name the serializer
/// that wrote the rest.
/// </summary>
public static class SerializerFile
{
	/// <summary>
	/// Saving null (StorageManager.Clear) removes the file, so the next load starts a new one.
	/// </summary>
	public static void Save(ISerializer serializer, object o, string fileName)
	{
		if (o == null)
		{
			File.Delete(fileName);
			return;
		}
		var payload = serializer.SerializeObject(o);
		var bytes = new byte[payload.Length + 1];
		bytes[0] = serializer.VersionNumber;
		Array.Copy(payload, 0, bytes, 1, payload.Length);
		File.WriteAllBytes(fileName, bytes);
	}

	/// <summary>
	/// False when there is no file or it can't be read back; StorageManager then starts a new one.
	/// </summary>
	public static bool TryLoad(Type t, ref object returnType, string fileName)
	{
		if (!File.Exists(fileName))
			return false;

		object result;
		try
		{
			var bytes = File.ReadAllBytes(fileName);
			var payload = new byte[bytes.Length - 1];
			Array.Copy(bytes, 1, payload, 0, payload.Length);
			result = StorageManager.GetSerializerFromVersion(bytes[0]).DeserializeObject(t, payload);
		}
		catch (Exception ex)
		{
			Debug.LogWarning("Cannot load " + fileName + ": " + ex.Message);
			return false;
		}
		if (result == null)
			return false;

		// Only the upgrade here: BrisabexData rebuilds itself once it is the loaded instance
		// (OnInstanceLoaded), and a rebuild before that reads the instance still being loaded.
		StorageManager.UpgradeClass(result);
		returnType = result;
		return true;
	}
}
