using System;
using System.Collections.Generic;

/// <summary>
/// An event stored with a map element: when the sender's SenderMethod runs, ReceiverMethod is
/// called on the element whose UUID is ReceiverUUID (on the sender itself when it is empty). The
/// receiver object is set when both are spawned (MapActivator).
/// </summary>
[Serializable]
public class TileMapEvent : RalroRoEvent, IClone<TileMapEvent>
{
	public string ReceiverUUID;

	/// <summary>
	/// The element name of the receiver.
	/// </summary>
	public string ReceiverName;

	public TileMapEvent Clone()
	{
		return Clone<TileMapEvent>();
	}

	/// <summary>
	/// Copies the stored data; the parameters are cloned, the sender and receiver objects are not
	/// kept, since they belong to one spawn.
	/// </summary>
	public T Clone<T>() where T : TileMapEvent, new()
	{
		var clone = new T();
		clone.SenderMethod = SenderMethod;
		clone.ReceiverMethod = ReceiverMethod;
		clone.ReceiverUUID = ReceiverUUID;
		clone.ReceiverName = ReceiverName;
		clone.Parameters = Parameters.CloneSafe();
		return clone;
	}

	public override string ToString()
	{
		return base.ToString() + " | ReceiverUUID: " + ReceiverUUID + " | ReceiverName: " + ReceiverName;
	}
}
