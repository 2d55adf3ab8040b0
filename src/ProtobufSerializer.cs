using System;
using System.IO;
using ProtoBuf.Meta;

/// <summary>
/// Saves the classes that the protobuf model can handle ([ProtoContract] types). Its file is
/// the one every serializer writes (SerializerFile).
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

	public void Save(Type t, object o, string fileName)
	{
		SerializerFile.Save(this, o, fileName);
	}

	public bool TryLoad(Type t, ref object returnType, string fileName)
	{
		return SerializerFile.TryLoad(t, ref returnType, fileName);
	}
}
