using UnityEngine;
using WebSocketSharp;
using WebSocketSharp.Server;
using WebSocketSharp.Net;
using ProtoBuf;
using System;
using RalroRo.Tools.MySQL;
using ProtoBuf.Meta;

/// <summary>
/// Web Service Client Enum Codes WS Codes
/// </summary>
public enum WSResponseCodeEnum
{
    /// <summary>
    /// Web WS Client Null Response Code
    /// </summary>
    Null,
    /// <summary>
    /// Web WS Client Error Response Code
    /// </summary>
    Error,
    /// <summary>
    /// Web WS Client OK Response Code
    /// </summary>
    OK,
    /// <summary>
    /// Web WS Client Multipart Response Code
    /// </summary>
    Multipart,
    /// <summary>
    /// Web WS Client Server Error Response Code
    /// </summary>
    ServerError
};
