using System;
using System.IO;
using ProtoBuf.Meta;
using UnityEngine;

/// <summary>
/// Saves the classes that the protobuf model can handle ([ProtoContract] types). A saved file is
/// the version byte followed by the serialized object; loading reads the byte first and lets
/// StorageManager.GetSerializerFromVersion name the serializer that wrote the rest.
/// </summary>
public class ProtobufSerializer : BasicSingleton<ProtobufSerializer>, ISerializer
{
	/// <summary>
	/// Writes every member, a false or a zero too, so that a member whose initializer gives another
	/// value (MusicOn = true) reads back as it was saved.
	/// </summary>
	private readonly RuntimeTypeModel model;

	public ProtobufSerializer()
	{
		model = RuntimeTypeModel.Create();
		model.UseImplicitZeroDefaults = false;
	}

	public byte VersionNumber
	{
		get { return 2; }
	}

	public bool IsSerializable(Type t)
	{
		return model.CanSerializeContractType(t);
	}

	public byte[] SerializeObject(object o)
	{
		using (var stream = new MemoryStream())
		{
			model.Serialize(stream, o);
			return stream.ToArray();
		}
	}

	public object DeserializeObject(Type t, byte[] b)
	{
		using (var stream = new MemoryStream(b))
		{
			return model.Deserialize(stream, null, t);
		}
	}

	/// <summary>
	/// Saving null (StorageManager.Clear) removes the file, so the next load starts a new one.
	/// </summary>
	public void Save(Type t, object o, string fileName)
	{
		if (o == null)
		{
			File.Delete(fileName);
			return;
		}
		var payload = SerializeObject(o);
		var bytes = new byte[payload.Length + 1];
		bytes[0] = VersionNumber;
		Array.Copy(payload, 0, bytes, 1, payload.Length);
		File.WriteAllBytes(fileName, bytes);
	}

	/// <summary>
	/// False when there is no file or it can't be read back; StorageManager then starts a new one.
	/// </summary>
	public bool TryLoad(Type t, ref object returnType, string fileName)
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
