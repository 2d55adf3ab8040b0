/*
 * Spreads requests over a pool of WSThread connections for use in the editor. On the first Send it
 * creates 25 of them, then gives each request to the connection whose queue is shortest. WSThread
 * reads WSUrl and WSPort from here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebSocketSharp;

/// <summary>
/// The method ID is defined in the Server's language as the name of the method and this ID defines the method method
/// we want to invoke.
/// This is the editor version.
/// </summary>
public static class WebSocketControllerEditor
{
    public const byte MethodIdClassBackup = 1;
    public const byte MethodIdLogin = 6;

    public static string WSUrl
    {
        get { return URLHelper.SocketIP; }
    }

    public static string WSPort
    {
        get { return URLHelper.SocketPort; }
    }

    private static bool messageSent = false;

    static List<WSThread> wsList = new List<WSThread>();
    static int instanceCount = 25;
    static bool Init = false;

    public static void Send(Action<WSCallback> callback, byte[] header, params byte[][] par)
    {
        // Runs before any WSThread starts a connection coroutine on CoroutineHandler.
        RalroRoSingleton<CoroutineHandler>.Init();

        if (!Init)
        {
            Init = true;
            for (int i = 0; i < instanceCount; i++)
            {
                wsList.Add(new WSThread());
            }
        }

        // Negating the counts turns the largest value into the shortest queue. For example, queue
        // lengths 3, 0 and 2 give -3, 0 and -2, so the second connection is picked.
        WSThread dispo = wsList.MaxValue<WSThread>(w => -w.eventQueue.Count);
        dispo.Send(new WSMessage(callback,header,par));
    }


}
