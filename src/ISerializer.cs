using System;
using UnityEngine;
using RalroRo;

/// <summary>
/// Enum TargetPlatForm, used to compile builds configured for a certain platform. The most common will be Web, Android or iOS
/// </summary>
public enum TargetPlatForm { PC, iOS, Win8, Android, Web }

/// <summary>
/// Serializer used to save, load and convert objects.
/// </summary>
public interface ISerializer
{
    /// <summary>
    /// returnType is ref, so a successful load replaces the caller's object; the bool reports the
    /// outcome.
    /// </summary>
    bool TryLoad(Type t, ref object returnType, string fileName);
    void Save(Type t, object o, string fileName);
    /// <summary>
    /// A single byte, so the version ranges from 0 to 255.
    /// </summary>
    byte VersionNumber { get; }
    bool IsSerializable(Type t);
    byte[] SerializeObject(object o);
    object DeserializeObject(Type t, byte[] b);
}
